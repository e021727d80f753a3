/*
 * Turns an accounting entry that came from a financial movement into an IRPF entry, and picks how
 * to build its partidas from the movement's Origem text. CriaLancamento loads the movement and
 * copies the header fields. It then calls one of three helpers, and each helper appends to the
 * shared lancamentoIRPF field, so that field must exist before any helper runs. The payment and
 * receipt paths spread each title's principal over the provision accounts of its payables or
 * receivables, copy the entry's remaining partidas, and finish with the cash or bank partida. Any
 * exception is caught and gives null.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.interfaces;
using Domain.view;
using Domain.vo;
using Domain.dto;

namespace Domain.factory
{
    public class LancamentoIRPFDeMovimentacaoFinanceiraFactory : ILancamentoIRPFFactory
    {
        /// <summary>
        /// CriaLancamento replaces this field on every call and the helpers only add to its
        /// Partidas, so two overlapping calls on one instance would write into the same entry.
        /// </summary>
        LancamentoIRPFBO lancamentoIRPF;

        /// <summary>
        /// Returns null when the movement is not found, when DataReferencia is empty, or when any
        /// step throws; otherwise it returns the built entry after AjustaCreditos and
        /// AjustaDebitos.
        /// </summary>
        public LancamentoIRPFBO CriaLancamento(LancamentoContabilBO lancamentoContabil, IRepositorio repositorio)
        {
            try
            {
                MovimentacaoFinanceiraBO movimentacaoFinanceira = repositorio.MovimentacoesFinanceiras.ConsultaMovimentacao(lancamentoContabil.IdOrigem);
                if (movimentacaoFinanceira == null) return null;
                if (lancamentoContabil.DataReferencia == null) return null;

                lancamentoIRPF = new LancamentoIRPFBO(repositorio);
                lancamentoIRPF.DataReferencia = lancamentoContabil.DataReferencia.Value;
                lancamentoIRPF.Historico = lancamentoContabil.Historico;
                lancamentoIRPF.IdEmpresa = lancamentoContabil.IdEmpresa;
                lancamentoIRPF.IdOrigem = lancamentoContabil.Id;
                lancamentoIRPF.NumeroDocumento = lancamentoContabil.NumeroDocumento;
                // Valor.Value throws on a null amount, and the catch below turns that into a null
                // result.
                lancamentoIRPF.Valor = lancamentoContabil.Valor.Value;
                // A fresh empty list is needed here because every helper only appends with Add.
                lancamentoIRPF.Partidas = new List<LancamentoIRPFBO.Partida>();

                //Movimentação Financeira Avulsa
                if (string.IsNullOrEmpty(movimentacaoFinanceira.Origem))
                {
                    criaPartidasDeMovimentacaoAvulsa(repositorio, lancamentoContabil);
                }
                else if (movimentacaoFinanceira.Origem == "Adiantamento")
                {
                    criaPartidasDeMovimentacaoAvulsa(repositorio, lancamentoContabil);
                }
                else if (movimentacaoFinanceira.Origem == "Contas a pagar")
                {
                    criaPartidasDePagamentoDeTitulos(repositorio, lancamentoContabil, movimentacaoFinanceira);
                }
                else if (movimentacaoFinanceira.Origem == "Contas a receber")
                {
                    criaPartidasDeRecebimentoDeTitulos(repositorio, lancamentoContabil, movimentacaoFinanceira);
                }

                // An Origem other than the four checked above adds no partidas, but these calls
                // still run. Both calls receive the header Valor, which in the receipts path
                // already includes the retentions.
                lancamentoIRPF.AjustaCreditos(lancamentoIRPF.Valor);
                lancamentoIRPF.AjustaDebitos(lancamentoIRPF.Valor);
                return lancamentoIRPF;
            }
            catch { return null; }
        }

        /// <summary>
        /// Copies each partida with its debit, credit and history, and maps its accounting account
        /// to that account's IdContaIRPF; an account without IdContaIRPF makes .Value throw, and
        /// CriaLancamento then returns null.
        /// </summary>
        void criaPartidasDeMovimentacaoAvulsa(IRepositorio repositorio, LancamentoContabilBO lancamentoContabil)
        {            
            foreach (var partidaContabil in lancamentoContabil.Partidas)
            {
                LancamentoIRPFBO.Partida p = new LancamentoIRPFBO.Partida();
                ContaContabilBO conta = repositorio.ContasContabeis.ConsultaConta(partidaContabil.IdContaContabil);
                p.Historico = partidaContabil.Historico;
                p.IdContaIRPF = conta.IdContaIRPF.Value;
                p.IdLancamentoProvisao = lancamentoContabil.Id;
                p.IdPartidaProvisao = partidaContabil.Id;
                p.ValorDebito = partidaContabil.ValorDebito;
                p.ValorCredito = partidaContabil.ValorCredito;
                lancamentoIRPF.Partidas.Add(p);
            }
        }

        /// <summary>
        /// Adds partidas in this order: provision debits for each payment, then the entry's other
        /// partidas, then one cash or bank credit.
        /// </summary>
        void criaPartidasDePagamentoDeTitulos(IRepositorio repositorio, LancamentoContabilBO lancamentoContabil, MovimentacaoFinanceiraBO movimentacaoFinanceira)
        {
            //Recupera os pagamentos
            List<PagamentoDeTituloBO> pagamentos = repositorio.PagamentosDeTitulos.ListaPagamentosDaMovimentacao(movimentacaoFinanceira.Id);
            // Distinct ids let the debits and credits of all payables be fetched with one call
            // each. ToLookup groups the rows by payable, and a payable with no rows gets an empty
            // group, so its loop adds nothing and never divides.
            List<int> idContasAPagar = pagamentos.Select(p => p.IdContaAPagar).Distinct().ToList();

            //Recupera os débitos das contas a pagar relacionadas aos pagamentos            
            var debitos = repositorio.DebitosDeContasAPagar.ListaDebitosDeContasAPagar(idContasAPagar).ToLookup(p => p.IdContaAPagar);
            var creditos = repositorio.CreditosDeContasAPagar.ListaCreditosDeContasAPagar(idContasAPagar).ToLookup(p => p.IdContaAPagar);

            foreach (var pagamento in pagamentos)
            {
                //Títulos que não sejam contratos de financimanto?
                if (pagamento.IdContratoDeFinanciamento == null)
                {
                    //Recupera os débitos da conta a pagar
                    List<ViewDebitoDeContaAPagar> deb = debitos[pagamento.IdContaAPagar].ToList();
                    decimal totalDeb = deb.Sum(p => p.Valor);
                    
                    foreach (ViewDebitoDeContaAPagar d in deb)
                    {
                        var conta = repositorio.ContasContabeis.ConsultaConta(d.IdContaContabil);
                        var partida = new LancamentoIRPFBO.Partida();
                        partida.Historico = d.Historico;
                        partida.IdContaIRPF = conta.IdContaIRPF.Value;
                        partida.IdLancamentoProvisao = d.IdLancamento;
                        partida.IdPartidaProvisao = d.IdPartida;
                        // Spreads the payment principal over the payable's debits by weight and
                        // rounds each share to cents, using decimal.Round's default
                        // midpoint-to-even rule. Example: debits of 300 and 700 (total 1000) with
                        // a principal of 500 give 150.00 and 350.00. Three debits of 100 with a
                        // principal of 100 give 33.33 each, 99.99 in all.
                        partida.ValorDebito = decimal.Round((d.Valor / totalDeb) * pagamento.ValorPrincipal, 2);
                        lancamentoIRPF.Partidas.Add(partida);
                    }
                }
                else //É pagamento de contrato de financiamento
                {
                    //Recupera os créditos da conta a pagar
                    List<ViewCreditoDeContaAPagar> creditosDoTitulo = creditos[pagamento.IdContaAPagar].ToList();
                    decimal totalDosCreditos = creditosDoTitulo.Sum(p => p.Valor);

                    foreach (ViewCreditoDeContaAPagar credito in creditosDoTitulo)
                    {
                        var conta = repositorio.ContasContabeis.ConsultaConta(credito.IdContaContabil);
                        var partida = new LancamentoIRPFBO.Partida();
                        partida.Historico = credito.Historico;
                        partida.IdContaIRPF = conta.IdContaIRPF.Value;
                        partida.IdLancamentoProvisao = credito.IdLancamento;
                        partida.IdPartidaProvisao = credito.IdPartida;
                        // A financing contract is weighted by the payable's credits, but the share
                        // is still written as a debit. Example: credits of 200 and 800 with a
                        // principal of 400 give 80.00 and 320.00.
                        partida.ValorDebito = decimal.Round((credito.Valor / totalDosCreditos) * pagamento.ValorPrincipal, 2);
                        lancamentoIRPF.Partidas.Add(partida);
                    }
                }               
            }

            foreach (LancamentoContabilBO.Partida credito in lancamentoContabil.Partidas)
            {
                // Leaves out partidas that carry a client or supplier; a null or 0
                // IdClienteFornecedor counts as none.
                if (credito.IdClienteFornecedor != null && credito.IdClienteFornecedor != 0) continue;
                // A credit equal to the whole movement value is treated as the cash or bank
                // partida and is added at the end. Any other credit with that same amount is also
                // skipped here.
                if (credito.ValorCredito != null && credito.ValorCredito.Value == movimentacaoFinanceira.Valor) continue;
                ContaContabilBO conta = repositorio.ContasContabeis.ConsultaConta(credito.IdContaContabil);
                var partida = new LancamentoIRPFBO.Partida();
                partida.IdContaIRPF = conta.IdContaIRPF.Value;
                partida.IdLancamentoProvisao = lancamentoContabil.Id;
                partida.IdPartidaProvisao = credito.Id;
                
                partida.ValorDebito = credito.ValorDebito;
                partida.ValorCredito = credito.ValorCredito;

                lancamentoIRPF.Partidas.Add(partida);
            }

            // The first credit equal to the movement value becomes the single cash or bank credit.
            // If none matches, this is null, the next line throws, and CriaLancamento returns
            // null.
            var partidaCaixaOuBanco = lancamentoContabil.Creditos.FirstOrDefault(c => { return c.ValorCredito != null && c.ValorCredito.Value == movimentacaoFinanceira.Valor; });
            ContaContabilBO contaCaixaOuBanco = repositorio.ContasContabeis.ConsultaConta(partidaCaixaOuBanco.IdContaContabil);
            LancamentoIRPFBO.Partida creditoCaixaOuBanco = new LancamentoIRPFBO.Partida();
            creditoCaixaOuBanco.IdContaIRPF = contaCaixaOuBanco.IdContaIRPF.Value;
            creditoCaixaOuBanco.IdLancamentoProvisao = lancamentoContabil.Id;
            creditoCaixaOuBanco.IdPartidaProvisao = partidaCaixaOuBanco.Id;
            creditoCaixaOuBanco.ValorCredito = partidaCaixaOuBanco.ValorCredito;
            lancamentoIRPF.Partidas.Add(creditoCaixaOuBanco);
        }        

        /// <summary>
        /// Works like the payment path on the opposite side: provision credits for each receipt,
        /// the entry's other partidas, then a cash or bank debit plus one debit for each retention.
        /// </summary>
        void criaPartidasDeRecebimentoDeTitulos(IRepositorio repositorio, LancamentoContabilBO lancamentoContabil, MovimentacaoFinanceiraBO movimentacaoFinanceira)
        {
            //Recupera os recebimentos
            List<RecebimentoDeTituloBO> recebimentos = repositorio.RecebimentosDeTitulos.ListaRecebimentosDaMovimentacao(movimentacaoFinanceira.Id);
            List<int> idContasAReceber = recebimentos.Select(p => p.IdContaAReceber).Distinct().ToList();

            //Recupera os créditos das contas a receber relacionadas aos recebimentos            
            var creditos = repositorio.CreditosDeContasAReceber.ListaCreditosDeContasAReceber(idContasAReceber).ToLookup(p => p.IdContaAReceber);

            //Recupera as retenções feitas no recebimento
            List<RetencaoEmRecebimentoDeTituloDTO> retencoesDosRecebimentos = repositorio.Faturas.ListaRetencoesDeMovimentacaoFinanceira(movimentacaoFinanceira.Id);

            foreach (var recebimento in recebimentos)
            {
                //Recupera os créditos da conta a receber
                List<ViewCreditoDeContaAReceber> cred = creditos[recebimento.IdContaAReceber].ToList();
                decimal totalCred = cred.Sum(p => p.Valor);

                foreach (ViewCreditoDeContaAReceber ci in cred)
                {
                    var conta = repositorio.ContasContabeis.ConsultaConta(ci.IdContaContabil);
                    var partida = new LancamentoIRPFBO.Partida();
                    partida.Historico = ci.Historico;
                    partida.IdContaIRPF = conta.IdContaIRPF.Value;
                    partida.IdLancamentoProvisao = ci.IdLancamento;
                    partida.IdPartidaProvisao = ci.IdPartida;
                    // Each share is taken of the principal scaled by CoeficienteDeRetencao.
                    // Example: credits of 400 and 600, a principal of 1000 and a coefficient of
                    // 0.9 leave 900 to spread, giving 360.00 and 540.00.
                    partida.ValorCredito = decimal.Round((ci.Valor / totalCred) * (recebimento.ValorPrincipal * recebimento.CoeficienteDeRetencao), 2);
                    lancamentoIRPF.Partidas.Add(partida);
                }
            }

            foreach (LancamentoContabilBO.Partida debito in lancamentoContabil.Partidas)
            {
                // desconsidera as provisões de clientes/fornecedores
                if (debito.IdClienteFornecedor != null && debito.IdClienteFornecedor != 0) continue;                

                // caso a partida seja a caixa/banco, desconsidera
                if (debito.ValorDebito != null && debito.ValorDebito.Value == movimentacaoFinanceira.Valor) continue;

                var conta = repositorio.ContasContabeis.ConsultaConta(debito.IdContaContabil);
                var partida = new LancamentoIRPFBO.Partida();
                partida.IdContaIRPF = conta.IdContaIRPF.Value;
                partida.IdLancamentoProvisao = lancamentoContabil.Id;
                partida.IdPartidaProvisao = debito.Id;
                partida.ValorDebito = debito.ValorDebito;
                partida.ValorCredito = debito.ValorCredito;                
                lancamentoIRPF.Partidas.Add(partida);
            }

            // Only the first debit equal to the movement value is used; if none matches, the
            // dereference inside the block throws and CriaLancamento returns null.
            var partidaCaixaOuBanco = lancamentoContabil.Debitos.FirstOrDefault(c => { return c.ValorDebito != null && c.ValorDebito.Value == movimentacaoFinanceira.Valor; });
            {
                //Adiciona o débito na partida de débito da caixa ou do banco
                var conta = repositorio.ContasContabeis.ConsultaConta(partidaCaixaOuBanco.IdContaContabil);
                LancamentoIRPFBO.Partida debitoCaixaOuBanco = new LancamentoIRPFBO.Partida();
                debitoCaixaOuBanco.IdContaIRPF = conta.IdContaIRPF.Value;
                debitoCaixaOuBanco.IdLancamentoProvisao = lancamentoContabil.Id;
                debitoCaixaOuBanco.IdPartidaProvisao = partidaCaixaOuBanco.Id;
                debitoCaixaOuBanco.ValorDebito = partidaCaixaOuBanco.ValorDebito;
                lancamentoIRPF.Partidas.Add(debitoCaixaOuBanco);

                //Adiciona as retenções
                foreach (RetencaoEmRecebimentoDeTituloDTO ret in retencoesDosRecebimentos)
                {                    
                    conta = repositorio.ContasContabeis.ConsultaConta(ret.IdContaContabil);
                    LancamentoIRPFBO.Partida debitoDaRetencao = new LancamentoIRPFBO.Partida();
                    debitoDaRetencao.Historico = ret.NomeDoDesconto;
                    debitoDaRetencao.IdContaIRPF = conta.IdContaIRPF.Value;
                    // A retention debit is linked to no provision entry or partida, so both ids
                    // are 0.
                    debitoDaRetencao.IdLancamentoProvisao = 0;
                    debitoDaRetencao.IdPartidaProvisao = 0;
                    // The title ratio cancels out, which leaves ValorDoRecebimento / ValorDaFatura
                    // * ValorDaRetencao before rounding. Example: a receipt of 500, a title of
                    // 1000, an invoice of 2000 and a retention of 100 give 0.5 * 0.5 * 100 =
                    // 25.00.
                    debitoDaRetencao.ValorDebito = decimal.Round((ret.ValorDoRecebimento / ret.ValorDoTitulo) * (ret.ValorDoTitulo / ret.ValorDaFatura) * ret.ValorDaRetencao, 2);
                    lancamentoIRPF.Partidas.Add(debitoDaRetencao);
                    // The header Valor grows by each retention, so the totals checked in
                    // LancamentoIRPFFactory and passed to AjustaCreditos and AjustaDebitos include
                    // them.
                    lancamentoIRPF.Valor += debitoDaRetencao.ValorDebito.Value;
                }
            }            
        }        
    }
}
