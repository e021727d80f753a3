/*
 * Builds an AlteracaoDeVencimentoDeContasAReceber from receivable proxies. Each proxy becomes one
 * nested ContaAReceber row holding its id, due date, issue date, client name and principal, added
 * in enumeration order to a fresh ExtendedBindingList. The fine and interest percentages are
 * stored on the result unchanged.
 */
using System.Collections.Generic;
using Domain.bo;
using Domain.proxy;
using Domain.type;
using Domain.entity;

namespace Domain.factory
{
    public class AlteracaoDeVencimentoDeContasAReceberFactory
    {
        public AlteracaoDeVencimentoDeContasAReceber Cria(IEnumerable<ContaAReceberProxy> contasAReceber, decimal percMulta, decimal percJuros)
        {
            AlteracaoDeVencimentoDeContasAReceber bo = new AlteracaoDeVencimentoDeContasAReceber();

            bo.ContasAReceber = new ExtendedBindingList<AlteracaoDeVencimentoDeContasAReceber.ContaAReceber>();

            foreach (ContaAReceberProxy contaAReceber in contasAReceber)
            {
                AlteracaoDeVencimentoDeContasAReceber.ContaAReceber conta = new AlteracaoDeVencimentoDeContasAReceber.ContaAReceber();

                conta.DataVencimento = contaAReceber.DataVencimento;
                conta.Id = contaAReceber.Id;
                conta.DataDeEmissao = contaAReceber.DataEmissao.Value;
                // Each proxy needs a non-null Cliente, or this line throws before the row is added
                // and no result is returned.
                conta.NomeDoCliente = contaAReceber.Cliente.Nome;
                conta.ValorPrincipal = contaAReceber.ValorPrincipal;

                bo.ContasAReceber.Add(conta);
            }

            bo.PercMulta = percMulta;
            bo.PercJuros = percJuros;

            return bo;
        }
    }
}
