/*
 * Loads taxes with their withholding, debit and credit ledger accounts and turns each account into
 * display fields on the tax. The caller's filtered query gets three left joins and an ordering by
 * name. After it runs, caption builds the text for each account, and the debit account also fills
 * its reduced code and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class ImpostoDAO
    {
        /// <summary>
        /// Left joins with the withholding, debit and credit ledger accounts; a missing account
        /// leaves its caption null and its code zero.
        /// </summary>
        private List<Imposto> join(IQueryable<Imposto> impostos)
        {
            var contas = db.GetTable<ContaContabil>();
            // All three account keys are compared as int?, so a tax with none of its accounts set
            // still comes back, with null captions.
            var query = from imposto in impostos
                        join retencao in contas on imposto.IdContaContabilRetencao equals (int?)retencao.Id into retencoes
                        from retencao in retencoes.DefaultIfEmpty()
                        join debito in contas on imposto.IdContaContabilDebito equals (int?)debito.Id into debitos
                        from debito in debitos.DefaultIfEmpty()
                        join credito in contas on imposto.IdContaContabilCredito equals (int?)credito.Id into creditos
                        from credito in creditos.DefaultIfEmpty()
                        orderby imposto.Nome
                        select new { imposto, retencao, debito, credito };
            var lista = new List<Imposto>();
            foreach (var row in query)
            {
                row.imposto.CaptionContaContabilRetencao = caption(row.retencao);
                row.imposto.CaptionContaContabilDebito = caption(row.debito);
                row.imposto.CaptionContaContabilCredito = caption(row.credito);
                row.imposto.CodigoReduzidoContaContabilDebito = row.debito == null ? 0 : row.debito.CodigoReduzido;
                row.imposto.NomeContaContabilDebito = row.debito == null ? null : row.debito.Nome;
                lista.Add(row.imposto);
            }
            return lista;
        }

        private static string caption(ContaContabil conta)
        {
            // For example, classification 3.1.01 and name Vendas give "3.1.01 - Vendas".
            return conta == null ? null : String.Format("{0} - {1}", conta.Classificacao, conta.Nome);
        }
    }
}
