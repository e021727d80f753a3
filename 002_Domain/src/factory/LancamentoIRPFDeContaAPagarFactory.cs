/*
 * Builds an IRPF posting from an accounting posting whose origin is a payable, but only for
 * payables linked to a financing contract. CriaLancamento copies the header into the
 * lancamentoIRPF field, and criaPartidas then mirrors each accounting line onto it. The credit and
 * debit adjustments run last, using the header total. Missing data or any exception yields null
 * instead of a posting.
 */
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using System.Collections.Generic;

namespace Domain.factory
{
    public class LancamentoIRPFDeContaAPagarFactory : ILancamentoIRPFFactory
    {
        /// <summary>
        /// Posting under construction, shared with criaPartidas; each call replaces it.
        /// </summary>
        private LancamentoIRPFBO lancamentoIRPF;

        public LancamentoIRPFBO CriaLancamento(LancamentoContabilBO lancamentoContabil, IRepositorio repositorio)
        {
            try
            {
                ContaAPagar contaAPagar = repositorio.ContasAPagar.ConsultaContaAPagar(lancamentoContabil.IdOrigem);

                if (contaAPagar == null)
                {
                    return null;
                }

                // Payables without a financing contract produce no IRPF posting.
                if (contaAPagar.IdContratoDeFinanciamento == null)
                {
                    return null;
                }

                if (lancamentoContabil.DataReferencia == null)
                {
                    return null;
                }

                lancamentoIRPF = new LancamentoIRPFBO(repositorio);
                lancamentoIRPF.DataReferencia = lancamentoContabil.DataReferencia.Value;
                lancamentoIRPF.Historico = lancamentoContabil.Historico;
                lancamentoIRPF.IdEmpresa = lancamentoContabil.IdEmpresa;
                lancamentoIRPF.IdOrigem = lancamentoContabil.Id;
                lancamentoIRPF.NumeroDocumento = lancamentoContabil.NumeroDocumento;
                // Valor is read with .Value, so a null total throws and the catch turns it into a
                // null result.
                lancamentoIRPF.Valor = lancamentoContabil.Valor.Value;
                lancamentoIRPF.Partidas = new List<LancamentoIRPFBO.Partida>();

                criaPartidas(repositorio, lancamentoContabil);

                lancamentoIRPF.AjustaCreditos(lancamentoIRPF.Valor);
                lancamentoIRPF.AjustaDebitos(lancamentoIRPF.Valor);

                return lancamentoIRPF;
            }
            catch
            {
                return null;
            }
        }

        private void criaPartidas(IRepositorio repositorio, LancamentoContabilBO lancamentoContabil)
        {
            LancamentoIRPFBO.Partida partida;
            ContaContabilBO conta;
            
            foreach (var p in lancamentoContabil.Partidas)
            {
                partida = new LancamentoIRPFBO.Partida();
                // An account without a linked IRPF account makes the .Value below throw, so the
                // whole posting is dropped, not just this line.
                conta = repositorio.ContasContabeis.ConsultaConta(p.IdContaContabil);

                partida.Historico = p.Historico;
                partida.IdContaIRPF = conta.IdContaIRPF.Value;
                partida.IdLancamentoProvisao = lancamentoContabil.Id;
                partida.IdPartidaProvisao = p.Id;
                partida.ValorDebito = p.ValorDebito;
                partida.ValorCredito = p.ValorCredito;

                lancamentoIRPF.Partidas.Add(partida);
            }
        }
    }
}
