/*
 * Regenerates IRPF entries from a start date. It loads accounting entries of the
 * financial-movement and advance types and preloads related data pools into the same repository
 * that is passed to the factory. It then converts each entry, skipping null results, and replaces
 * the stored IRPF entries from that date with the new set.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using BusinessObjects.repository;
using Domain.factory;
using Domain.interfaces;
using BusinessObjects.dataContext;

namespace BusinessObjects.service
{
    public class GeradorDeLancamentosRetroativosIRPF
    {
        private readonly IRepositorio repositorio = new Repositorio();
        
        public void GeraLancamentos(DateTime dataInicial)
        {
            // CommandTimeout is in seconds, so each command may run for up to 30 minutes.
            WorkingUnit.GetDb().CommandTimeout = 1800;
            var lancamentos = repositorio.LancamentosContabeis.Lista(new List<string>() { 
                "MovimentacaoFinanceira", "Adiantamento" }, dataInicial);
            repositorio.MovimentacoesFinanceiras.CarregaPool(dataInicial);
            repositorio.Adiantamentos.CarregaPool(dataInicial);
            repositorio.PagamentosDeTitulos.CarregaPoolPorMovimentacaoFinanceira(dataInicial);
            repositorio.PagamentosDeTitulos.CarregaPoolPorAdiantamentoCompensado(dataInicial);
            repositorio.DebitosDeContasAPagar.CarregaPool();
            repositorio.CreditosDeContasAReceber.CarregaPool();
            repositorio.Faturas.CarregaPoolDeRetencoesPorMovimentacaoFinanceira();
            var factory = new LancamentoIRPFFactory();
            var lancamentosIRPF = new List<LancamentoIRPFBO>();
            LancamentoIRPFBO lancamentoIRPF;
            foreach (var lancamento in lancamentos)
            {
                lancamentoIRPF = factory.CriaLancamento(lancamento, repositorio);
                if (lancamentoIRPF != null)
                {
                    lancamentosIRPF.Add(lancamentoIRPF);
                }
            }
            // Deletion comes only after every entry is built, so a failure while building leaves
            // the existing IRPF entries untouched.
            repositorio.LancamentosIRPF.ExcluiLancamentosAPartirDe(dataInicial);
            repositorio.LancamentosIRPF.Inclui(lancamentosIRPF);
        }
    }
}
