/*
 * Revalues open foreign-currency documents against one exchange-rate quote and rebuilds the
 * accounting entries that go with them. Each Atualiza overload loads the parametrized ledger
 * accounts into a shared field and then runs three passes in order: payables, receivables and
 * purchase orders. Each pass recomputes its documents at the new rate and saves every document it
 * loaded. The payables and receivables passes add to two shared lists, one of entries to delete
 * and one of rebuilt entries to save. Atualiza writes both lists in one call each after all
 * passes. Payables and purchase orders use the quote's sale rate, and receivables use its purchase
 * rate.
 */
using BusinessObjects.dao;
using BusinessObjects.manager;
using BusinessObjects.repository;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.vo;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.service
{
    public class AtualizadorDeValoresEmMoedaEstrangeira
    {
        /// <summary>
        /// Set by Atualiza before any pass runs, because the entry factory needs these accounts.
        /// The private passes depend on it being filled first.
        /// </summary>
        Dictionary<string, ContaContabilBO> contasContabeis;
        /// <summary>
        /// Holds existing variation entries whose remaining variation is now zero. The entries are
        /// collected across the payables and receivables passes and deleted together at the end of
        /// Atualiza.
        /// </summary>
        readonly List<LancamentoContabilBO> lancamentosAExcluir = new List<LancamentoContabilBO>();
        readonly List<LancamentoContabilBO> lancamentosASalvar = new List<LancamentoContabilBO>();
        /// <summary>
        /// Looks up the quote for this currency on today's date. If there is no quote, the method
        /// returns before loading accounts or touching any document.
        /// </summary>
        public void Atualiza(int idMoeda)
        {
            var valorDeMoeda = new ValorDeMoedaRepository().ConsultaValor(idMoeda, System.DateTime.Today);
            if (valorDeMoeda == null)
                return;

            this.contasContabeis = new ContaContabilRepository().ListaContasParametrizadas();

            this.atualizaContasAPagar(valorDeMoeda);
            this.atualizaContasAReceber(valorDeMoeda);
            this.atualizaOrdensDeCompra(valorDeMoeda);

            if (lancamentosAExcluir.Any())
                new LancamentoContabilRepository().Exclui(this.lancamentosAExcluir);

            if (lancamentosASalvar.Any())
                new LancamentoContabilRepository().Salva(this.lancamentosASalvar);
        }
        
        /// <summary>
        /// Used when the caller already holds the quote, as the dollar updater does right after
        /// saving it. The quote is used directly, so it must not be null.
        /// </summary>
        public void Atualiza(ValorDeMoeda valorDeMoeda)
        {
            this.contasContabeis = new ContaContabilRepository().ListaContasParametrizadas();

            this.atualizaContasAPagar(valorDeMoeda);
            this.atualizaContasAReceber(valorDeMoeda);
            this.atualizaOrdensDeCompra(valorDeMoeda);

            if (lancamentosAExcluir.Any())
                new LancamentoContabilRepository().Exclui(this.lancamentosAExcluir);

            if (lancamentosASalvar.Any())
                new LancamentoContabilRepository().Salva(this.lancamentosASalvar);
        }

        private void atualizaContasAPagar(ValorDeMoeda valorDeMoeda)
        {
            List<ContaAPagar> contasAPagar = new ContasAPagarManager().ListaContasEmAbertoDaMoeda(valorDeMoeda.IdMoeda);
            if (!contasAPagar.Any())
                return;

            // Documents are keyed by IdDocumento, which is matched against the payable's Id in the
            // loop. ToDictionary throws if two documents share an id.
            Dictionary<int, DocumentoEmMoedaEstrangeira> documentos = new DocumentoEmMoedaEstrangeiraRepository().ListaDocumentos(contasAPagar).ToDictionary(d => d.IdDocumento);
            if (!documentos.Any())
                return;

            // Existing unrealized-variation entries are keyed by IdOrigem, which is looked up by
            // payable Id. ToDictionary throws if two entries share an origin.
            Dictionary<int, LancamentoContabilBO> lancamentosDeVariacaoCambialAPagarARealizar = new LancamentoContabilRepository().ListaLancamentosDeVariacaoCambialARealizar(contasAPagar.AsQueryable()).ToDictionary(c => c.IdOrigem);
            foreach (ContaAPagar contaAPagar in contasAPagar)
            {
                // Payables with no foreign-currency document are left unchanged.
                if (!documentos.ContainsKey(contaAPagar.Id))
                    continue;

                DocumentoEmMoedaEstrangeira documento = documentos[contaAPagar.Id];
                // Documents with a fixed rate keep their rate and are not recalculated.
                if (documento.SituacaoDoCambio == SituacaoDeCambio.Fixado)
                    continue;

                // Skips the document when its final date and sale rate already equal the quote, so
                // running twice with the same quote changes nothing.
                if (System.DateTime.Compare(documento.DataDoCambioFinal, valorDeMoeda.Data) == 0 && documento.TaxaDeCambioFinal == valorDeMoeda.ValorVenda)
                    continue;

                documento.TaxaDeCambioFinal = valorDeMoeda.ValorVenda;
                documento.DataDoCambioFinal = valorDeMoeda.Data;
                documento.Calcula();
                contaAPagar.ValorDaVariacaoCambial = documento.ValorDaVariacaoCambialTotal;
                // The total is rebuilt with the new variation. For example, principal 1000 + fine
                // 0 + paid interest 10 + provisioned interest 5 + other additions 0 − discounts 20
                // + variation 50 gives 1045.
                contaAPagar.Valor = contaAPagar.ValorPrincipal + contaAPagar.ValorDaMulta + contaAPagar.ValorDosJurosPagos + contaAPagar.ValorDosJurosProvisionados + contaAPagar.ValorDeOutrosAcrescimos - contaAPagar.ValorDosDescontos + contaAPagar.ValorDaVariacaoCambial;

                // If the variation still to realize is zero (for example 50 computed and 50
                // already paid), any existing entry is queued for deletion and no new entry is
                // built.
                if ((contaAPagar.ValorDaVariacaoCambial - contaAPagar.ValorDaVariacaoCambialPaga) == 0)
                {
                    if (lancamentosDeVariacaoCambialAPagarARealizar.ContainsKey(contaAPagar.Id))
                        lancamentosAExcluir.Add(lancamentosDeVariacaoCambialAPagarARealizar[contaAPagar.Id]);

                    continue;
                }

                // A variation entry is built only for payables that already have an accounting
                // entry.
                if (contaAPagar.LancamentoContabil == null)
                    continue;

                LancamentoContabilBO lancamento = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAPagar, contasContabeis);

                lancamentosASalvar.Add(lancamento);

                // The rebuilt entry takes the previous entry's ids, so saving it overwrites the
                // old entry instead of adding a second one.
                if (lancamentosDeVariacaoCambialAPagarARealizar.ContainsKey(contaAPagar.Id))
                    reaproveitaIds(lancamentosDeVariacaoCambialAPagarARealizar[contaAPagar.Id], lancamento);
            }

            // Saves every document in the dictionary, including the ones the loop skipped.
            new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumentos(documentos.Values);
        }

        /// <summary>
        /// Works like the payables pass, except that it uses the purchase rate and does not
        /// recompute the account's Valor.
        /// </summary>
        private void atualizaContasAReceber(ValorDeMoeda valorDeMoeda)
        {
            List<ContaAReceber> contasAReceber = new ContasAReceberManager().ListaContasEmAbertoDaMoeda(valorDeMoeda.IdMoeda);
            if (!contasAReceber.Any())
                return;

            Dictionary<int, DocumentoEmMoedaEstrangeira> documentos = new DocumentoEmMoedaEstrangeiraRepository().ListaDocumentos(contasAReceber).ToDictionary(d => d.IdDocumento);
            if (!documentos.Any())
                return;

            Dictionary<int, LancamentoContabilBO> lancamentosDeVariacaoCambialAReceberARealizar = new LancamentoContabilRepository().ListaLancamentosDeVariacaoCambialARealizar(contasAReceber.AsQueryable()).ToDictionary(c => c.IdOrigem);
            foreach (ContaAReceber contaAReceber in contasAReceber)
            {
                if (!documentos.ContainsKey(contaAReceber.Id))
                    continue;

                DocumentoEmMoedaEstrangeira documento = documentos[contaAReceber.Id];
                if (documento.SituacaoDoCambio == SituacaoDeCambio.Fixado)
                    continue;

                if (System.DateTime.Compare(documento.DataDoCambioFinal, valorDeMoeda.Data) == 0 && documento.TaxaDeCambioFinal == valorDeMoeda.ValorCompra)
                    continue;

                documento.TaxaDeCambioFinal = valorDeMoeda.ValorCompra;
                documento.DataDoCambioFinal = valorDeMoeda.Data;
                documento.Calcula();
                contaAReceber.ValorDaVariacaoCambial = documento.ValorDaVariacaoCambialTotal;

                // The zero test reads ValorDaVariacaoCambialAReceber from the entity, after
                // ValorDaVariacaoCambial has just been set.
                if (contaAReceber.ValorDaVariacaoCambialAReceber == 0)
                {
                    if (lancamentosDeVariacaoCambialAReceberARealizar.ContainsKey(contaAReceber.Id))
                        lancamentosAExcluir.Add(lancamentosDeVariacaoCambialAReceberARealizar[contaAReceber.Id]);

                    continue;
                }

                if (contaAReceber.LancamentoContabil == null)
                    continue;

                LancamentoContabilBO lancamento = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAReceber, contasContabeis);

                lancamentosASalvar.Add(lancamento);

                if (lancamentosDeVariacaoCambialAReceberARealizar.ContainsKey(contaAReceber.Id))
                    reaproveitaIds(lancamentosDeVariacaoCambialAReceberARealizar[contaAReceber.Id], lancamento);
            }

            new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumentos(documentos.Values);
        }

        /// <summary>
        /// Updates only the documents and the order's current value and variation. It creates or
        /// deletes no accounting entries.
        /// </summary>
        private void atualizaOrdensDeCompra(ValorDeMoeda valorDeMoeda)
        {
            List<OrdemDeCompra> ordensDeCompra = new OrdemDeCompraDAO().ListaOrdensEmMoedaEstrangeiraComSaldoAReceber(valorDeMoeda.IdMoeda);
            if (!ordensDeCompra.Any())
                return;

            Dictionary<int, DocumentoEmMoedaEstrangeira> documentos = new DocumentoEmMoedaEstrangeiraRepository().ListaDocumentos(ordensDeCompra).ToDictionary(d => d.IdDocumento);
            if (!documentos.Any())
                return;

            foreach (OrdemDeCompra ordemDeCompra in ordensDeCompra)
            {
                if (!documentos.ContainsKey(ordemDeCompra.Id))
                    continue;

                DocumentoEmMoedaEstrangeira documento = documentos[ordemDeCompra.Id];
                if (documento.SituacaoDoCambio == SituacaoDeCambio.Fixado)
                    continue;

                if (System.DateTime.Compare(documento.DataDoCambioFinal, valorDeMoeda.Data) == 0 && documento.TaxaDeCambioFinal == valorDeMoeda.ValorVenda)
                    continue;

                documento.TaxaDeCambioFinal = valorDeMoeda.ValorVenda;
                documento.DataDoCambioFinal = valorDeMoeda.Data;
                documento.Calcula();
                // The order's current value in local currency becomes the document total at the
                // new final rate.
                ordemDeCompra.ValorAtualEmMoedaCorrente = documento.ValorTotalAoCambioFinal;
                ordemDeCompra.ValorDaVariacaoCambial = documento.ValorDaVariacaoCambialTotal;
            }

            new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumentos(documentos.Values);
        }

        /// <summary>
        /// Copies the Id and TimeStamp of the entry, and of its first two postings by position, so
        /// that the save updates the existing rows. A posting is copied only when both entries have
        /// it at that position.
        /// </summary>
        private void reaproveitaIds(LancamentoContabilBO lancamentoAnterior, LancamentoContabilBO lancamento)
        {
            lancamento.Id = lancamentoAnterior.Id;
            lancamento.TimeStamp = lancamentoAnterior.TimeStamp;

            if (lancamento.Partidas.Count >= 1 && lancamentoAnterior.Partidas.Count >= 1)
            {
                lancamento.Partidas[0].Id = lancamentoAnterior.Partidas[0].Id;
                lancamento.Partidas[0].TimeStamp = lancamentoAnterior.Partidas[0].TimeStamp;
                lancamento.Partidas[0].IdLancamento = lancamentoAnterior.Partidas[0].IdLancamento;
            }

            if (lancamento.Partidas.Count >= 2 && lancamentoAnterior.Partidas.Count >= 2)
            {
                lancamento.Partidas[1].Id = lancamentoAnterior.Partidas[1].Id;
                lancamento.Partidas[1].TimeStamp = lancamentoAnterior.Partidas[1].TimeStamp;
                lancamento.Partidas[1].IdLancamento = lancamentoAnterior.Partidas[1].IdLancamento;
            }
        }
    }
}
