/*
 * Copies supplier-side data from each configured database to the origins listed in its parameters:
 * supplier invoices, supplier payments and payment cancellations. ExecutaRetorno walks every
 * database name and skips those whose DORNEVO_RETORNO_FORNECEDORES_ATIVO parameter is false. For
 * the rest it runs three steps inside one transaction that is committed at the end. Each step
 * reads the current last id from a repository, lists the rows for it, and groups them by client
 * id. It then hands each origin's rows, with the client's Cnpj, to OrdemDeServicoDORNEVORepository
 * and stores that id in a system parameter. Cancelled payments also trigger a resend of the
 * payments tied to the same service orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.factory;

namespace BusinessObjects.service
{
    public class RetornoFornecedoresDORNEVOService
    {
        /// <summary>
        /// Static re-entry guard shared by all instances: a call made while a run is in progress
        /// returns without doing anything.
        /// </summary>
        public static bool EmExecucao = false;

        public void ExecutaRetorno(object stateInfo)
        {
            if (EmExecucao)
            {
                return;
            }

            // Each database has its own try, so an error in one database does not stop the
            // databases after it.
            try
            {
                // The flag is set inside the outer try so the finally block always clears it, even
                // when an exception escapes the loop.
                EmExecucao = true;

                foreach (string nomeDoBancoDeDados in AppDataContext.Parameters.DatabaseNames)
                {    
                    try
                    {
                    WorkingUnit.InitWithoutSession(nomeDoBancoDeDados);

                    // With the flag off, the database is only finalized and no transaction is
                    // started for it.
                    bool leituraAtiva = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_RETORNO_FORNECEDORES_ATIVO");

                    if (leituraAtiva == false)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }

                    WorkingUnit.StartTransaction();

                    ParametrosDeIxverencaoJMKBO parametros = new ParametrosDeIxverencaoDORNEVORepository().ConsultaParametros();

                    // The steps run as invoices, then payments, then cancellations. An exception
                    // in any of them skips the commit and lands in the inner catch.
                    registraNotasFiscais(parametros);
                    registraPagamentos(parametros);
                    registraCancelamentosDePagamentos(parametros);

                    WorkingUnit.CommitTransaction();
                    WorkingUnit.FinalizeWork();
                    }
                    catch (Exception exceptionDoBanco)
                    {
                        // Only the exception message is logged, and the loop then goes on to the
                        // next database.
                        LoggerWriter.Write(String.Format("Falha no feedback DORNEVO - {0}", exceptionDoBanco.Message));

                        // Rolls back the failed database's open transaction right away, before the
                        // next database is initialized.
                        AppDataContext dbComFalha = WorkingUnit.GetDb();

                        if (dbComFalha != null
                            && dbComFalha.Transaction != null
                            && dbComFalha.Transaction.Connection != null)
                        {
                            dbComFalha.Transaction.Rollback();
                        }
                    }
                }

                EmExecucao = false;
            }
            catch (Exception exception)
            {
                LoggerWriter.Write(String.Format("Falha no feedback DORNEVO - {0}", exception.Message));
            }
            finally
            {
                // Clears the guard on every exit path, whether the loop finished or an exception
                // reached the outer catch.
                EmExecucao = false;

                AppDataContext db = WorkingUnit.GetDb();

                if (db != null
                    && db.Transaction != null
                    && db.Transaction.Connection != null)
                {
                    // A transaction left open by a failure is rolled back here.
                    db.Transaction.Rollback();
                }
            }

        }

        /// <summary>
        /// Sends new supplier invoices to each origin. The current last invoice id is passed to the
        /// listing and stored as DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA once every origin has
        /// been visited.
        /// </summary>
        private void registraNotasFiscais(ParametrosDeIxverencaoJMKBO parametros)
        {
            int idDaUltimaNota = new NotaFiscalDeFornecedorRepository().ConsultaIdDaUltimaNota();

            ILookup<int, RetornoFornecedorJMKDTO> notasPorCliente =
                    new NotaFiscalDeFornecedorRepository().ListaNotasParaRetornoDORNEVO(
                    parametros,
                    idDaUltimaNota)
                    .ToLookup(n => n.IdCliente);

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                // An origin whose client is not found, or that has no invoices in the lookup, gets
                // no call. Invoices of clients that match no origin are not sent.
                if (cliente != null && notasPorCliente.Contains(origem.IdCliente))
                {
                    IEnumerable<RetornoFornecedorJMKDTO> notas = notasPorCliente[origem.IdCliente];

                    new OrdemDeServicoDORNEVORepository().RegistraNotasFiscaisDeFornecedores(
                            origem,
                            cliente.Cnpj,
                            notas);
                }
            }

            new ParametroDeSistemaRepository().AtualizaParametro(
                "DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA",
                idDaUltimaNota,
                true);
        }

        /// <summary>
        /// Follows the invoice step's pattern for supplier payments, keeping the mark in
        /// DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO.
        /// </summary>
        private void registraPagamentos(ParametrosDeIxverencaoJMKBO parametros)
        {
            int idUltimoPagamento = new PagamentoDeTitulosRepository().ConsultaIdDoUltimoPagamento();

            ILookup<int, RetornoFornecedorJMKDTO> pagamentosPorCliente =
                    new PagamentoDeTitulosRepository().ListaPagamentosParaRetornoDORNEVO(
                        parametros,
                        idUltimoPagamento)
                    .ToLookup(p => p.IdCliente);

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                if (cliente != null && pagamentosPorCliente.Contains(origem.IdCliente))
                {
                    IEnumerable<RetornoFornecedorJMKDTO> pagamentos = pagamentosPorCliente[origem.IdCliente];

                    new OrdemDeServicoDORNEVORepository().RegistraPagamentosAFornecedores(
                        origem,
                        cliente.Cnpj,
                        pagamentos);
                }
            }

            new ParametroDeSistemaRepository().AtualizaParametro(
                "DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO",
                idUltimoPagamento,
                true);
        }
        /// <summary>
        /// Reads the current last transaction id, passes it to the cancellation listing and
        /// registers each origin's cancellations. It then stores the id as
        /// DORNEVO_ID_ULTIMA_TRANSACAO_FORNECEDOR_RETORNADA, which is a parameter separate from the
        /// client-side transaction mark.
        /// </summary>
        private void registraCancelamentosDePagamentos(ParametrosDeIxverencaoJMKBO parametros)
        {
            int idUltimaTransacao = new TransacaoRealizadaRepository().ConsultaIdDaUltimaTransacao();

            ILookup<int, RetornoFornecedorJMKDTO> cancelamentosPorCliente =
                    new PagamentoDeTitulosRepository().ListaCancelamentosParaRetornoDORNEVO(
                        parametros,
                        idUltimaTransacao)
                    .ToLookup(p => p.IdCliente);

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                if (cliente != null && cancelamentosPorCliente.Contains(origem.IdCliente))
                {
                    List<RetornoFornecedorJMKDTO> cancelamentos = cancelamentosPorCliente[origem.IdCliente].ToList();

                    new OrdemDeServicoDORNEVORepository().RegistraCancelamentosDePagamentosAFornecedores(
                        origem,
                        cliente.Cnpj,
                        cancelamentos);

                    // Right after the cancellations are registered, the payments for the same
                    // service orders are listed again and resent to the same origin.
                    reprocessaPagamentos(origem, parametros, cancelamentos);
                }
            }

            new ParametroDeSistemaRepository().AtualizaParametro(
                "DORNEVO_ID_ULTIMA_TRANSACAO_FORNECEDOR_RETORNADA",
                idUltimaTransacao,
                true);
        }

        /// <summary>
        /// Resends the supplier payments linked to the service orders of the given cancellations.
        /// The list is one lookup group, so all items share IdCliente, which equals
        /// origem.IdCliente.
        /// </summary>
        private void reprocessaPagamentos(
            ParametrosDeIxverencaoJMKBO.Origem origem,
            ParametrosDeIxverencaoJMKBO  parametros,
            List<RetornoFornecedorJMKDTO> cancelamentos)
        {
            // The caller passes only non-empty groups, and this guard keeps First below from
            // throwing on an empty list.
            if(cancelamentos.Any() == false)
            {
                return;
            }

            int idCliente = cancelamentos.First().IdCliente;

             // Distinct removes repeated orders: cancellations on orders 5, 5 and 8 give [5, 8].
             List<int> nrsDasOsAssociadasACancelamentos = 
            cancelamentos                
                .Select(c => c.NumeroDaOS)
                .Distinct()
                .ToList();

            List<RetornoFornecedorJMKDTO> pagamentosEquivalentes =
            new PagamentoDeTitulosRepository().ListaPagamentosParaRetornoDORNEVO(
                    parametros,
                    idCliente,
                    nrsDasOsAssociadasACancelamentos);

            // With no matching payments there is nothing to resend, and no client lookup is made.
            if (pagamentosEquivalentes.Any() == false)
            {
                return;
            }

            // The caller already found a client for this same id before calling.
            ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(idCliente);

            new OrdemDeServicoDORNEVORepository().RegistraPagamentosAFornecedores(
                origem,
                cliente.Cnpj,
                pagamentosEquivalentes);
        }
    }
}
