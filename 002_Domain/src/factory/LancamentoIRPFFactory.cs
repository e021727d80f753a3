/*
 * Sends an accounting entry to the factory that matches its Origem, and keeps the result only when
 * its debits and its credits each sum to its Valor.
 */
using System.Linq;
using Domain.bo;
using Domain.interfaces;
using Domain.vo;

namespace Domain.factory
{
    public class LancamentoIRPFFactory : ILancamentoIRPFFactory
    {
        public LancamentoIRPFBO CriaLancamento(LancamentoContabilBO lancamentoContabil, IRepositorio repositorio)
        {
            LancamentoIRPFBO lancamentoIRPF = null;

            //Caso o lancamento tenha origem em uma movimentação financeira, cria um lançamento de IRPF com base na movimentação
            switch (lancamentoContabil.Origem) {
                case "MovimentacaoFinanceira":
                    lancamentoIRPF = new LancamentoIRPFDeMovimentacaoFinanceiraFactory().CriaLancamento(lancamentoContabil, repositorio);
                    break;
                case "Adiantamento":
                    lancamentoIRPF = new LancamentoIRPFDeAdiantamentoFactory().CriaLancamento(lancamentoContabil, repositorio);
                    break;
                case "ContasAPagar":
                    lancamentoIRPF = new LancamentoIRPFDeContaAPagarFactory().CriaLancamento(lancamentoContabil, repositorio);
                    break;
            }

            // An Origem not listed in the switch leaves lancamentoIRPF null, so the method returns
            // null.
            if (lancamentoIRPF == null) return null;
            // An entry whose debit total or credit total differs from Valor, even by one cent, is
            // discarded as null. This method has no catch, so exceptions thrown here propagate.
            if (lancamentoIRPF.Valor != lancamentoIRPF.Debitos.Sum(d => d.ValorDebito.Value)) return null;
            if (lancamentoIRPF.Valor != lancamentoIRPF.Creditos.Sum(d => d.ValorCredito.Value)) return null;

            return lancamentoIRPF; 
        }
    }
}
