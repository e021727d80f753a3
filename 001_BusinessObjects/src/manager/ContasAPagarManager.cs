/*
 * Manages payable bills. It loads a bill together with its supplier-invoice links, accounting
 * entries, payments and foreign-currency document. It deletes bills, merges several bills into
 * one, splits a document into installments and creates recurring copies. It reverses payments and
 * builds interest-provision and other accounting entries. The class holds no state: each call
 * creates its own DAOs and repositories and gets a data context from WorkingUnit.GetDb. Several
 * flows insert bills and call SubmitChanges first, so the generated Id can become the IdOrigem of
 * entries and the IdObjeto of links; merged or split bills move their links through
 * transfereIxverencoes before the old rows are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Data.Linq;
using BusinessObjects.dao;
using BusinessObjects.manager;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.service;
using RENRAVO.Infra.TypeExtension;
using System.Data;
using System.Data.SqlClient;
using Domain.factory;
using Domain.dto;
using Domain.bo;
using RENRAVO.Infra;

namespace BusinessObjects.manager
{
    /// <summary>
    /// Has no fields, so calls share nothing except the stored data and whatever WorkingUnit.GetDb
    /// hands out.
    /// </summary>
    public class ContasAPagarManager
    {
        /// <summary>
        /// Builds a complete bill for display and for the checks in Exclui. It adds the summed
        /// links, the accounting entry of origin ContasAPagar, the ProvisaoDeJuros entry with its
        /// debit and credit accounts, payments once any exist, and the foreign-currency document.
        /// </summary>
        public ContaAPagar Consulta(int id)
        {
            ContaAPagar titulo = new ContaAPagarDAO().Consulta(id);

            // SaldoAIxverenr is the part of the principal not yet linked to supplier invoices. For
            // example, a principal of 1000 with links of 300 and 200 leaves 500.
            titulo.Ixverencoes = new IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDaContaAPagar(id);
            // Sum over an empty link list gives 0, so a bill with no links keeps its whole
            // principal as balance.
            titulo.ValorIxverendo = titulo.Ixverencoes.Select(ixverencao => ixverencao.Valor).Sum();
            titulo.SaldoAIxverenr = titulo.ValorPrincipal - titulo.ValorIxverendo;

            // The ?? substitutes an empty entry when none is stored, so callers test Id > 0
            // instead of null; Exclui relies on this for both entries.
            titulo.LancamentoContabil = new LancamentoContabilRepository().Consulta("ContasAPagar", titulo.Id) ?? new LancamentoContabilBO();
            titulo.LancamentoContabilDaProvisaoDeJuros = new LancamentoContabilRepository().Consulta("ProvisaoDeJuros", titulo.Id) ?? new LancamentoContabilBO();
            // Id above 0 means a provision entry was actually stored, not the empty placeholder.
            if (titulo.LancamentoContabilDaProvisaoDeJuros.Id > 0)
            {
                // The first partida carrying a debit value supplies the debit account; when none
                // exists, the id and code become 0 and the name becomes empty.
                var debito = titulo.LancamentoContabilDaProvisaoDeJuros.Partidas.Where(p => p.ValorDebito.HasValue).FirstOrDefault();
                titulo.IdContaDeDebitoDaProvisaoDeJuros = (debito == null ? 0 : debito.IdContaContabil);
                // CodigoReduzidoDaContaContabil must hold a value whenever a debit partida is
                // found, because .Value is read directly.
                titulo.CodigoDaContaDeDebitoDaProvisaoDeJuros = (debito == null ? 0 : debito.CodigoReduzidoDaContaContabil.Value);
                titulo.NomeDaContaDeDebitoDaProvisaoDeJuros = (debito == null ? string.Empty : debito.NomeDaContaContabil);

                // Same lookup as the debit side, using the first partida with a credit value.
                var credito = titulo.LancamentoContabilDaProvisaoDeJuros.Partidas.Where(p => p.ValorCredito.HasValue).FirstOrDefault();
                titulo.IdContaDeCreditoDaProvisaoDeJuros = (credito == null ? 0 : credito.IdContaContabil);
                titulo.CodigoDaContaDeCreditoDaProvisaoDeJuros = (credito == null ? 0 : credito.CodigoReduzidoDaContaContabil.Value);
                titulo.NomeDaContaDeCreditoDaProvisaoDeJuros = (credito == null ? string.Empty : credito.NomeDaContaContabil);
            }

            // Payments are only queried once a last payment date exists; otherwise Pagamentos
            // keeps whatever the entity starts with.
            if (titulo.DataDoUltimoPagamento.HasValue)
            {
                titulo.Pagamentos = new PagamentoDeTituloDAO().ListaPagamentosDoTitulo(titulo.Id);
            }

            // Any currency id above 1 loads the document registered under "Conta a Pagar" for this
            // bill; ids of 1 or less skip the query.
            if (titulo.IdMoeda > 1)
            {
                titulo.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraRepository().ConsultaDocumento("Conta a Pagar", titulo.Id);
            }

            return titulo;
        }

        /// <summary>
        /// Refuses missing, paid or linked bills. Otherwise it removes the bill's two accounting
        /// entries and then the bill row.
        /// </summary>
        public void Exclui(int id)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // Consulta is used instead of a plain lookup because the checks below need Ixverencoes
            // and both accounting entries loaded.
            ContaAPagar titulo = this.Consulta(id);
            // An Id of 0 from Consulta is treated as "not found".
            if (titulo.Id == 0)
                throw new Exception("Registro não encontrado!");

            // Any amount paid blocks deletion, including partial payments.
            if (titulo.ValorPago > 0)
                throw new Exception("A conta não pode ser excluída porque já foi paga!");

            // Links must be removed first, for example by transfereIxverencoes when splitting.
            if (titulo.Ixverencoes.Count > 0)
                throw new Exception("A conta não pode ser excluída porque possui ixverenção com uma ou mais notas fiscais do fornecedor. É necessário remover essas ixverenções primeiro!");

            // Entries are removed before the bill row; the Id > 0 test skips the empty placeholder
            // Consulta substitutes.
            if (titulo.LancamentoContabil.Id > 0)
            {
                new LancamentoContabilRepository().Exclui(titulo.LancamentoContabil);
            }

            if (titulo.LancamentoContabilDaProvisaoDeJuros.Id > 0)
            {
                new LancamentoContabilRepository().Exclui(titulo.LancamentoContabilDaProvisaoDeJuros);
            }

            // The bill row is removed last, in a single SubmitChanges.
            db.GetTable<ContaAPagar>().DeleteOnSubmit(titulo);
            db.SubmitChanges();
        }

        public List<ContaAPagar> ListaContasAIxverenr(int idFornecedor)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // Passes this method's data context on to the DAO query.
            return new ContaAPagarDAO().ListaContasAIxverenr(db, idFornecedor);
        }

        public List<ContaAPagar> Lista(string origem, int idOrigem)
        {
            // ToList turns the DAO result into a list.
            return new ContaAPagarDAO().Lista(origem, idOrigem).ToList();
        }

        public List<ContaAPagar> Lista(List<int> idsContasAPagar)
        {
            return new ContaAPagarDAO().Lista(idsContasAPagar);
        }

        public List<ContaAPagar> ListaContasEmAbertoDaMoeda(int idMoeda)
        {
            // Entries are loaded with validar false, so open bills without enough accounting do
            // not throw here.
            var titulos = new ContaAPagarDAO().ListaContasEmAbertoDaMoeda(idMoeda);
            CarregaLancamentosContabeis(titulos, false);
            return titulos;
        }

        /// <summary>
        /// Replaces the bills in idsContasOrigem with contaConsolidada. It validates the document
        /// number, accounting mix and crop years, inserts the new bill and merges the source
        /// entries into new ones. It then moves the links and deletes the sources. Each failing
        /// check throws before anything is written.
        /// </summary>
        public ContaAPagar Consolida(ContaAPagar contaConsolidada, List<int> idsContasOrigem)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // The duplicate check only runs when a non-blank document number is given; it compares
            // supplier, document number and installment number.
            if (contaConsolidada.NumeroDocumento != null && contaConsolidada.NumeroDocumento.Trim().Length > 0
                    && !new ContaAPagarDAO().Unica(db, contaConsolidada.Id, contaConsolidada.IdFornecedor
                    , contaConsolidada.NumeroDocumento, contaConsolidada.NumeroParcela))
            {
                throw new Exception("Já existe uma conta a pagar para este fornecedor com este número de documento e este numero de parcela.");
            }

            var titulos = new ContaAPagarDAO().Lista(idsContasOrigem);
            var idsTitulos = titulos.Select(titulo => titulo.Id).ToList();

            List<LancamentoContabilBO> lancamentos = new LancamentoContabilRepository().Lista("ContasAPagar", idsTitulos);
            List<LancamentoContabilBO> lancamentosDaProvisaoDeJuros = new LancamentoContabilRepository().Lista("ProvisaoDeJuros", idsTitulos);

            foreach (var titulo in titulos)
            {
                // FirstOrDefault leaves null when a source has no entry; unlike Consulta, null
                // here means "not accounted".
                titulo.LancamentoContabil = lancamentos.Where(lancamento => lancamento.IdOrigem == titulo.Id).FirstOrDefault();
                titulo.LancamentoContabilDaProvisaoDeJuros = lancamentosDaProvisaoDeJuros.Where(lancamento => lancamento.IdOrigem == titulo.Id).FirstOrDefault();
            }

            // Sources must be all accounted or all unaccounted. For example, three bills where two
            // have entries give counts 2 and 1, which throws.
            int qtdTitulosContabilizadosPelaNotaFiscal = titulos.Where(titulo => titulo.LancamentoContabil != null).Count();
            int qtdTitulosContabilizadosDiretamente = titulos.Where(titulo => titulo.LancamentoContabil == null).Count();
            if (qtdTitulosContabilizadosPelaNotaFiscal > 0 && qtdTitulosContabilizadosDiretamente > 0)
            {
                throw new Exception("Não é possível consolidar títulos contabilizados pela nota fiscal com títulos contabilizados diretamente!");
            }

            // Counts the distinct crop years among accounted sources. Entries in two different
            // years give 2 and throw; sources without entries add nothing.
            int qtdAAnosAgricolas =
                titulos
                    .Where(t => t.LancamentoContabil != null)
                    .Select(t => t.LancamentoContabil.IdAnoAgricola)
                    .Distinct()
                    .Count();
            if (qtdAAnosAgricolas > 1)
            {
                throw new Exception("Não é possível consolidar títulos contabilizados em anos agrícolas diferentes!");
            }

            // Inserted and submitted before the entries are built, so contaConsolidada.Id exists
            // for IdOrigem and for the link transfer.
            db.GetTable<ContaAPagar>().InsertOnSubmit(contaConsolidada);
            db.SubmitChanges();

            // After the mix check this branch means every source has an entry.
            if (titulos.Any(c => c.LancamentoContabil != null))
            {
                contaConsolidada.LancamentoContabil = new LancamentoContabilBO();
                contaConsolidada.LancamentoContabil.IdEmpresa = contaConsolidada.IdEmpresa;
                contaConsolidada.LancamentoContabil.IdAnoAgricola = contaConsolidada.IdAnoAgricola;
                contaConsolidada.LancamentoContabil.Valor = contaConsolidada.Valor;
                contaConsolidada.LancamentoContabil.NumeroDocumento = contaConsolidada.NumeroDocumento;
                contaConsolidada.LancamentoContabil.Origem = contaConsolidada.OrigemDoLancamento;
                contaConsolidada.LancamentoContabil.IdOrigem = contaConsolidada.Id;
                contaConsolidada.LancamentoContabil.IsPrevisao = contaConsolidada.Tipo == "Previsao";
                // DataEmissao must be set. SpecifyKind marks the value as UTC without shifting the
                // time.
                contaConsolidada.LancamentoContabil.DataReferencia = DateTime.SpecifyKind(contaConsolidada.DataEmissao.Value, DateTimeKind.Utc);
                ClienteFornecedorBO fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor(contaConsolidada.IdFornecedor);
                // History reads "CONTA A PAGAR A <supplier> VENCIMENTO dd/MM/yyyy". Non-blank
                // observations are appended after " - ", and the result is limited with
                // LimitLength(150).
                contaConsolidada.LancamentoContabil.Historico = string.Format("CONTA A PAGAR A {0} VENCIMENTO {1}"
                    , fornecedor.Nome, contaConsolidada.DataVencimento.ToString("dd/MM/yyyy"));
                contaConsolidada.LancamentoContabil.Historico += contaConsolidada.Observacoes != null && contaConsolidada.Observacoes.Trim().Length > 0
                    ? " - " + contaConsolidada.Observacoes
                    : string.Empty;
                contaConsolidada.LancamentoContabil.Historico =
                    contaConsolidada.LancamentoContabil.Historico.LimitLength(150);

                // Each source entry's partidas are folded into the new entry's partidas by
                // ConsolidaPartidas.
                foreach (ContaAPagar titulo in titulos)
                {
                    new LancamentoContabilFacilities().ConsolidaPartidas(contaConsolidada.LancamentoContabil.Partidas,
                        titulo.LancamentoContabil.Partidas);
                }

                // Valor is recomputed from the merged debit values and replaces the bill Valor set
                // above. For example, merged debits of 400 and 600 give 1000.
                contaConsolidada.LancamentoContabil.Valor = contaConsolidada.LancamentoContabil.Partidas
                    .Where(p => p.ValorDebito.HasValue).Select(p => p.ValorDebito).Sum();

                // The source entries are deleted before the merged entry is saved.
                var lancamentosContabeisConsolidados = titulos.Select(c => c.LancamentoContabil);
                new LancamentoContabilRepository().Exclui(lancamentosContabeisConsolidados);

                new LancamentoContabilRepository().Salva(contaConsolidada.LancamentoContabil);
            }

            // The interest provision is merged separately. Only sources that have a provision
            // entry take part, and the all-or-none rule above does not apply to provisions.
            List<ContaAPagar> titulosComProvisaoDejuros = titulos.Where(c => c.LancamentoContabilDaProvisaoDeJuros != null).ToList();
            if (titulosComProvisaoDejuros.Any())
            {
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros = new LancamentoContabilBO();
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.IdEmpresa = contaConsolidada.IdEmpresa;
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.IdAnoAgricola = contaConsolidada.IdAnoAgricola;
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Valor = contaConsolidada.Valor;
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.NumeroDocumento = contaConsolidada.NumeroDocumento;
                // The provision origin is fixed as "ProvisaoDeJuros", whereas the main entry uses
                // the bill's OrigemDoLancamento.
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Origem = "ProvisaoDeJuros";
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.IdOrigem = contaConsolidada.Id;
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.IsPrevisao = contaConsolidada.Tipo == "Previsao";
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.DataReferencia = DateTime.SpecifyKind(contaConsolidada.DataEmissao.Value, DateTimeKind.Utc);
                ClienteFornecedorBO fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor(contaConsolidada.IdFornecedor);
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Historico = string.Format("PROVISÃO DE JUROS A PAGAR A {0} VENCIMENTO {1}"
                    , fornecedor.Nome, contaConsolidada.DataVencimento.ToString("dd/MM/yyyy"));
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Historico += contaConsolidada.Observacoes != null && contaConsolidada.Observacoes.Trim().Length > 0
                    ? " - " + contaConsolidada.Observacoes
                    : string.Empty;
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Historico =
                    contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Historico.LimitLength(150);

                foreach (ContaAPagar titulo in titulosComProvisaoDejuros)
                {
                    new LancamentoContabilFacilities().ConsolidaPartidas(contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Partidas,
                        titulo.LancamentoContabilDaProvisaoDeJuros.Partidas);
                }

                // As with the main entry, the provision Valor becomes the sum of the merged
                // debits.
                contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Valor = contaConsolidada.LancamentoContabilDaProvisaoDeJuros.Partidas
                    .Where(p => p.ValorDebito.HasValue).Select(p => p.ValorDebito).Sum();

                var lancamentosContabeisConsolidados = titulosComProvisaoDejuros.Select(c => c.LancamentoContabilDaProvisaoDeJuros);
                new LancamentoContabilRepository().Exclui(lancamentosContabeisConsolidados);

                new LancamentoContabilRepository().Salva(contaConsolidada.LancamentoContabilDaProvisaoDeJuros);
            }

            // Links move to the new bill before the sources are deleted; invoices linked to
            // several sources end up as one summed link.
            transfereIxverencoes(idsContasOrigem, contaConsolidada.Id);

            // Source rows are deleted last, after their entries and links are gone.
            db.GetTable<ContaAPagar>().DeleteAllOnSubmit(titulos);
            db.SubmitChanges();

            return contaConsolidada;
        }

        /// <summary>
        /// Gives every selected bill the same due date and resets its cash-flow date to match it.
        /// </summary>
        public void AlteraDataDeVencimento(List<int> idsContasSelecionadas, DateTime dataDeVencimento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var titulos = new ContaAPagarDAO().Lista(idsContasSelecionadas);

            foreach (ContaAPagar titulo in titulos)
            {
                // .Date drops the time part, so the stored due date starts at midnight.
                titulo.DataVencimento = dataDeVencimento.Date;
                titulo.DataFluxoDeCaixa = titulo.DataVencimento;
            }

            db.SubmitChanges();
        }

        /// <summary>
        /// Changes only the cash-flow date, keeping the time of the value passed in, and saves
        /// through the DAO.
        /// </summary>
        public void AlteraDataDeFluxoDeCaixa(int idContaAPagar, DateTime dataFluxoDeCaixa)
        {
            ContaAPagar titulo = this.Consulta(idContaAPagar);
            titulo.DataFluxoDeCaixa = dataFluxoDeCaixa;
            new ContaAPagarDAO().Salva(titulo);
        }

        /// <summary>
        /// Reverses every payment of the financial movement that the given payment belongs to, not
        /// only that one payment. It then deletes the payments, the movement and the related
        /// accounting, and returns the affected bills reloaded.
        /// </summary>
        public List<ContaAPagar> CancelaPagamento(PagamentoDeTitulo pagamento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // IdMovimentacaoFinanceira must have a value.
            var pagamentos = new PagamentoDeTituloDAO().ListaPagamentosDaMovimentacaoFinanceira(pagamento.IdMovimentacaoFinanceira.Value);
            var titulos = new ContaAPagarDAO().ListaContasPagas(pagamento.IdMovimentacaoFinanceira.Value).ToList();

            // One paid bill is expected per payment; a count mismatch throws before any change is
            // made.
            if (titulos.Count != pagamentos.Count)
            {
                throw new Exception("Falha ao recuperar os títulos baixados!");
            }

            foreach (var pagamentoACancelar in pagamentos)
            {
                // Single throws if the payment's bill is not in the list.
                var titulo = titulos.Where(t => t.Id == pagamentoACancelar.IdContaAPagar).Single();
                // Each adjustment the payment applied is taken back, and the provisioned interest
                // it wrote off is restored.
                titulo.ValorDosDescontos -= pagamentoACancelar.ValorDosDescontos;
                titulo.ValorDaMulta -= pagamentoACancelar.ValorDaMulta;
                titulo.ValorDosJurosPagos -= pagamentoACancelar.ValorDosJuros;
                titulo.ValorDeOutrosAcrescimos -= pagamentoACancelar.ValorDeOutrosAcrescimos;
                titulo.ValorDosJurosProvisionados += pagamentoACancelar.ValorBaixaProvisaoJuros;
                // Valor is rebuilt from its parts. For example, principal 1000, discounts 50,
                // provisioned interest 30 and every other part 0 give 980.
                titulo.Valor = titulo.ValorPrincipal - titulo.ValorDosDescontos + titulo.ValorDaMulta + titulo.ValorDosJurosPagos + titulo.ValorDosJurosProvisionados + titulo.ValorDeOutrosAcrescimos + titulo.ValorDaVariacaoCambial;
                retiraTotaisPagos(titulo, pagamentoACancelar);
            }

            // Payments are submitted as deleted before the movement they reference is removed.
            db.GetTable<PagamentoDeTitulo>().DeleteAllOnSubmit(pagamentos);
            db.SubmitChanges();


            var movimentacaoFinanceira = GenericDAO<MovimentacaoFinanceira>.Get(db, pagamento.IdMovimentacaoFinanceira.Value);
            db.GetTable<MovimentacaoFinanceira>().DeleteOnSubmit(movimentacaoFinanceira);
            db.SubmitChanges();

            // Removes the "BaixaDeProvisaoDeJuros" entries recorded against this movement's id.
            new LancamentoContabilRepository().Exclui("BaixaDeProvisaoDeJuros", new List<int>() { movimentacaoFinanceira.Id });
            new LancamentoContabilManager().Exclui(movimentacaoFinanceira);
            
            var idsContasCanceladas = titulos.Select(t => t.Id).ToList();

            // Reloads the bills so the caller receives their stored state.
            return new ContaAPagarDAO().Lista(idsContasCanceladas);
        }

        public bool IsPagamentoConsolidado(int idMovimentacaoFinanceira)
        {
            return new ContaAPagarDAO().IsPagamentoConsolidado(idMovimentacaoFinanceira);
        }

        public void Salva(ContaAPagar contaAPagar)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // A blank or null document number skips the duplicate check; otherwise supplier,
            // document and installment together must be unique.
            if (contaAPagar.NumeroDocumento != null && contaAPagar.NumeroDocumento.Trim().Length > 0
                    && !new ContaAPagarDAO().Unica(db, contaAPagar.Id, contaAPagar.IdFornecedor
                    , contaAPagar.NumeroDocumento, contaAPagar.NumeroParcela))
                throw new Exception("Documento/parcela já consta no sistema!");

            new ContaAPagarDAO().Salva(contaAPagar);
        }

        /// <summary>
        /// Creates one bill per ParcelaDTO from the contaAPagar template. Each bill gets a share of
        /// the template's accounting entry proportional to its principal, a link to the template's
        /// invoice and, where set, an interest-provision entry. When isDesdobramento is true, the
        /// template is an existing bill: its links are spread over the new bills and it is then
        /// deleted.
        /// </summary>
        public List<ContaAPagar> Salva(ContaAPagar contaAPagar, List<ParcelaDTO> parcelas, bool isDesdobramento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // The duplicate check ignores installment numbers and is skipped when splitting,
            // because the bill being split still exists until the end of this method.
            if (!isDesdobramento && contaAPagar.NumeroDocumento != null && contaAPagar.NumeroDocumento.Trim().Length > 0 && !new ContaAPagarDAO().Unica(db, contaAPagar.Id, contaAPagar.IdFornecedor, contaAPagar.NumeroDocumento))
                throw new Exception("Documento já consta no sistema!");

            // NUMERO_MAXIMO_DE_PARCELAS caps the number of installments.
            int qtdMaximaDeParcelas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("NUMERO_MAXIMO_DE_PARCELAS");
            if (parcelas.Count > qtdMaximaDeParcelas)
                throw new Exception(string.Format("O número máximo de parcelas é {0}!", qtdMaximaDeParcelas));

            var maiorAno = new ParametroDeSistemaRepository().ValorDeParametroAsInt("MAIOR_ANO");
            var menorAno = new ParametroDeSistemaRepository().ValorDeParametroAsInt("MENOR_ANO");
            // Due dates must fall between January 1 of MENOR_ANO and December 31 of MAIOR_ANO,
            // both limits included.
            DateTime maxDate = new DateTime(maiorAno, 12, 31);
            DateTime minDate = new DateTime(menorAno, 01, 01);

            var datasInvalidas = parcelas.Where(p => p.DataVencimento < minDate || p.DataVencimento > maxDate);
            if (datasInvalidas.Any())
                throw new Exception(string.Format("As datas de vencimento das parcelas devem estar entre {0} e {1}!", minDate.ToString("dd/MM/yyyy"), maxDate.ToString("dd/MM/yyyy")));

            // The document total is the sum of installment principals; it is the denominator when
            // the template's partidas are scaled.
            decimal valorDocumento = parcelas.Select(p => p.ValorPrincipal).Sum();

            List<ContaAPagar> titulos = new List<ContaAPagar>();

            foreach (ParcelaDTO parcela in parcelas)
            {
                ContaAPagar titulo = new ContaAPagarFactory().Cria(contaAPagar, parcela, parcelas.Count);
                titulos.Add(titulo);
                db.GetTable<ContaAPagar>().InsertOnSubmit(titulo);
            }
            // Submitting here gives each bill its Id before the foreign-currency documents,
            // entries and links refer to it.
            db.SubmitChanges();

            foreach (var titulo in titulos)
            {
                if (titulo.DocumentoEmMoedaEstrangeira != null)
                {
                    titulo.DocumentoEmMoedaEstrangeira.IdDocumento = titulo.Id;
                }
            }
            
            HistoricoContabilParser historicoContabilParser = new HistoricoContabilParser();

            List<LancamentoContabilBO> lancamentosContabeis = new List<LancamentoContabilBO>();
            foreach (var titulo in titulos)
            {
                // Installments with zero principal get no entry and no invoice link.
                if (titulo.ValorPrincipal == 0)
                    continue;

                // A template entry without partidas means no entry is created for any installment.
                if (contaAPagar.LancamentoContabil.Partidas.Any())
                {
                    // Each installment gets a clone of the template entry, so the template entry
                    // itself is never saved.
                    var lancamentoDeTitulo = contaAPagar.LancamentoContabil.Clone();
                    lancamentoDeTitulo.Historico = historicoContabilParser.RemoveParcela(lancamentoDeTitulo.Historico);
                    lancamentoDeTitulo.Historico = historicoContabilParser.RemoveVencimento(lancamentoDeTitulo.Historico);
                    // After the parser calls, the history receives this installment's " PARCELA n
                    // VENCIMENTO dd/MM/yyyy" suffix.
                    lancamentoDeTitulo.Historico += string.Format(" PARCELA {0} VENCIMENTO {1}", titulo.NumeroParcela, titulo.DataVencimento.ToString("dd/MM/yyyy"));
                    // Clearing Id, partida ids and TimeStamp makes the repository store the clone
                    // as a new entry tied to this bill.
                    lancamentoDeTitulo.Id = 0;
                    lancamentoDeTitulo.IdOrigem = titulo.Id;
                    lancamentoDeTitulo.TimeStamp = null;
                    lancamentoDeTitulo.Valor = titulo.ValorPrincipal;

                    foreach (LancamentoContabilBO.Partida partida in lancamentoDeTitulo.Partidas)
                    {
                        partida.Id = 0;
                        // Each amount is scaled by principal over document total and rounded to 2
                        // places using round-half-to-even. For example, debits of 333.33, 333.33
                        // and 333.34 on a 1000 document, scaled for a 500 installment, become
                        // 166.66, 166.66 and 166.67.
                        partida.ValorCredito = partida.ValorCredito.HasValue ? Math.Round(partida.ValorCredito.Value / valorDocumento * titulo.ValorPrincipal, 2) : (decimal?)null;
                        partida.ValorDebito = partida.ValorDebito.HasValue ? Math.Round(partida.ValorDebito.Value / valorDocumento * titulo.ValorPrincipal, 2) : (decimal?)null;
                    }

                    // Rounding can leave the debits off the installment value, so the difference
                    // goes to the last debit partida. In the example above the sum is 499.99, and
                    // the last debit rises to 166.68.
                    var partidasComDebito = lancamentoDeTitulo.Partidas.Where(p => p.ValorDebito.HasValue).ToList();
                    var somaDosDebitos = partidasComDebito.Sum(p => p.ValorDebito.Value);
                    if (somaDosDebitos != lancamentoDeTitulo.Valor)
                    {
                        decimal diferenca = lancamentoDeTitulo.Valor.Value - somaDosDebitos;
                        var ultimaPartidaDebito = partidasComDebito.Last();
                        ultimaPartidaDebito.ValorDebito += diferenca;
                    }

                    // The credits are balanced the same way, with any rounding remainder added to
                    // the last credit partida.
                    var partidasComCredito = lancamentoDeTitulo.Partidas.Where(p => p.ValorCredito.HasValue).ToList();
                    var somaDosCreditos = partidasComCredito.Sum(p => p.ValorCredito.Value);
                    if (somaDosCreditos != lancamentoDeTitulo.Valor)
                    {
                        decimal diferenca = lancamentoDeTitulo.Valor.Value - somaDosCreditos;
                        var ultimaPartidaCredito = partidasComCredito.Last();
                        ultimaPartidaCredito.ValorCredito += diferenca;
                    }

                    lancamentosContabeis.Add(lancamentoDeTitulo);
                    titulo.LancamentoContabil = lancamentoDeTitulo;
                }

                // When the template carries an invoice id, each bill is linked to that invoice for
                // its full principal, dated today.
                if (contaAPagar.IdNotaFiscal != 0)
                {
                    IxverencaoDeNotaFiscalDeFornecedor ixverencao = new IxverencaoDeNotaFiscalDeFornecedor();
                    ixverencao.IdNotaFiscal = contaAPagar.IdNotaFiscal;
                    ixverencao.TipoDeIxverencao = "CONTA A PAGAR";
                    ixverencao.IdObjeto = titulo.Id;
                    ixverencao.Data = DateTime.Today;
                    ixverencao.Valor = titulo.ValorPrincipal;
                    ixverencao.ValorDoObjeto = titulo.ValorPrincipal;
                    db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().InsertOnSubmit(ixverencao);
                }
            }
            db.SubmitChanges();

            // Provision entries are built only after the bills are stored, and only for bills with
            // non-zero provisioned interest.
            foreach (var titulo in titulos)
            {
                if (titulo.ValorDosJurosProvisionados == 0) continue;

                this.ContabilizaProvisaoDeJuros(titulo);
            }
            
            // The installment entries collected above are saved together, after the bills and
            // links exist.
            new LancamentoContabilRepository().Salva(lancamentosContabeis);

            if (isDesdobramento)
            {
                // Links must be spread before Exclui, because Exclui refuses a bill that still has
                // links.
                this.transfereIxverencoes(contaAPagar, titulos);

                this.Exclui(contaAPagar.Id);
            }

            return titulos;
        }

        /// <summary>
        /// Creates recurring copies of contaAPagar, advancing its emission and due dates by
        /// frequencia after each copy. The template object is left holding the dates that follow
        /// the last copy.
        /// </summary>
        public List<ContaAPagar> Salva(ContaAPagar contaAPagar, string frequencia, int recorrencia, int parcelaInicial)
        {
            AppDataContext db = WorkingUnit.GetDb();

            int qtdMaximaDeParcelas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("NUMERO_MAXIMO_DE_PARCELAS");
            // The same NUMERO_MAXIMO_DE_PARCELAS parameter caps the number of copies.
            if (recorrencia > qtdMaximaDeParcelas)
                throw new Exception(string.Format("A recorrência máxima é {0}!", qtdMaximaDeParcelas));

            List<ContaAPagar> titulos = new List<ContaAPagar>();

            int parcela = parcelaInicial;

            DateTimeService service = new DateTimeService();
            for (int i = 0; i < recorrencia; i++)
            {
                ContaAPagar novoTitulo = new ContaAPagarFactory().Cria(contaAPagar);
                novoTitulo.DataEmissao = contaAPagar.DataEmissao;
                novoTitulo.DataVencimento = contaAPagar.DataVencimento;
                novoTitulo.DataFluxoDeCaixa = novoTitulo.DataVencimento;
                // A parcelaInicial of 0 leaves the installment number empty. Otherwise numbers run
                // from parcelaInicial over recorrencia; for example, 1 with recorrencia 3 gives
                // "1/3", "2/3" and "3/3".
                novoTitulo.NumeroParcela = parcelaInicial == 0 ? string.Empty : string.Format("{0}/{1}", parcela++, recorrencia);
                titulos.Add(novoTitulo);

                db.GetTable<ContaAPagar>().InsertOnSubmit(novoTitulo);
                // DataEmissao must have a value on the template.
                contaAPagar.DataEmissao = service.Incrementa(contaAPagar.DataEmissao.Value, frequencia);
                contaAPagar.DataVencimento = service.Incrementa(contaAPagar.DataVencimento, frequencia);
            }

            db.SubmitChanges();

            // Ids exist only after SubmitChanges, and the copies are then reloaded through Lista.
            var idsTitulos = titulos.Select(c => c.Id).ToList();
            return this.Lista(idsTitulos);
        }

        /// <summary>
        /// Creates or updates the bill's single ProvisaoDeJuros entry. Debit and credit both equal
        /// ValorDosJurosProvisionados and use the provision accounts stored on the bill.
        /// </summary>
        public void ContabilizaProvisaoDeJuros(ContaAPagar contaAPagar)
        {
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilRepository().Consulta("ProvisaoDeJuros", contaAPagar.Id);
            // A new entry starts with one zero debit and one zero credit partida, so the lookups
            // below always find a partida to fill.
            if (lancamentoContabil == null)
            {
                lancamentoContabil = new LancamentoContabilBO();
                lancamentoContabil.IdOrigem = contaAPagar.Id;
                lancamentoContabil.Origem = "ProvisaoDeJuros";
                lancamentoContabil.Partidas.Add(new LancamentoContabilBO.Partida() { ValorDebito = (decimal)0 });
                lancamentoContabil.Partidas.Add(new LancamentoContabilBO.Partida() { ValorCredito = (decimal)0 });
            }

            // DataEmissao must have a value; the reference date is taken without changing its
            // kind.
            lancamentoContabil.DataReferencia = contaAPagar.DataEmissao.Value;
            lancamentoContabil.Historico = string.Format("PROVISÃO DE JUROS A PAGAR A {0} VENCIMENTO {1}"
                , contaAPagar.NomeDoFornecedor, contaAPagar.DataVencimento.ToString("dd/MM/yyyy"));
            lancamentoContabil.IdAnoAgricola = contaAPagar.IdAnoAgricola;
            lancamentoContabil.IdEmpresa = contaAPagar.IdEmpresa;
            lancamentoContabil.IsPrevisao = contaAPagar.Tipo == "Previsao";
            lancamentoContabil.NumeroDocumento = contaAPagar.NumeroDocumento;
            lancamentoContabil.Valor = contaAPagar.ValorDosJurosProvisionados;
            // Only the first debit and the first credit partida are overwritten; any further
            // partidas of an existing entry keep their amounts.
            var debito = lancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue).FirstOrDefault();
            debito.ValorDebito = contaAPagar.ValorDosJurosProvisionados;
            debito.IdContaContabil = contaAPagar.IdContaDeDebitoDaProvisaoDeJuros;

            Domain.bo.LancamentoContabilBO.Partida credito = lancamentoContabil.Partidas.Where(p => p.ValorCredito.HasValue).FirstOrDefault();
            credito.ValorCredito = contaAPagar.ValorDosJurosProvisionados;
            credito.IdContaContabil = contaAPagar.IdContaDeCreditoDaProvisaoDeJuros;
            // Only the credit side carries the supplier.
            credito.IdClienteFornecedor = contaAPagar.IdFornecedor;
            new LancamentoContabilRepository().Salva(lancamentoContabil);
        }

        /// <summary>
        /// Applies the same per-bill reversal as CancelaPagamento to the given movement. It removes
        /// only the payments through the DAO and leaves the movement and its accounting entries in
        /// place.
        /// </summary>
        public void CancelaPagamentos(MovimentacaoFinanceira movimentacaoFinanceira)
        {
            var pagamentos = new PagamentoDeTituloDAO().ListaPagamentosDaMovimentacaoFinanceira(movimentacaoFinanceira.Id);
            var titulos = new ContaAPagarDAO().ListaContasPagas(movimentacaoFinanceira.Id).ToList();

            // One paid bill is expected per payment, otherwise nothing is changed.
            if (titulos.Count != pagamentos.Count)
            {
                throw new Exception("Falha ao recuperar os títulos baixados!");
            }

            foreach (var pagamento in pagamentos)
            {
                var titulo = titulos.Where(t => t.Id == pagamento.IdContaAPagar).Single();
                titulo.ValorDosDescontos -= pagamento.ValorDosDescontos;
                titulo.ValorDaMulta -= pagamento.ValorDaMulta;
                titulo.ValorDosJurosPagos -= pagamento.ValorDosJuros;
                titulo.ValorDeOutrosAcrescimos -= pagamento.ValorDeOutrosAcrescimos;
                titulo.ValorDosJurosProvisionados += pagamento.ValorBaixaProvisaoJuros;
                titulo.Valor = titulo.ValorPrincipal - titulo.ValorDosDescontos + titulo.ValorDaMulta + titulo.ValorDosJurosPagos + titulo.ValorDosJurosProvisionados + titulo.ValorDeOutrosAcrescimos + titulo.ValorDaVariacaoCambial;
                retiraTotaisPagos(titulo, pagamento);
            }

            new PagamentoDeTituloDAO().Exclui(pagamentos);
        }

        /// <summary>
        /// Fills LancamentoContabil on each bill. A bill's own ContasAPagar entry comes first.
        /// Bills without one are tried against purchase freight and grain freight entries (either
        /// of which ends the search for that bill), then payroll commitments and tax-retention
        /// entries, and finally the entries of their linked invoices. With validar true, it throws
        /// if a bill with non-zero principal is still missing an entry or its entry is below the
        /// principal.
        /// </summary>
        public void CarregaLancamentosContabeis(List<ContaAPagar> titulos, bool validar)
        {
            var idsContasAPagar = titulos.Select(titulo => titulo.Id).ToList();
            List<LancamentoContabilBO> lancamentos = new LancamentoContabilRepository().Lista("ContasAPagar", idsContasAPagar);

            // Links and invoice entries are fetched once for all bills and filtered per bill
            // below.
            var ixverencoes = new IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDasContasAPagar(idsContasAPagar);
            var idsNotas = ixverencoes.Select(ixverencao => ixverencao.IdNotaFiscal).Distinct().ToList();
            var lancamentosDasNotas =
                new LancamentoContabilRepository().Lista("NotaFiscalDeFornecedor", idsNotas).Distinct().ToList();

            foreach (ContaAPagar titulo in titulos)
            {
                titulo.LancamentoContabil = lancamentos.Where(lancamento => lancamento.IdOrigem == titulo.Id).FirstOrDefault();

                if (titulo.LancamentoContabil == null)
                {
                    if (titulo.Origem == "FreteDeCompra")
                    {
                        List<LancamentoContabilBO> lancamentosDeFretesDeCompra = new LancamentoContabilRepository().ListaLancamentosDeFretesDeCompra(titulo);
                        if (lancamentosDeFretesDeCompra.Any())
                        {
                            // A match ends this bill's search; later sources are not consulted.
                            titulo.LancamentoContabil = new LancamentoContabilFacilities().ConsolidaLancamentos(lancamentosDeFretesDeCompra);
                            continue;
                        }
                    }

                    if (titulo.Origem == "FreteDeGraos")
                    {
                        List<LancamentoContabilBO> lancamentosDeFaturamentosDeFretesDeGraos = new LancamentoContabilRepository().ListaLancamentosDeFretesDeGraos(titulo);
                        if (lancamentosDeFaturamentosDeFretesDeGraos.Any())
                        {
                            titulo.LancamentoContabil = new LancamentoContabilFacilities().ConsolidaLancamentos(lancamentosDeFaturamentosDeFretesDeGraos);
                            continue;
                        }
                    }

                    // Each commitment adds one credit partida on its account for the supplier, and
                    // Valor accumulates the commitment values. No continue follows, so later
                    // blocks still run for the bill.
                    if (titulo.Origem == "Folha Pgto")
                    {
                        var compromissos = new FolhaDePagamentoRepository().ListaCompromissos(titulo);
                        foreach (var compromisso in compromissos)
                        {
                            if (titulo.LancamentoContabil == null)
                            {
                                titulo.LancamentoContabil = new LancamentoContabilBO();
                                titulo.LancamentoContabil.IdAnoAgricola = titulo.IdAnoAgricola;
                                titulo.LancamentoContabil.IdEmpresa = titulo.IdEmpresa;
                                titulo.LancamentoContabil.Valor = 0;
                            }

                            titulo.LancamentoContabil.Valor += compromisso.Valor;
                            var partidas = new List<LancamentoContabilBO.Partida>();
                            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
                            partida.IdClienteFornecedor = titulo.IdFornecedor;
                            partida.IdContaContabil = compromisso.IdContaContabil;
                            partida.ValorCredito = compromisso.Valor;
                            partidas.Add(partida);
                            new LancamentoContabilFacilities().ConsolidaPartidas(titulo.LancamentoContabil.Partidas, partidas);
                        }
                    }

                    List<string> origensComLancamentoDeRetencaoDeImposto = new List<string>()
                    {
                        "Retenção IR",
                        "Retenção PIS",
                        "Retenção COFINS",
                        "Retenção CSLL",
                        "Retenção ISS",
                        "Retenção INSS"
                    };
                    // For retention origins, the invoice entry referenced by IdOrigem is reduced
                    // to the single credit partida on the parameter's account for that origin.
                    // That entry then replaces whatever the bill held so far.
                    if (origensComLancamentoDeRetencaoDeImposto.Contains(titulo.Origem))
                    {
                        if (titulo.IdOrigem.HasValue)
                        {
                            var lancamentoNota = new LancamentoContabilRepository().Consulta("NotaFiscalDeFornecedor", titulo.IdOrigem.Value);
                            ParametrosDasRetencoesDeImpostos parametros = new ParametroDeSistemaRepository().ConsultaParametrosDasRetencoesDeImpostos();
                            var parametro = parametros.ParametroDaContaAPagar(titulo.Origem);
                            if (lancamentoNota != null)
                            {
                                LancamentoContabilBO.Partida partidaDaRetencao =
                                    lancamentoNota.Partidas.Where(p => p.ValorCredito.HasValue && p.IdContaContabil == parametro.IdConta).FirstOrDefault();
                                if (partidaDaRetencao != null)
                                {
                                    // The Partidas list of the loaded invoice entry is replaced,
                                    // so it now holds only the retention partida.
                                    lancamentoNota.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>(new List<LancamentoContabilBO.Partida>() { partidaDaRetencao });
                                    lancamentoNota.Valor = partidaDaRetencao.ValorCredito;
                                    titulo.LancamentoContabil = lancamentoNota;
                                }
                            }
                        }
                    }


                    // The entries of the invoices linked to this bill are added on top of whatever
                    // the bill already holds. Both Valor and the partidas accumulate.
                    var ixverencoesDestaConta = ixverencoes.Where(ixverencao => ixverencao.IdObjeto == titulo.Id);
                    idsNotas = ixverencoesDestaConta.Select(ixverencao => ixverencao.IdNotaFiscal).Distinct().ToList();
                    var lancamentosDestasNotas = lancamentosDasNotas.Where(lancamento => idsNotas.Contains(lancamento.IdOrigem)).ToList();
                    foreach (var lancamentoDaNota in lancamentosDestasNotas)
                    {
                        if (titulo.LancamentoContabil == null)
                        {
                            titulo.LancamentoContabil = new LancamentoContabilBO();
                            titulo.LancamentoContabil.Valor = 0;
                            titulo.LancamentoContabil.IdAnoAgricola = lancamentoDaNota.IdAnoAgricola;
                            titulo.LancamentoContabil.IdEmpresa = lancamentoDaNota.IdEmpresa;
                        }

                        titulo.LancamentoContabil.Valor += lancamentoDaNota.Valor;
                        new LancamentoContabilFacilities().ConsolidaPartidas(titulo.LancamentoContabil.Partidas, lancamentoDaNota.Partidas);
                    }

                }
            }

            // Without validation, bills may leave this method with a null entry.
            if (!validar) return;

            List<int> idsSemLancamentos = new List<int>();
            foreach (var titulo in titulos)
            {
                if (titulo.ValorPrincipal == 0) continue;

                // A bill passes when it has an entry whose Valor is at least the principal. For
                // example, principal 1000 with an entry of 999.99 is reported.
                if (titulo.LancamentoContabil != null && !(titulo.LancamentoContabil.Valor < titulo.ValorPrincipal))
                    continue;

                idsSemLancamentos.Add(titulo.Id);
            }

            if (!idsSemLancamentos.Any()) return;

            // One id gives a singular message; several ids are joined with ", " in a plural one.
            if (idsSemLancamentos.Count == 1)
            {
                throw new Exception(string.Format("O título {0} não foi contabilizado!", idsSemLancamentos.First()));
            }
            else
            {
                string ids = MyString.FromArray<int>(idsSemLancamentos.ToArray(), ", ");
                throw new Exception(string.Format("Os títulos {0} não foram contabilizados!", ids));
            }
        }

        // The paid totals of a bill lose what the cancelled payment had added to them.
        internal void retiraTotaisPagos(ContaAPagar titulo, PagamentoDeTitulo pagamento)
        {
            // Only the paid totals change here; the callers handle ValorDosJurosPagos and the
            // provisioned interest before calling this.
            titulo.ValorPago -= pagamento.ValorPago;
            titulo.ValorPrincipalPago -= pagamento.ValorPrincipal;
            titulo.ValorDaMultaPaga -= pagamento.ValorDaMulta;
            titulo.ValorDeOutrosAcrescimosPagos -= pagamento.ValorDeOutrosAcrescimos;
            titulo.ValorDaVariacaoCambialPaga -= pagamento.ValorDaVariacaoCambial;
            titulo.ValorDosDescontosAplicados -= pagamento.ValorDosDescontos;
        }

        /// <summary>
        /// Moves every link of the source bills to idContaDestino. Links to the same invoice are
        /// merged: the first one keeps the summed Valor and the rest are deleted.
        /// </summary>
        private void transfereIxverencoes(List<int> idsContasOrigem, int idContaDestino)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var ixverencoes = new IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDasContasAPagar(idsContasOrigem);

            foreach (var ixverencao in ixverencoes)
            {
                // Every link now points to the destination, so the grouping below effectively
                // matches on invoice alone.
                ixverencao.IdObjeto = idContaDestino;
            }

            var ixverencoesConsolidadas = new List<IxverencaoDeNotaFiscalDeFornecedor>();
            foreach (var ixverencao in ixverencoes)
            {
                // For example, links of 300 and 200 to one invoice from two sources become a
                // single link of 500.
                var ixverencaoJaConsolidada = ixverencoesConsolidadas.Where(i => i.IdNotaFiscal == ixverencao.IdNotaFiscal && i.IdObjeto == ixverencao.IdObjeto).FirstOrDefault();
                if (ixverencaoJaConsolidada == null)
                {
                    ixverencoesConsolidadas.Add(ixverencao);
                }
                else
                {
                    ixverencaoJaConsolidada.Valor += ixverencao.Valor;
                    db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().DeleteOnSubmit(ixverencao);
                }
            }
            db.SubmitChanges();
        }

        private void transfereIxverencoes(ContaAPagar contaOrigem, List<ContaAPagar> contasDestino)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // A bill without links returns early without calling SubmitChanges.
            var ixverencoes = new IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDaContaAPagar(contaOrigem.Id);
            if (!ixverencoes.Any()) return;

            // Each original link is replaced by one new link per destination bill, sharing its
            // value in proportion to principal, and the original is then deleted.
            foreach (var ixverencao in ixverencoes)
            {
                List<IxverencaoDeNotaFiscalDeFornecedor> ixverencoesGeradas = new List<IxverencaoDeNotaFiscalDeFornecedor>();

                foreach (var contaDestino in contasDestino)
                {
                    // The share is principal over the original's principal, rounded to 4 places.
                    // For example, 333.33 out of 1000 gives 0.3333.
                    decimal percentual = Math.Round(contaDestino.ValorPrincipal / contaOrigem.ValorPrincipal, 4);
                    IxverencaoDeNotaFiscalDeFornecedor novaIxverencao = new IxverencaoDeNotaFiscalDeFornecedor();
                    novaIxverencao.Data = ixverencao.Data;
                    novaIxverencao.IdNotaFiscal = ixverencao.IdNotaFiscal;
                    novaIxverencao.TipoDeIxverencao = ixverencao.TipoDeIxverencao;
                    novaIxverencao.IdObjeto = contaDestino.Id;
                    // Rounding the share makes the new links fall short. With three shares of
                    // 0.3333 on a link of 1000, each new link gets 333.30, a total of 999.90.
                    novaIxverencao.Valor = Math.Round(ixverencao.Valor * percentual, 2);
                    ixverencoesGeradas.Add(novaIxverencao);
                    db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().InsertOnSubmit(novaIxverencao);
                }

                // The remainder goes to the last new link; in the example it gets 0.10 more and
                // becomes 333.40.
                decimal soma = ixverencoesGeradas.Sum(i => i.Valor);
                decimal diferenca = ixverencao.Valor - soma;
                if (diferenca != 0)
                {
                    var ultima = ixverencoesGeradas.Last();
                    ultima.Valor += diferenca;
                }

                db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>().DeleteOnSubmit(ixverencao);
            }

            // Inserts and deletes for every original link are written in one SubmitChanges.
            db.SubmitChanges();
        }
    }
}
