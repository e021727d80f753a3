/*
 * Builds the history of one crop field: header data from the field and its agricultural year, then
 * input applications grouped under the service orders or application sheets they belong to, and a
 * closing total row. Cria runs the steps in a fixed order. The header sets Area, the applications
 * are loaded with that area, they are matched to realized orders in geraDocumentos, and the groups
 * are flattened into rows sorted by date. The private Documento class is the grouping unit shared
 * between matching and flattening and lives only for one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class HistoricoDeLavouraBuilder : BuilderBase
    {

        /// <summary>
        /// Returns group heading rows, each followed by its own application rows, with one TOTAL
        /// row last; throws when the field does not exist.
        /// </summary>
        public HistoricoDeLavoura Cria(int idLavoura)
        {
            var historico = new HistoricoDeLavoura();
            historico.Detalhes = new System.ComponentModel.BindingList<HistoricoDeLavoura.Detalhe>();

            carregaLavoura(idLavoura, historico);

            // Reads historico.Area, so it must run after carregaLavoura has filled it.
            var aplicacoesDeInsumos = carregaAplicacoesDeInsumos(idLavoura, historico.Area);

            // Only orders that were carried out and not cancelled take part; geraDocumentos relies
            // on this filter when it reads DataRealizacao.Value without a null check.
            var ordens = new repository.OrdemDeServicoRepository().ListaOrdensDaLavoura(idLavoura).Where(o => (o.DataRealizacao != null && o.DataCancelamento == null)).ToList();

            var documentos = geraDocumentos(aplicacoesDeInsumos, ordens);

            historico.Detalhes = new System.ComponentModel.BindingList<HistoricoDeLavoura.Detalhe>(
                converteDocumentosEmDetalhes(documentos)
            );

            totaliza(historico);
            return historico;

        }

        /// <summary>
        /// Holds the application rows shown under one heading: a realized order, a standalone
        /// sheet, or an order that also received a sheet id. IdOrdemDeServico and
        /// IdFichaDeAplicacao stay 0 when that side is absent, which picks the heading text later.
        /// </summary>
        private class Documento
        {
            public DateTime Data { get; set; }
            public Int32 IdOrdemDeServico { get; set; }
            public Int32 IdFichaDeAplicacao { get; set; }
            public OrdemDeServicoBO OrdemDeServico { get; set; }
            public List<HistoricoDeLavoura.Detalhe> Detalhes { get; set; }
            /// <summary>
            /// Lista de IDs de itens de estoque que foram utilizados na ordem de serviço.
            /// Serve apenas para buscar uma ficha de aplicacao com o mesmo item, caso o
            /// documento não contenha a ficha de aplicação, e tenha de procurar uma ficha
            /// mais aproximada.
            /// </summary>
            public List<int> IdsItensDeEstoque
            {
                get
                {
                    // A sheet-only document has no order, so it yields an empty list and never
                    // wins the nearest-order match.
                    if (OrdemDeServico != null)
                        return OrdemDeServico.Insumos
                            .Select(i => i.IdItemDeEstoque)
                            .Distinct().ToList();
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// Throws before touching historico when the field id is not found.
        /// </summary>
        private void carregaLavoura(int idLavoura, HistoricoDeLavoura historico)
        {
            var lavoura = new manager.LavouraManager().Consulta(idLavoura);

            if (lavoura == null)
                throw new Exception("Lavoura não encontrada!");

            var anoAgricola = new repository.AnoAgricolaRepository().ConsultaAno(lavoura.IdAnoAgricola);

            historico.IdLavoura = idLavoura;
            historico.Area = lavoura.Area;
            historico.FazendaTalhao = String.Format("{0} - {1}", lavoura.NomeDaFazenda, lavoura.CodigoDoTalhao);
            historico.DataMediaDePlantio = lavoura.DataMedia;
            historico.CulturaVariedade = String.Format("{0} {1}", lavoura.NomeDaCultura, lavoura.NomeDaVariedade);
            historico.AnoSafra = String.Format("{0} - {1}", anoAgricola.AnoFormatado, lavoura.Safra);
            historico.ProdutividadeEfetiva = lavoura.ProdutividadeEfetiva;
            historico.ProdutividadeEstimada = lavoura.Produtividade;
        }

        /// <summary>
        /// Starts with one document per order, then places each application by the first rule that
        /// fits: the order whose material requisition produced it, a document already tagged with
        /// the same sheet id, the closest order within six days that used the same stock item, or
        /// else a new sheet-only document. The order of applications matters, because the last two
        /// rules tag documents with sheet ids that the second rule finds for later applications.
        /// </summary>
        private List<Documento> geraDocumentos(List<HistoricoDeLavoura.Detalhe> aplicacoesDeInsumos, List<OrdemDeServicoBO> ordens)
        {
            var documentos = new List<Documento>();

            foreach (var ordem in ordens)
            {
                var doc = new Documento();
                doc.Data = ordem.DataRealizacao.Value;
                doc.IdOrdemDeServico = ordem.Id;
                doc.OrdemDeServico = ordem;
                doc.Detalhes = new List<HistoricoDeLavoura.Detalhe>();
                documentos.Add(doc);
            }

            foreach (var aplicacao in aplicacoesDeInsumos)
            {
                Documento doc;

                //Aplicações que foram geradas a partir de Ordem de serviço
                if (aplicacao.Origem == "Requisição")
                {
                    // If no order points to this requisition, the application falls through to the
                    // sheet rules below.
                    doc = documentos.FirstOrDefault(d =>
                        d.OrdemDeServico != null &&
                        d.OrdemDeServico.IdRequisicaoDeMaterial == aplicacao.IdOrigem
                        );

                    if (doc != null)
                    {
                        doc.Detalhes.Add(aplicacao);
                        continue;
                    }
                }
                
                //Aplicações que tem o mesmo numero da ficha de aplicação de uma ordem de serviço
                if
                    (
                    documentos.FirstOrDefault(d => d.IdFichaDeAplicacao ==
                                              aplicacao.IdOrigem.Value) != null
                    )
                {
                    var docAdd = documentos.FirstOrDefault(d => d.IdFichaDeAplicacao ==
                                              aplicacao.IdOrigem.Value);
                    docAdd.Detalhes.Add(aplicacao);
                    continue;
                }

                //Aplicações que não possuem documentos como referência
                doc = documentos.
                    Where(d => (d.IdsItensDeEstoque.Contains(aplicacao.IdItemDeEstoque) &&
                    Math.Abs((d.OrdemDeServico.DataRealizacao.Value -
                    aplicacao.Data.Value).TotalDays) <= 6)).
                    OrderBy(d => Math.Abs((d.OrdemDeServico.DataRealizacao.Value - aplicacao.Data.Value).TotalDays)).FirstOrDefault();

                // For an application on day 14, orders realized on days 10 and 8 are 4 and 6 days
                // away and both qualify; the ordering picks day 10, and an order on day 7 is
                // excluded.
                if (doc != null)
                {
                    // Replaces any sheet id an earlier application set on this order, so later
                    // applications of this sheet reach it through the sheet-id rule.
                    doc.IdFichaDeAplicacao = aplicacao.IdOrigem.Value;
                    doc.Detalhes.Add(aplicacao);
                    continue;
                }

                doc = new Documento();
                doc.Data = aplicacao.Data.Value;
                doc.IdFichaDeAplicacao = aplicacao.IdOrigem.Value;
                doc.Detalhes = new List<HistoricoDeLavoura.Detalhe>();
                doc.Detalhes.Add(aplicacao);
                documentos.Add(doc);
            }
            return documentos;
        }


        /// <summary>
        /// Flattens documents by ascending date. Each one adds a heading row marked IsGrupo,
        /// carrying the sums of its rows, followed by those rows. An order with no matched
        /// applications still gets a heading with totals of 0.
        /// </summary>
        private List<HistoricoDeLavoura.Detalhe> converteDocumentosEmDetalhes(List<Documento> documentos)
        {
            var detalhes = new List<HistoricoDeLavoura.Detalhe>();

            foreach (var doc in documentos.OrderBy(d => d.Data))
            {
                var grupo = new HistoricoDeLavoura.Detalhe();
                detalhes.Add(grupo);

                grupo.Data = doc.Data;
                grupo.DataDaOperacao = doc.Data;
                // Order 12 with sheet 34 gives "<date> - OS 12, FICHA 34 - <operation>", order 12
                // alone drops the FICHA part, and a sheet-only document shows date and sheet. Only
                // documents with an order id carry an OrdemDeServico to read.
                if (doc.IdOrdemDeServico > 0 && doc.IdFichaDeAplicacao > 0)
                {
                    grupo.Descricao = String.Format("{0} - OS {1}, FICHA {2} - {3}", doc.Data.ToString("dd/MM/yyyy"),
                        doc.IdOrdemDeServico, doc.IdFichaDeAplicacao, doc.OrdemDeServico.NomeDaOperacao);
                }
                else if (doc.IdOrdemDeServico > 0)
                {
                    grupo.Descricao = String.Format("{0} - OS {1} - {2}", doc.Data.ToString("dd/MM/yyyy"),
                        doc.IdOrdemDeServico, doc.OrdemDeServico.NomeDaOperacao);
                }
                else
                {
                    grupo.Descricao = String.Format("{0} - FICHA {1}", doc.Data.ToString("dd/MM/yyyy"),
                        doc.IdFichaDeAplicacao);
                }
                    
                grupo.IsGrupo = true;
                grupo.ValorTotal = doc.Detalhes.Sum(d => d.ValorTotal);
                grupo.ValorPorUnidadeDeArea = doc.Detalhes.Sum(d => d.ValorPorUnidadeDeArea);
                detalhes.AddRange(doc.Detalhes);
            }

            return detalhes;
        
        }

        /// <summary>
        /// Totaliza ao final do grid
        /// </summary>
        /// <param name="historico"></param>
        private void totaliza(HistoricoDeLavoura historico)
        {
            // Sums only rows not marked IsGrupo, because heading rows already hold the sums of
            // their own rows and would double the total.
            var detalheTotalizador = new HistoricoDeLavoura.Detalhe();
            detalheTotalizador.Descricao = "TOTAL";
            detalheTotalizador.ValorTotal = historico.Detalhes.Where(d => !d.IsGrupo).Sum(d => d.ValorTotal);
            detalheTotalizador.ValorPorUnidadeDeArea = historico.Detalhes.Where(d => !d.IsGrupo).Sum(d => d.ValorPorUnidadeDeArea);

            historico.Detalhes.Add(detalheTotalizador);
        }
    }
}
