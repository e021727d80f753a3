/*
 * Builds sale-option business objects from option rows. queryOpcoes holds the joins and the
 * ordering. recuperaOpcoes and recuperaOpcao only narrow the option table before passing it in.
 * Both return unexecuted queries, so the caller chooses when the database is read.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class OpcaoDeVendaRepository
    {
        /// <summary>
        /// Sale options with the names of their year, product, seller company, buyer and
        /// currency.
        /// </summary>
        private IQueryable<OpcaoDeVendaBO> queryOpcoes(IQueryable<OpcaoDeVendaEntity> opcoes)
        {
            // Year, product, seller and buyer are inner joins, so an option missing any of them is
            // left out. Only the currency is a left join, which gives a null NomeDaMoeda. Sellers
            // come from Db.Empresas and buyers from the client and supplier table. Ties on
            // DataDaOpcao are ordered by Id.
            return from opcao in opcoes
                   join ano in Db.GetTable<AnoAgricola>() on opcao.IdAnoAgricola equals ano.Id
                   join produto in Db.GetTable<ItemDeEstoque>() on opcao.IdProduto equals produto.Id
                   join vendedor in Db.Empresas on opcao.IdVendedor equals vendedor.Id
                   join comprador in Db.GetTable<ClienteFornecedorEntity>() on opcao.IdComprador equals comprador.Id
                   join moeda in Db.GetTable<MoedaEntity>() on opcao.IdMoeda equals moeda.Id into moedas
                   from moeda in moedas.DefaultIfEmpty()
                   orderby opcao.DataDaOpcao, opcao.Id
                   select new OpcaoDeVendaBO
                   {
                       Id = opcao.Id,
                       TimeStamp = opcao.TimeStamp,
                       IdProduto = opcao.IdProduto,
                       IdVendedor = opcao.IdVendedor,
                       IdComprador = opcao.IdComprador,
                       IdAnoAgricola = opcao.IdAnoAgricola,
                       DataDaOpcao = opcao.DataDaOpcao,
                       Quantidade = opcao.Quantidade,
                       Preco = opcao.Preco,
                       TaxaDeDescontos = opcao.TaxaDeDescontos,
                       DataDoExercicio = opcao.DataDoExercicio,
                       DataDoCancelamento = opcao.DataDoCancelamento,
                       IdUnidadeDeNegocio = opcao.IdUnidadeDeNegocio,
                       IdMoeda = opcao.IdMoeda,
                       NomeDoAnoAgricola = ano.AnoFormatado,
                       NomeDoProduto = produto.Nome,
                       NomeDoVendedor = vendedor.Nome,
                       NomeDoComprador = comprador.Nome,
                       NomeDaMoeda = moeda == null ? null : moeda.Nome
                   };
        }

        /// <summary>
        /// The options of the year whose seller is one of the given companies.
        /// </summary>
        private IQueryable<OpcaoDeVendaBO> recuperaOpcoes(int idAnoAgricola, List<int> idsEmpresas)
        {
            // Both conditions are applied to the option table before the joins.
            // idsEmpresas.Contains tests IdVendedor against the given set, so with an empty list
            // no option matches.
            return queryOpcoes(Db.GetTable<OpcaoDeVendaEntity>().Where(o => o.IdAnoAgricola == idAnoAgricola && idsEmpresas.Contains(o.IdVendedor)));
        }

        private IQueryable<OpcaoDeVendaBO> recuperaOpcao(int idOpcao)
        {
            // The result is still a query. It is empty when no option has that id, and the caller
            // takes the row from it.
            return queryOpcoes(Db.GetTable<OpcaoDeVendaEntity>().Where(o => o.Id == idOpcao));
        }
    }
}
