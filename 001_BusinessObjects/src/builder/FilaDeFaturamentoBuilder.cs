/*
 * Builds the billing queue for a filter: it loads the billable items, then, only when the
 * purchasing customization parameter is on, adds the billing requirements, the supplier invoice
 * data and the absence justifications. The invoice lines and the justifications come as queries
 * for the same filter; each is run once into a lookup keyed by billable id and merged into the
 * matching queue items. Queue items with no entry in a lookup keep their loaded values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;
using Domain.vo;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class FilaDeFaturamentoBuilder : BuilderBase
    {
        public FilaDeFaturamentoDTO MontaFilaDeFaturamento(FiltroDeFaturaveisDTO filtro)
        {
            FilaDeFaturamentoDTO retorno = new FilaDeFaturamentoDTO();
            var queryFaturaveis = recuperaFaturaveis(filtro);
            retorno.Itens = queryFaturaveis.ToList();

            // When this parameter is off, the result carries only the billable items;
            // requirements, invoice totals, numbers and document flags are left unset.
            bool controleDeComprasAtivado =
                new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");
            if (!controleDeComprasAtivado)
                return retorno;

            retorno.RequisitosParaFaturamento = new RequisitosParaFaturamentoRepository().ListaRequisitos();

            var queryItens = recuperaItensDeNotasFiscaisDeFornecedores(filtro);
            carregaItensDeNotasFiscaisDeFornecedores(retorno, queryItens);

            var queryJustificativas = recuperaJustificativas(filtro);
            carregaJustificativas(retorno, queryJustificativas);

            return retorno;
        }

        class ItemDeNota
        {
            public int IdFaturavel { get; set; }
            public int IdNota { get; set; }
            public int IdItemDeEstoque { get; set; }
            public string NumeroDaNota { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorRetencoes { get; set; }
            public int? IdArquivoPdf { get; set; }
            public int? IdArquivoXml { get; set; }
            public int? IdArquivoRse { get; set; }
            public int JustificativasPdf { get; set; }
            public int JustificativasXml { get; set; }
            public int JustificativasRse { get; set; }
        }
        private void carregaItensDeNotasFiscaisDeFornecedores(FilaDeFaturamentoDTO fila, IQueryable<ItemDeNota> queryItens)
        {
            // ToLookup runs the query once; each billable id maps to all of its supplier invoice
            // lines.
            var dic = queryItens.ToLookup(i => i.IdFaturavel);

            // Lines are split into parts and services by comparing their stock item with these two
            // parameter ids; lines of any other stock item count only for retentions and RSE.
            int idPecas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS");
            int idServicos = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS");

            foreach (var item in fila.Itens)
            {
                if (dic.Contains(item.Id))
                {
                    var itens = dic[item.Id].ToList();
                    var itensPecas = itens.Where(i => i.IdItemDeEstoque == idPecas).ToList();
                    var itensServicos = itens.Where(i => i.IdItemDeEstoque == idServicos).ToList();
                    // Invoice totals and numbers are filled only for sides the billable actually
                    // has; a side with zero value gets 0 and a null number.
                    item.ValorNFPecas = item.ValorMateriais > 0 ?                     
                        itensPecas.Sum(i => i.Valor) : 0.0M;
                    item.ValorNFServicos = item.ValorServicos > 0 ?
                        itensServicos.Sum(i => i.Valor) : 0.0M;
                    List<string> numerosDeNotasPecas =
                        itensPecas.Select(i => i.NumeroDaNota).Distinct().ToList();
                    List<string> numerosDeNotasServicos =
                        itensServicos.Select(i => i.NumeroDaNota).Distinct().ToList();
                    item.NumeroNFPecas = item.ValorMateriais > 0 && numerosDeNotasPecas.Any() ?
                        numerosDeNotasPecas.FromList(", ") : null;
                    item.NumeroNFServicos = item.ValorServicos > 0 && numerosDeNotasServicos.Any() ?
                        numerosDeNotasServicos.FromList(", ") : null;

                    item.ValorRetencoes =
                        itens.GroupBy(i => i.IdNota).Select(nota => nota.Min(i => i.ValorRetencoes)).Sum();

                    // These counts use distinct invoice ids, as do the totals they are compared
                    // with.
                    var qntNotasPdfPecasCadastradaOuJustificada = itensPecas.
                        Where(i => (i.IdArquivoPdf != null) || (i.JustificativasPdf > 0)).
                        Select(i => i.IdNota).Distinct().Count();
                    var qntNotasPdfServicosCadastradaOuJustificada = itensServicos.
                        Where(i => (i.IdArquivoPdf != null) || (i.JustificativasPdf > 0)).
                        Select(i => i.IdNota).Distinct().Count();
                    var qntNotasXmlPecasCadastradaOuJustificada = itensPecas.
                        Where(i => (i.IdArquivoXml != null) || (i.JustificativasXml > 0)).
                        Select(i => i.IdNota).Distinct().Count();
                    var qntNotasXmlServicosCadastradaOuJustificada = itensServicos.
                        Where(i => (i.IdArquivoXml != null) || (i.JustificativasXml > 0)).
                        Select(i => i.IdNota).Distinct().Count();

                    // A side passes when its value is zero or every distinct invoice on it has the
                    // file or a justification; a side with value but no lines also passes, since 0
                    // equals 0.
                    item.PossuiNFPdf =
                        ((item.ValorMateriais == 0 || qntNotasPdfPecasCadastradaOuJustificada == itensPecas.Select(i => i.IdNota).Distinct().Count()) &&
                        (item.ValorServicos == 0 || qntNotasPdfServicosCadastradaOuJustificada == itensServicos.Select(i => i.IdNota).Distinct().Count()));
                    item.PossuiNFXml =
                        ((item.ValorMateriais == 0 || qntNotasXmlPecasCadastradaOuJustificada == itensPecas.Select(i => i.IdNota).Distinct().Count()) &&
                        (item.ValorServicos == 0 || qntNotasXmlServicosCadastradaOuJustificada == itensServicos.Select(i => i.IdNota).Distinct().Count()));

                    // RSE is per billable, not per side: one line of any stock item with an RSE
                    // file or justification is enough.
                    item.PossuiRSE = itens.Where(i => i.IdArquivoRse != null || i.JustificativasRse > 0).Select(i => i.IdNota).
                        Distinct().Any();
                }
            }
        }

        class Justificativa
        {
            public int IdFaturavel { get; set; }
            /// <summary>
            /// Only IdFaturavel and TextoFormatado can be read from outside; the other values are
            /// set by the query and used only to build the text.
            /// </summary>
            public int IdMotivo { private get; set; }
            public string NumeroDaNota { private get; set; }
            public string Texto { private get; set; }

            public string TextoFormatado
            {
                get
                {
                    // Newlines are replaced so each note stays on one line; a motive other than
                    // these three yields an empty string.
                    if (IdMotivo == MotivoDeAnotacaoVO.JustificativaAusenciaNFPdf.Id)
                        return string.Format("Pdf da NF {0} ausente: {1} ", NumeroDaNota, Texto.Replace('\n', ' '));
                    if (IdMotivo == MotivoDeAnotacaoVO.JustificativaAusenciaNFXml.Id)
                        return string.Format("Xml da NF {0} ausente: {1} ", NumeroDaNota, Texto.Replace('\n', ' '));
                    if (IdMotivo == MotivoDeAnotacaoVO.JustificativaAusenciaRse.Id)
                        return string.Format("RSE ausente: {0} ", Texto.Replace('\n', ' '));
                    return string.Empty;
                }
            }
        }

        private void carregaJustificativas(FilaDeFaturamentoDTO fila, IQueryable<Justificativa> queryJustificativas)
        {
            var dic = queryJustificativas.ToLookup(i => i.IdFaturavel);
            foreach (var item in fila.Itens)
            {
                if (dic.Contains(item.Id))
                {
                    var justificativas = dic[item.Id].ToList();
                    foreach (Justificativa justificativa in justificativas)
                    {
                        // Notes are joined with ";": starting from null, texts A and B give "A;B",
                        // while existing observations get ";" before the first new text.
                        item.Observacoes = (item.Observacoes == null ? string.Empty : item.Observacoes + ";") + justificativa.TextoFormatado;
                    }
                }
            }
        }
    }
}
