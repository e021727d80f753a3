/*
 * Turns queries of service contracts and their items into business objects and list proxies.
 * montaContratos and montaItens each run one query, with correlated subqueries for the names and
 * unit looked up. listaParcelas fetches the parcels of all items of a contract query in one round
 * trip and assigns them in memory. It needs contratos whose Itens lists are already filled.
 * montaContratosProxy builds lighter rows with only Id, unit and client data.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class ContratoDeServicosRepository
    {
        /// <summary>
        /// Contracts with the client name and the billed and received amounts of the balance view
        /// (0 when the contract has no row there), ordered by number.
        /// </summary>
        private List<ContratoDeServicos> montaContratos(IQueryable<ContratoDeServicosEntity> queryBase)
        {
            // NomeDoCliente is a correlated subquery in the same statement; it is null when
            // IdCliente matches no client row.
            var query =
                from contrato in queryBase
                join balanco in Db.GetTable<BalancoDeContratoDeServicosView>() on contrato.Id equals balanco.IdContrato into balancos
                from balanco in balancos.DefaultIfEmpty()
                orderby contrato.NumeroContrato
                select new ContratoDeServicos
                {
                    Id = contrato.Id,
                    TimeStamp = contrato.TimeStamp,
                    Ativo = contrato.Ativo,
                    NumeroContrato = contrato.NumeroContrato,
                    DataContratacao = contrato.DataContratacao,
                    DataInicio = contrato.DataInicio,
                    DataTermino = contrato.DataTermino,
                    IdEmpresa = contrato.IdEmpresa,
                    IdUnidadeDeNegocio = contrato.IdUnidadeDeNegocio,
                    IdCliente = contrato.IdCliente,
                    NomeDoCliente = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == contrato.IdCliente).Select(c => c.Nome).FirstOrDefault(),
                    IdRepresentante = contrato.IdRepresentante,
                    Observacao = contrato.Observacao,
                    NomeDoProjeto = contrato.NomeDoProjeto,
                    SituacaoDoProjeto = contrato.SituacaoDoProjeto,
                    NomeDoIndiceDeReajuste = contrato.NomeDoIndiceDeReajuste,
                    DataDoUltimoReajuste = contrato.DataDoUltimoReajuste,
                    FormaDeCobranca = contrato.FormaDeCobranca,
                    ValorFaturado = balanco == null ? 0 : balanco.ValorFaturado,
                    ValorRecebido = balanco == null ? 0 : balanco.ValorRecebido
                };

            return query.ToList();
        }

        /// <summary>
        /// Items with the unit abbreviation of their service and the name of the payer (sacado).
        /// </summary>
        private List<ContratoDeServicos.Item> montaItens(IQueryable<ItemDeContratoDeServicosEntity> queryBase)
        {
            var query =
                from item in queryBase
                select new ContratoDeServicos.Item
                {
                    // The unit abbreviation is reached through the service's IdUnidadeDeMedida, so
                    // an unknown service, or a service without a unit, gives null. NomeDoSacado is
                    // likewise null when IdSacado matches no client.
                    Id = item.Id,
                    TimeStamp = item.TimeStamp,
                    IdContrato = item.IdContrato,
                    IdServico = item.IdServico,
                    DescricaoParaNF = item.DescricaoParaNF,
                    FormaDeRemuneracao = item.FormaDeRemuneracao,
                    AbreviaturaDaUnidadeDeMedida =
                        (from servico in Db.GetTable<Servico>()
                         join unidade in Db.GetTable<UnidadeDeMedida>() on servico.IdUnidadeDeMedida equals (int?)unidade.Id
                         where servico.Id == item.IdServico
                         select unidade.Abreviatura).FirstOrDefault(),
                    ValorTotal = item.ValorTotal,
                    Comissao = item.Comissao,
                    DiaDeVencimento = item.DiaDeVencimento,
                    VencimentoPrimeiraFatura = item.VencimentoPrimeiraFatura,
                    IdSacado = item.IdSacado,
                    NomeDoSacado = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == item.IdSacado).Select(c => c.Nome).FirstOrDefault(),
                    IdContaDeReceita = item.IdContaDeReceita
                };

            return query.ToList();
        }

        /// <summary>
        /// Loads the parcels (faturáveis of origin "Item de contrato de serviços") of the items of
        /// the contracts in the query and gives each item its own, by due date.
        /// </summary>
        private void listaParcelas(IQueryable<ContratoDeServicosEntity> queryContratos, List<ContratoDeServicos> contratos)
        {
            // idsItens stays an IQueryable, so the Contains below becomes a subquery and all
            // parcels come back in a single database call.
            var idsItens = from item in Db.GetTable<ItemDeContratoDeServicosEntity>()
                           join contrato in queryContratos on item.IdContrato equals contrato.Id
                           select item.Id;

            // IdOrigem is read as an item Id only for this origin text. Ordering by due date and
            // then Id fixes the order that each item's parcels keep.
            var faturaveis = from faturavel in Db.GetTable<FaturavelView>()
                             where faturavel.Origem == "Item de contrato de serviços" && idsItens.Contains(faturavel.IdOrigem)
                             orderby faturavel.DataDeVencimento, faturavel.Id
                             select faturavel;

            // ToLookup keeps the list's order within each key and yields an empty sequence for a
            // missing key. For example, parcels for items 4, 4 and 9 give item 4 two parcels,
            // while item 12 gets an empty list rather than null.
            var parcelasPorItem = montaParcelas(faturaveis).ToLookup(p => p.IdItem);

            foreach (var contrato in contratos)
            {
                foreach (var item in contrato.Itens)
                {
                    item.Parcelas = parcelasPorItem[item.Id].ToList();
                }
            }
        }

        /// <summary>
        /// The contract number is also used as CodigoOuNumeroDoContrato. The business unit and
        /// client names are correlated subqueries, null when their Id matches no row.
        /// </summary>
        private List<ContratoDeServicosProxy> montaContratosProxy(IQueryable<ContratoDeServicosEntity> queryBase)
        {
            var query =
                from contrato in queryBase
                orderby contrato.NumeroContrato
                select new ContratoDeServicosProxy
                {
                    Id = contrato.Id,
                    IdUnidadeDeNegocio = contrato.IdUnidadeDeNegocio,
                    CodigoOuNumeroDoContrato = contrato.NumeroContrato,
                    NomeDaUnidadeDeNegocio = Db.GetTable<UnidadeDeNegocio>().Where(u => u.Id == contrato.IdUnidadeDeNegocio).Select(u => u.Nome).FirstOrDefault(),
                    NomeDoCliente = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == contrato.IdCliente).Select(c => c.Nome).FirstOrDefault()
                };

            return query.ToList();
        }
    }
}
