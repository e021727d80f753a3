/*
 * Builds an IRPF posting from an accounting posting whose origin is an advance. It returns null
 * when the advance or the reference date is missing, or when any step throws. CriaLancamento
 * copies the header fields into the shared lancamentoIRPF field and then fills its Partidas
 * according to the advance type. Most types copy each accounting line one to one, while a
 * settlement with a known origin rebuilds its debits from the settled payables. The helpers append
 * to that field, so it must be created first, and the credit and debit adjustments run only after
 * every line has been added.
 */
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Domain.factory
{
    public class LancamentoIRPFDeAdiantamentoFactory : ILancamentoIRPFFactory
    {
        /// <summary>
        /// Holds the posting under construction between CriaLancamento and the helper methods; each
        /// call replaces it.
        /// </summary>
        private LancamentoIRPFBO lancamentoIRPF;

        public LancamentoIRPFBO CriaLancamento(LancamentoContabilBO lancamentoContabil, IRepositorio repositorio)
        {
            // Every exception inside ends in the catch and becomes a null result, for example a
            // null Valor, a null IdContaIRPF on a looked-up account or a missing advance credit.
            try
            {
                AdiantamentoBO adiantamento = repositorio.Adiantamentos.Consulta(lancamentoContabil.IdOrigem);

                if (adiantamento == null)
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
                lancamentoIRPF.Valor = lancamentoContabil.Valor.Value;
                lancamentoIRPF.Partidas = new List<LancamentoIRPFBO.Partida>();

                // An unmatched Tipo adds no lines, yet the header is still adjusted and returned.
                switch (adiantamento.Tipo)
                {
                    case "Dinheiro":
                        criaPartidasDeAdiantamento(repositorio, lancamentoContabil);
                        break;
                    case "Combustível":
                        criaPartidasDeAdiantamento(repositorio, lancamentoContabil);
                        break;
                    case "Outros":
                        criaPartidasDeAdiantamento(repositorio, lancamentoContabil);
                        break;
                    case "Baixa":
                        // A settlement without OrigemDaBaixa is handled like an ordinary advance.
                        if (adiantamento.OrigemDaBaixa == null)
                        {
                            criaPartidasDeAdiantamento(repositorio, lancamentoContabil);
                        }
                        else
                        {
                            criaPartidasDeBaixaDeTitulos(repositorio, lancamentoContabil, adiantamento);
                        }
                        break;
                }

                // Both adjustments receive the header total and run only after all lines exist.
                lancamentoIRPF.AjustaCreditos(lancamentoIRPF.Valor);
                lancamentoIRPF.AjustaDebitos(lancamentoIRPF.Valor);

                return lancamentoIRPF;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Mirrors each accounting line with its debit and credit unchanged, swapping its account
        /// for the IRPF account linked to it.
        /// </summary>
        private void criaPartidasDeAdiantamento(IRepositorio repositorio, LancamentoContabilBO lancamentoContabil)
        {
            LancamentoIRPFBO.Partida partida;
            ContaContabilBO conta;

            foreach (var p in lancamentoContabil.Partidas)
            {
                partida = new LancamentoIRPFBO.Partida();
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

        private void criaPartidasDeBaixaDeTitulos(IRepositorio repositorio, LancamentoContabilBO lancamentoContabil, AdiantamentoBO adiantamento)
        {
            // Debits are fetched once for all distinct payables and grouped by payable, so each
            // compensation reads its own group without another query.
            List<PagamentoDeTituloBO> baixas = repositorio.PagamentosDeTitulos.ListaCompensacoesDoAdiantamento(adiantamento.Id);
            List<int> idsContasAPagar = baixas.Select(p => p.IdContaAPagar).Distinct().ToList();
            ILookup<int, Domain.view.ViewDebitoDeContaAPagar> debitos = repositorio.DebitosDeContasAPagar.ListaDebitosDeContasAPagar(idsContasAPagar).ToLookup(p => p.IdContaAPagar);

            ContaContabilBO conta;
            LancamentoIRPFBO.Partida partida;

            foreach (PagamentoDeTituloBO baixa in baixas)
            {
                List<Domain.view.ViewDebitoDeContaAPagar> listaDebitos = debitos[baixa.IdContaAPagar].ToList();
                // A payable with no debits gives an empty group and a zero total; the inner loop
                // then never runs, so the division is never reached.
                decimal valorDebitos = listaDebitos.Sum(p => p.Valor);

                foreach (var debito in listaDebitos)
                {
                    conta = repositorio.ContasContabeis.ConsultaConta(debito.IdContaContabil);
                    partida = new LancamentoIRPFBO.Partida();

                    partida.Historico = debito.Historico;
                    partida.IdContaIRPF = conta.IdContaIRPF.Value;
                    partida.IdLancamentoProvisao = debito.IdLancamento;
                    partida.IdPartidaProvisao = debito.IdPartida;
                    // Splits the compensation's principal across the payable's debits in
                    // proportion to their values: debits of 300 and 700 with a principal of 500
                    // become 150 and 350. Rounding to two places can leave the sum of the lines a
                    // cent away from the principal.
                    partida.ValorDebito = decimal.Round(debito.Valor / valorDebitos * baixa.ValorPrincipal, 2);

                    lancamentoIRPF.Partidas.Add(partida);
                }
            }

            foreach (LancamentoContabilBO.Partida partidaCorrente in lancamentoContabil.Partidas)
            {
                // Lines tied to a client or supplier are left out, and so are credits equal to the
                // advance value, which is added once below; the copied lines carry no Historico.
                if (partidaCorrente.IdClienteFornecedor != null && partidaCorrente.IdClienteFornecedor != 0) continue;
                if (partidaCorrente.ValorCredito != null && partidaCorrente.ValorCredito.Value == adiantamento.Valor) continue;

                conta = repositorio.ContasContabeis.ConsultaConta(partidaCorrente.IdContaContabil);
                partida = new LancamentoIRPFBO.Partida();

                partida.IdContaIRPF = conta.IdContaIRPF.Value;
                partida.IdLancamentoProvisao = lancamentoContabil.Id;
                partida.IdPartidaProvisao = partidaCorrente.Id;
                partida.ValorDebito = partidaCorrente.ValorDebito;
                partida.ValorCredito = partidaCorrente.ValorCredito;

                lancamentoIRPF.Partidas.Add(partida);
            }

            // Picks the first credit equal to the advance value; if none matches, the property
            // access below throws and the whole call returns null.
            LancamentoContabilBO.Partida creditoDoAdiantamento = lancamentoContabil.Creditos.FirstOrDefault(c => c.ValorCredito != null && c.ValorCredito.Value == adiantamento.Valor);
  
            conta = repositorio.ContasContabeis.ConsultaConta(creditoDoAdiantamento.IdContaContabil);
            partida = new LancamentoIRPFBO.Partida();

            partida.IdContaIRPF = conta.IdContaIRPF.Value;
            partida.IdLancamentoProvisao = lancamentoContabil.Id;
            partida.IdPartidaProvisao = creditoDoAdiantamento.Id;
            partida.ValorCredito = creditoDoAdiantamento.ValorCredito;

            lancamentoIRPF.Partidas.Add(partida);
        }
    }
}
