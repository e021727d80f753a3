/*
 * Builds read models of a service order for screens. Consulta loads one order by id and assembles
 * a DTO with the display names of the referenced records, its fields in sequence order and its
 * inputs. ListaLavourasSelecionaveis lists the fields an order can include, with the planned date
 * and the last ordered date of the operation. Both take the data context from WorkingUnit.GetDb
 * and run a separate query per related table, then join the results in memory through dictionaries
 * keyed by id. A missing related row leaves its name null and, in the nested lists, its ids 0.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public partial class OrdemDeServicoManager
    {
        /// <summary>
        /// The order with its names, fields (in sequence) and inputs; null when no order has this
        /// id.
        /// </summary>
        public OrdemDeServicoDTO Consulta(int idOrdemDeServico)
        {
            var db = WorkingUnit.GetDb();

            // SingleOrDefault returns null when no order matches and throws if more than one row
            // has this id, so the id must be unique.
            var os = db.GetTable<OrdemDeServico>().SingleOrDefault(o => o.Id == idOrdemDeServico);
            if (os == null)
                return null;

            // Each reference is read by its own query. A dangling or unset id yields null here,
            // and the DTO below gets a null name instead of an error.
            var ano = db.GetTable<AnoAgricola>().SingleOrDefault(a => a.Id == os.IdAnoAgricola);
            var usuario = db.GetTable<Usuario>().SingleOrDefault(u => u.Id == os.IdUsuario);
            var fazenda = db.GetTable<Fazenda>().SingleOrDefault(f => f.Id == os.IdFazenda);
            var operador = db.GetTable<Operador>().SingleOrDefault(o => o.Id == os.IdOperador);
            var operacao = db.GetTable<OperacaoAgricola>().SingleOrDefault(o => o.Id == os.IdOperacaoAgricola);
            var cultura = db.GetTable<Cultura>().SingleOrDefault(c => c.Id == os.IdCultura);
            var imobilizado = db.GetTable<ItemDeImobilizado>().SingleOrDefault(i => i.Id == os.IdItemDeImobilizado);
            var imobilizado2 = db.GetTable<ItemDeImobilizado>().SingleOrDefault(i => i.Id == os.IdItemDeImobilizado2);
            var contrato = db.GetTable<ContratoDeServicoAgricola>().SingleOrDefault(c => c.Id == os.IdContratoDeServico);
            // The supplier is looked up only when the contract exists, and it is handed to the
            // contract before NomeDoContratoDeServico is built from it.
            var fornecedor = contrato == null ? null : db.GetTable<ClienteFornecedorEntity>().SingleOrDefault(f => f.Id == contrato.IdFornecedor);
            if (contrato != null)
                contrato.SetTransientProperties(fornecedor, null);
            // Only the first linked material requisition is read; with none,
            // IdRequisicaoDeMaterial stays null.
            var requisicao = db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().FirstOrDefault(r => r.IdOrdemDeServico == os.Id);

            // Caption and Numero both carry the order number. In NomeDoContratoDeServico, string
            // concatenation treats a null NomeDoFornecedor as empty, so contract 123 without a
            // supplier name gives " 123".
            var dto = new OrdemDeServicoDTO
            {
                Id = os.Id,
                Caption = os.Numero,
                Numero = os.Numero,
                IdAnoAgricola = os.IdAnoAgricola,
                NomeDoAnoAgricola = ano == null ? null : ano.AnoFormatado,
                Safra = os.Safra,
                DataEmissao = os.DataDeEmissao,
                DataExecucaoInicial = os.DataExecucaoInicial,
                DataExecucaoFinal = os.DataExecucaoFinal,
                IdUsuario = os.IdUsuario,
                NomeDoUsuario = usuario == null ? null : usuario.Nome,
                Situacao = os.Situacao,
                IdFazenda = os.IdFazenda,
                NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                IdOperador = os.IdOperador,
                NomeDoOperador = operador == null ? null : operador.Nome,
                IdOperacaoAgricola = os.IdOperacaoAgricola,
                NomeDaOperacaoAgricola = operacao == null ? null : operacao.Nome,
                IdCultura = os.IdCultura,
                NomeDaCultura = cultura == null ? null : cultura.Nome,
                QuantidadeDeLavouras = os.QuantidadeDeLavouras,
                AreaTotal = os.AreaTotal,
                Observacao = os.Observacao,
                ValorPorHa = os.ValorPorHa,
                IdItemDeImobilizado = os.IdItemDeImobilizado,
                NomeDoItemDeImobilizado = imobilizado == null ? null : imobilizado.Descricao,
                CodigoDeFrotaDoItemDeImobilizado = imobilizado == null ? null : imobilizado.CodigoDeFrota,
                IdItemDeImobilizado2 = os.IdItemDeImobilizado2,
                NomeDoItemDeImobilizado2 = imobilizado2 == null ? null : imobilizado2.Descricao,
                CodigoDeFrotaDoItemDeImobilizado2 = imobilizado2 == null ? null : imobilizado2.CodigoDeFrota,
                DataRealizacao = os.DataRealizacao,
                DataCancelamento = os.DataCancelamento,
                HorimetroInicial = os.HorimetroInicial,
                HorimetroFinal = os.HorimetroFinal,
                HorasTrabalhadas = os.HorasTrabalhadas,
                MotivoCancelamento = os.MotivoCancelamento,
                IdContratoDeServico = os.IdContratoDeServico,
                NomeDoContratoDeServico = contrato == null ? null : contrato.NomeDoFornecedor + " " + contrato.NumeroContrato,
                IdRequisicaoDeMaterial = requisicao == null ? (int?)null : requisicao.IdRequisicaoDeMaterial
            };

            // Sorting by Sequencia fixes the order in which the fields appear in the DTO.
            var lavourasDaOrdem = db.GetTable<LavouraDeOrdemDeServico>().Where(l => l.IdOrdemDeServico == os.Id).OrderBy(l => l.Sequencia).ToList();
            var idsLavouras = lavourasDaOrdem.Select(l => l.IdLavoura).ToList();
            // Lista returns the fields of the order's agricultural year, and the filter keeps only
            // this order's fields, keyed by id; ToDictionary throws if Lista yields the same id
            // twice.
            var lavouras = new dao.LavouraDAO().Lista(db, os.IdAnoAgricola).Where(l => idsLavouras.Contains(l.Id)).ToDictionary(l => l.Id);
            dto.Lavouras = new BindingList<LavouraDeOrdemDeServicoDTO>();
            foreach (var lavouraDaOrdem in lavourasDaOrdem)
            {
                // A field absent from that year's list is still shown, with IdEmpresa and IdTalhao
                // 0, null names and AreaMaxima equal to the stored Area. Selected is set true for
                // every row, since each one already belongs to the order.
                var lavoura = lavouras.ContainsKey(lavouraDaOrdem.IdLavoura) ? lavouras[lavouraDaOrdem.IdLavoura] : null;
                dto.Lavouras.Add(new LavouraDeOrdemDeServicoDTO
                {
                    IdOrdemDeServico = os.Id,
                    IdLavoura = lavouraDaOrdem.IdLavoura,
                    IdEmpresa = lavoura == null ? 0 : lavoura.IdEmpresa,
                    Selected = true,
                    Sequencia = lavouraDaOrdem.Sequencia,
                    IdTalhao = lavoura == null ? 0 : lavoura.IdTalhao,
                    NomeDoTalhao = lavoura == null ? null : lavoura.CodigoENomeDoTalhao,
                    IdVariedade = lavoura == null ? null : lavoura.IdVariedade,
                    NomeDaVariedade = lavoura == null ? null : lavoura.NomeDaVariedade,
                    AreaMaxima = lavoura == null ? lavouraDaOrdem.Area : lavoura.Area,
                    Area = lavouraDaOrdem.Area
                });
            }

            // No ordering is applied to inputs, unlike the fields above.
            var insumos = db.GetTable<InsumoDeOrdemDeServico>().Where(i => i.IdOrdemDeServico == os.Id).ToList();
            var idsItens = insumos.Select(i => i.IdItemDeEstoque).ToList();
            // ListaItens loads the item list, and the filter keeps only the items these inputs
            // use.
            var itens = new repository.ItemDeEstoqueRepository().ListaItens().Where(i => idsItens.Contains(i.Id)).ToDictionary(i => i.Id);
            dto.Insumos = new BindingList<InsumoDeOrdemDeServicoDTO>();
            foreach (var insumo in insumos)
            {
                // An item missing from the list, or one without a group or unit, gives
                // IdGrupoDeEstoque 0 and a null name or unit instead of failing.
                var item = itens.ContainsKey(insumo.IdItemDeEstoque) ? itens[insumo.IdItemDeEstoque] : null;
                dto.Insumos.Add(new InsumoDeOrdemDeServicoDTO
                {
                    IdOrdemDeServico = os.Id,
                    IdItemDeEstoque = insumo.IdItemDeEstoque,
                    IdGrupoDeEstoque = item == null || item.Grupo == null ? 0 : item.Grupo.Id,
                    Selected = true,
                    NomeDoInsumo = item == null ? null : item.Nome,
                    Unidade = item == null || item.Unidade == null ? null : item.Unidade.Abreviatura,
                    Dose = insumo.Dose,
                    QuantidadeTotal = insumo.QuantidadeTotal
                });
            }

            return dto;
        }

        /// <summary>
        /// The fields of the farm, crop, year and season that an order can take, by plot. For
        /// each one, the planned date is the start of its farming activity named like the
        /// operation, and the order date the last execution date of an uncancelled order of that
        /// operation on the field.
        /// </summary>
        public IEnumerable<LavouraDeOrdemDeServicoDTO> ListaLavourasSelecionaveis(FiltroDeLavourasDeOrdemDeServicoDTO filtro)
        {
            // Three reads feed the projection: the candidate fields, the matching farming
            // activities and the uncancelled orders of the same operation, each filtered by the
            // field ids.
            var db = WorkingUnit.GetDb();

            // Only active fields (Situacao true) of the chosen crop and season are candidates,
            // sorted by plot code, which also sets the order of the result.
            var lavouras = new dao.LavouraDAO().Lista(filtro.IdAnoAgricola, filtro.IdFazenda)
                .Where(l => l.IdCultura == filtro.IdCultura && l.Safra == filtro.Safra && l.Situacao)
                .OrderBy(l => l.CodigoDoTalhao).ToList();
            var idsLavouras = lavouras.Select(l => l.Id).ToList();

            // Activities match the operation by name equality, not by id.
            var atividades = db.GetTable<AtividadeAgricola>()
                .Where(a => idsLavouras.Contains(a.IdLavoura) && a.Nome == filtro.NomeDaOperacao)
                .ToList();

            // Orders with DataCancelamento set are excluded, and an order that covers several
            // fields yields one row per field.
            var ordens = (from lo in db.GetTable<LavouraDeOrdemDeServico>()
                          join os in db.GetTable<OrdemDeServico>() on lo.IdOrdemDeServico equals os.Id
                          join op in db.GetTable<OperacaoAgricola>() on os.IdOperacaoAgricola equals op.Id
                          where idsLavouras.Contains(lo.IdLavoura) && op.Nome == filtro.NomeDaOperacao && os.DataCancelamento == null
                          select new { lo.IdLavoura, os.DataExecucaoFinal }).ToList();

            // DataPlanejado takes the earliest activity start of the field. DataOrdem casts to
            // DateTime?, so Max over no orders gives null, and orders ending 10 March and 2 April
            // give 2 April. Selected starts false, and Area starts at the full field area.
            return lavouras.Select(l => new LavouraDeOrdemDeServicoDTO
            {
                IdLavoura = l.Id,
                IdEmpresa = l.IdEmpresa,
                Selected = false,
                DataPlanejado = atividades.Where(a => a.IdLavoura == l.Id).Min(a => a.DataInicio),
                DataOrdem = ordens.Where(o => o.IdLavoura == l.Id).Select(o => (System.DateTime?)o.DataExecucaoFinal).Max(),
                IdTalhao = l.IdTalhao,
                NomeDoTalhao = l.CodigoENomeDoTalhao,
                IdVariedade = l.IdVariedade,
                NomeDaVariedade = l.NomeDaVariedade,
                AreaMaxima = l.Area,
                Area = l.Area
            }).ToList();
        }
    }
}
