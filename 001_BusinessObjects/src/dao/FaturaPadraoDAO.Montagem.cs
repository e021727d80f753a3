/*
 * Loads standard invoices together with the three ledger accounts they point to, and copies each
 * account's reduced code, classification and name onto the invoice's display fields. The caller
 * supplies an already filtered query and the joins are added to it. One database round trip
 * therefore returns each invoice with its accounts, and the loop fills the fields in memory before
 * the list is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class FaturaPadraoDAO
    {
        /// <summary>
        /// Left joins with the revenue, revenue-with-freight and commercial discount ledger
        /// accounts; a missing account leaves its code zero and its texts null.
        /// </summary>
        private List<FaturaPadrao> montaFaturasPadrao(IQueryable<FaturaPadrao> faturas)
        {
            var contas = db.GetTable<ContaContabil>();
            // The freight-revenue key is compared as int? to match its nullable account key. Each
            // DefaultIfEmpty turns a missing account into a null row value instead of dropping the
            // invoice.
            var query = from fatura in faturas
                        join receita in contas on fatura.IdContaReceita equals receita.Id into receitas
                        from receita in receitas.DefaultIfEmpty()
                        join receitaComFrete in contas on fatura.IdContaReceitaFrete equals (int?)receitaComFrete.Id into receitasComFrete
                        from receitaComFrete in receitasComFrete.DefaultIfEmpty()
                        join desconto in contas on fatura.IdContaDescontoComercial equals desconto.Id into descontos
                        from desconto in descontos.DefaultIfEmpty()
                        select new { fatura, receita, receitaComFrete, desconto };
            var lista = new List<FaturaPadrao>();
            // The query runs here, on enumeration. Each row carries the invoice object itself,
            // which is changed in place and then added to the result.
            foreach (var row in query)
            {
                var fatura = row.fatura;
                if (row.receita != null)
                {
                    fatura.CodigoReduzidoDaContaDeReceita = row.receita.CodigoReduzido;
                    fatura.ClassificacaoDaContaDeReceita = row.receita.Classificacao;
                    fatura.NomeDaContaDeReceita = row.receita.Nome;
                }
                if (row.receitaComFrete != null)
                {
                    fatura.CodigoReduzidoDaContaDeReceitaComFrete = row.receitaComFrete.CodigoReduzido;
                    fatura.ClassificacaoDaContaDeReceitaComFrete = row.receitaComFrete.Classificacao;
                    fatura.NomeDaContaDeReceitaComFrete = row.receitaComFrete.Nome;
                }
                if (row.desconto != null)
                {
                    fatura.CodigoReduzidoDaContaDeDescontoComercial = row.desconto.CodigoReduzido;
                    fatura.ClassificacaoDaContaDeDescontoComercial = row.desconto.Classificacao;
                    fatura.NomeDaContaDeDescontoComercial = row.desconto.Nome;
                }
                lista.Add(fatura);
            }
            return lista;
        }
    }
}
