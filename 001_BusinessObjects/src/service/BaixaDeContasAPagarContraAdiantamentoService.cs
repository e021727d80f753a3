/*
 * Settles payable titles against a supplier advance and can reverse such a settlement.
 * ExecutaBaixa first inserts one payment per settlement row and submits it, then inserts an
 * advance-settlement record tied to that payment's id and the session user, and submits again. It
 * then builds accounting entries from the titles' provisions, the chosen cost centers and any
 * interest provisions, saves them, updates the titles, rebuilds the unrealised exchange-variation
 * entries and logs two transactions. CancelaBaixa walks from the advance settlement to its payment
 * and title, removes the payment's amounts from the title and deletes the records. Both methods
 * share the data context held in db.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.view;

namespace BusinessObjects.service
{
    public class BaixaDeContasAPagarContraAdiantamentoService
    {
        /// <summary>
        /// Shared by both methods; inserts and deletes queued on it reach the database only when
        /// SubmitChanges runs.
        /// </summary>
        AppDataContext db = WorkingUnit.GetDb();

        public void ExecutaBaixa(string sessionId, BaixaDeContasAPagarContraAdiantamentoBO formulario)
        {
            int idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

            // Keyed by IdContaAPagar, so Add throws if two rows in Baixas name the same title;
            // each title can appear once per settlement.
            Dictionary<int, PagamentoDeTitulo> pagamentos = new Dictionary<int, PagamentoDeTitulo>();
            foreach (var item in formulario.Baixas)
            {
                var pagamento = new PagamentoDeTitulosFactory().Cria(item, formulario.DataDaBaixa);
                pagamentos.Add(pagamento.IdContaAPagar, pagamento);
                db.GetTable<PagamentoDeTitulo>().InsertOnSubmit(pagamento);
            }

            // This submit comes before the advance loop because each advance is created with
            // pagamento.Id, which the payments need to have received from the database first.
            db.SubmitChanges();

            Dictionary<int, Adiantamento> adiantamentos = new Dictionary<int, Adiantamento>();
            foreach (var item in formulario.Baixas)
            {
                var pagamento = pagamentos[item.IdContaAPagar];
                var adiantamento = new AdiantamentoFactory().Cria(item, formulario.DataDaBaixa, formulario.IdContaDeAdiantamento, pagamento.Id, idUsuario);
                adiantamentos.Add(item.IdContaAPagar, adiantamento);

                db.GetTable<Adiantamento>().InsertOnSubmit(adiantamento);
            }

            db.SubmitChanges();

            var idsTitulosABaixar = formulario.Baixas.Select(b => b.IdContaAPagar).ToList();
            // As a lookup, a title with no provision gives an empty sequence below instead of a
            // KeyNotFoundException.
            ILookup<int, ViewProvisaoContabilDeContaAPagar> provisoes = new ProvisaoDeContaAPagarRepository().ListaProvisoesDosTitulos(idsTitulosABaixar).ToLookup(p => p.IdContaAPagar);
            
            // With no cost-center ids the DAO query is skipped and the factory gets an empty
            // dictionary.
            Dictionary<int, CentroDeCusto> centrosDeCustos = 
                formulario.IdsCentrosDeCustos.Any() ? 
                new CentroDeCustoDAO().Lista(formulario.IdsCentrosDeCustos).ToDictionary(c => c.Id) : 
                new Dictionary<int, Domain.entity.CentroDeCusto>();
            
            List<LancamentoContabilBO> lancamentos = new List<LancamentoContabilBO>();
            foreach (var baixa in formulario.Baixas)
            {
                var adiantamento = adiantamentos[baixa.IdContaAPagar];
                var provisao = provisoes[baixa.IdContaAPagar];
                LancamentoContabilBO lancamento = new LancamentoContabilFactory().CriaBaixaDeAdiantamentoAFornecedor(formulario, baixa, adiantamento, provisao, centrosDeCustos);
                lancamentos.Add(lancamento);
            }

            // ToDictionary throws if two interest-provision entries share the same IdOrigem.
            var lancamentosDeProvisaoJuros = new LancamentoContabilRepository().Lista("ProvisaoDeJuros", idsTitulosABaixar).ToDictionary(p => p.IdOrigem);
            foreach (var baixa in formulario.Baixas)
            {
                // Rows settling no interest provision are skipped, so a missing provision entry
                // only fails for rows with a nonzero ValorBaixaProvisaoJuros.
                if(baixa.ValorBaixaProvisaoJuros == 0)
                {
                    continue;
                }

                if(!lancamentosDeProvisaoJuros.ContainsKey(baixa.IdContaAPagar))
                {
                    throw new Exception(String.Format("Provisão contábil dos juros do título {0} não encontrada!", baixa.IdContaAPagar));
                }

                var lancamentoDeProvisaoDeJuros = lancamentosDeProvisaoJuros[baixa.IdContaAPagar];

                var baixaDaProvisaoDeJuros = new LancamentoContabilFactory().CriaBaixaDeProvisaoDeJuros(baixa, lancamentoDeProvisaoDeJuros, formulario.DataDaBaixa, formulario.IdEmpresa);
                lancamentos.Add(baixaDaProvisaoDeJuros);
            }

            // Settlement entries and interest-provision reversals are saved together in one call.
            new LancamentoContabilRepository().Salva(lancamentos);

            // The exchange-variation checks below read TitulosABaixar only after this call and the
            // title save.
            formulario.AtualizaTitulos();
            new ContaAPagarDAO().AtualizaContasAPagar(formulario.TitulosABaixar);

            // A plain sum over all rows: variations of 10 and -10 give 0, so in that case only the
            // unpaid-variation test below can trigger the deletion.
            decimal vlVariacaoCambial = formulario.Baixas.Sum(c => c.ValorDaVariacaoCambial);
            // Old exchange-variation entries are removed when this settlement carries a variation
            // or a title still has unpaid variation; the remaining unrealised variation is then rebuilt below.
            if (vlVariacaoCambial != 0 || formulario.TitulosABaixar.Any(t => t.ValorDaVariacaoCambial - t.ValorDaVariacaoCambialPaga != 0))
            {
                //Se houve variação cambial no pagamento, remove os lançamentos de variação cambial do adiantamento para recriá-los
                new LancamentoContabilRepository().Exclui("Variação cambial de conta a pagar", idsTitulosABaixar);
            }

            List<LancamentoContabilBO> lancamentosDeVariacaoCambial = new List<LancamentoContabilBO>();

            // A title with variation 50 and 30 already paid leaves 20, so it is selected and gets
            // a new unrealised-variation entry.
            var titulosComVariacaoCambialSemBaixa = formulario.TitulosABaixar.Where(t => t.ValorDaVariacaoCambial - t.ValorDaVariacaoCambialPaga != 0).ToList();
            if (titulosComVariacaoCambialSemBaixa.Any())
            {
                // Loads the titles' existing accounting entries before the factory builds each
                // variation entry from them.
                new ContasAPagarManager().CarregaLancamentosContabeis(titulosComVariacaoCambialSemBaixa, false);
                
                Dictionary<string, ContaContabilBO> contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();
                foreach (var titulo in titulosComVariacaoCambialSemBaixa)
                {
                    LancamentoContabilBO vc = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(titulo, contasParametrizadas);
                    lancamentosDeVariacaoCambial.Add(vc);
                }
            }
            
            // Runs even when the list is empty.
            new LancamentoContabilRepository().Salva(lancamentosDeVariacaoCambial);

            // One log record for the paid titles and one for the advances, whose ids were set by
            // the second submit.
            new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "PAGAMENTO", idsTitulosABaixar.ToArray());
            new TransacaoRealizadaService().Salva(sessionId, "ADIANTAMENTOS", "BAIXA", adiantamentos.Values.Select(a => a.Id).ToArray());
        }

        /// <summary>
        /// Reverses one settlement found by its payment id; each lookup in the chain throws its own
        /// message when nothing is found.
        /// </summary>
        public void CancelaBaixa(string sessionId, int idPagamento)
        {
            var adiantamento = new AdiantamentoDAO().ConsultaBaixa("Pagamento de Título", idPagamento);
            if(adiantamento == null)
            {
                throw new Exception("Baixa de adiantamento não encontrada!");
            }

            // IdOrigemDaBaixa.Value throws InvalidOperationException if the settlement has no
            // origin id.
            var pagamento = new PagamentoDeTituloDAO().Consulta(adiantamento.IdOrigemDaBaixa.Value);
            if (pagamento == null)
            {
                throw new Exception("Registro do pagamento não encontrado!");
            }

            var titulo = new ContaAPagarDAO().Consulta(pagamento.IdContaAPagar);
            if (titulo == null)
            {
                throw new Exception("Título não encontrado!");
            }

            // Takes the payment's amounts off the title's totals and restores the interest
            // provision it settled, e.g. interest paid 15 minus a payment's 5 leaves 10.
            titulo.ValorDosDescontos -= pagamento.ValorDosDescontos;
            titulo.ValorDaMulta -= pagamento.ValorDaMulta;
            titulo.ValorDosJurosPagos -= pagamento.ValorDosJuros;
            titulo.ValorDeOutrosAcrescimos -= pagamento.ValorDeOutrosAcrescimos;
            titulo.ValorDosJurosProvisionados += pagamento.ValorBaixaProvisaoJuros;
            // Example: principal 1000, discounts 20, fine 10, interest paid 0, provisioned 5,
            // other 0, variation 0 gives 995.
            titulo.Valor = titulo.ValorPrincipal - titulo.ValorDosDescontos + titulo.ValorDaMulta + titulo.ValorDosJurosPagos + titulo.ValorDosJurosProvisionados + titulo.ValorDeOutrosAcrescimos + titulo.ValorDaVariacaoCambial;
            new ContasAPagarManager().retiraTotaisPagos(titulo, pagamento);

            // The advance's entries are removed through the repository; the advance and payment
            // deletions are queued and committed together by the next SubmitChanges.
            new LancamentoContabilRepository().Exclui("Adiantamento", adiantamento.Id);
            db.GetTable<Adiantamento>().DeleteOnSubmit(adiantamento);
            db.GetTable<PagamentoDeTitulo>().DeleteOnSubmit(pagamento);
            db.SubmitChanges();

            new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "CANCELAMENTO DE BAIXA", pagamento.IdContaAPagar);
        }
    }
}
