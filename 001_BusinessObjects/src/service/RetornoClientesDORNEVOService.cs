/*
 * Copies client-side data from each configured database to the origins listed in its parameters:
 * service invoices, receipts, invoice cancellations and receipt cancellations. ExecutaRetorno
 * walks every database name and skips those whose DORNEVO_RETORNO_CLIENTES_ATIVO parameter is
 * false. For the rest it runs four register steps inside one transaction that is committed at the
 * end. Each step reads new rows from a repository, groups them by client id, and for every origin
 * whose client exists hands that client's rows and Cnpj to OrdemDeServicoDORNEVORepository.
 * Progress marks such as the last invoice number, last receipt id and last transaction id are kept
 * in system parameters rewritten before the commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.factory;
using BusinessObjects.repository;
using Domain.vo;
using System.Data.Linq;
using BusinessObjects.dataContext;

namespace BusinessObjects.service
{
    public class RetornoClientesDORNEVOService
    {
        /// <summary>
        /// Static re-entry guard shared by all instances: while a run is in progress, any further
        /// call to ExecutaRetorno returns at once.
        /// </summary>
        public static bool EmExecucao = false;

        public void ExecutaRetorno(object stateInfo)
        {
            if (EmExecucao)
            {
                return;
            }
            EmExecucao = true;

            // Errors are caught per database, so a failure in one database is logged and the loop
            // moves on to the next.
            foreach (string nomeDoBancoDeDados in AppDataContext.Parameters.DatabaseNames)
            {
                try
                {
                    LoggerWriter.Write(String.Format("[TRACE] Banco de dados: {0}", nomeDoBancoDeDados));

                    // Selects this database for the work that follows without a session. The
                    // transaction is started only after the feature flag is known to be on.
                    WorkingUnit.InitWithoutSession(nomeDoBancoDeDados);

                    bool leituraAtiva = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_RETORNO_CLIENTES_ATIVO");

                    LoggerWriter.Write(String.Format("[TRACE] Leitura ativa: {0}", leituraAtiva));

                    if (leituraAtiva == false)
                    {
                        WorkingUnit.FinalizeWork();
                        // continue still runs the finally block below, which rolls back only when
                        // a transaction with a connection is present.
                        continue;
                    }

                    WorkingUnit.StartTransaction();

                    ParametrosDeIxverencaoJMKBO parametros = new ParametrosDeIxverencaoDORNEVORepository().ConsultaParametros();
                    // The stored value marks where the previous run stopped and is passed to both
                    // cancellation steps. The database's current last transaction id is read here,
                    // before any step runs, and becomes the new mark.
                    int idUltimaTransacao = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ULTIMA_TRANSACAO_CLIENTE_RETORNADA");
                    int idUltimaTransacaoDoBancoDeDados = new TransacaoRealizadaRepository().ConsultaIdDaUltimaTransacao();

                    registraNotasFiscais(parametros);
                    registraRecebimentos(parametros);
                    registraCancelamentosDeNotasFiscais(parametros, idUltimaTransacao);
                    registraCancelamentosDeRecebimentos(parametros, idUltimaTransacao);

                    // This is written only after all four steps return. If any step throws,
                    // control jumps to the catch, the commit is skipped, and the finally block
                    // rolls back the open transaction.
                    new ParametroDeSistemaRepository().AtualizaParametro(
                        "DORNEVO_ID_ULTIMA_TRANSACAO_CLIENTE_RETORNADA",
                        idUltimaTransacaoDoBancoDeDados,
                        true);

                    WorkingUnit.CommitTransaction();
                    WorkingUnit.FinalizeWork();
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged, not the message, and the run goes on with
                    // the next database.
                    LoggerWriter.Write(String.Format("Falha no retorno DORNEVO - {0}", ex.StackTrace));
                }
                finally
                {
                    // This block runs after success, after a skip and after a failure. It rolls
                    // back whatever transaction the current data context still holds with a
                    // non-null connection.
                    AppDataContext db = WorkingUnit.GetDb();

                    if (db != null
                        && db.Transaction != null
                        && db.Transaction.Connection != null)
                    {
                        db.Transaction.Rollback();
                    }
                }
            }
            
            // This line is reached only after the loop. Exceptions inside the loop are caught per
            // database, so the guard is released once every database has been visited.
            EmExecucao = false;
        }

        /// <summary>
        /// Sends new service invoices to each origin in batches. The current last invoice number is
        /// read first and passed to the listing query. The same number is stored as
        /// DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA after every origin has been visited.
        /// </summary>
        private void registraNotasFiscais(ParametrosDeIxverencaoJMKBO parametros)
        {
            int idDaUltimaNota = new NotaFiscalDeServicosRepository().ConsultaNumeroDaUltimaNota();

            LoggerWriter.Write(String.Format("[TRACE] Id da última nota: {0}", idDaUltimaNota));

            // ToLookup groups the invoices by client id, so invoices of clients that match no
            // origin are never sent.
            ILookup<int, RetornoClienteJMKDTO> notasPorCliente =
                    new NotaFiscalDeServicosRepository().ListaNotasParaRetornoDORNEVO(
                    parametros, 
                    idDaUltimaNota)
                    .ToLookup(n => n.IdCliente);

            LoggerWriter.Write(String.Format("[TRACE] Quantidade de notas: {0}", notasPorCliente.Count));

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                LoggerWriter.Write(String.Format("[TRACE] Origem: {0}", origem.NomeDoBancoDeDados));

                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                if(cliente != null)
                {
                    LoggerWriter.Write(String.Format("[TRACE] Cliente: {0}", cliente.Nome));

                    // Contains is false for a client with no invoices, so origins without data
                    // make no repository call.
                    if(notasPorCliente.Contains(origem.IdCliente))
                    {
                        List<RetornoClienteJMKDTO> notas = notasPorCliente[origem.IdCliente].ToList();
                        // URLs are set on the invoice objects themselves before batching, so every
                        // batch carries them. A missing company makes montaUrls throw and ends
                        // this database's run.
                        montaUrls(notas);

                        LoggerWriter.Write(String.Format("[TRACE] Quantidade de notas da origem: {0}", notas.Count));

                        // Batches hold at most 50 invoices: 120 invoices for one client give three
                        // calls with 50, 50 and 20 invoices.
                        List<List<RetornoClienteJMKDTO>> lotesDeNotas = divideEmLotes(notas, 50);

                        foreach(List<RetornoClienteJMKDTO> notasDoLote in lotesDeNotas)
                        {
                            LoggerWriter.Write(String.Format("[TRACE] Quantidade de notas do lote: {0}", notasDoLote.Count));

                            new OrdemDeServicoDORNEVORepository().RegistraNotasFiscaisDeServicos(
                                origem,
                                cliente.Cnpj,
                                notasDoLote);
                        }
                    }
                }
            }

            new ParametroDeSistemaRepository().AtualizaParametro(
                "DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA",
                idDaUltimaNota,
                true);

            LoggerWriter.Write(String.Format("[TRACE] Id última nota retornada: {0}", idDaUltimaNota));
        }

        /// <summary>
        /// Follows the invoice step's pattern without batching or URLs. The current last receipt id
        /// is passed to the listing and then stored as
        /// DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO.
        /// </summary>
        private void registraRecebimentos(ParametrosDeIxverencaoJMKBO parametros)
        {
            int idUltimoRecebimento = new RecebimentoDeTituloRepository().ConsultaIdDoUltimoRecebimento();

            ILookup<int, RetornoClienteJMKDTO> recebimentosPorCliente =
                    new RecebimentoDeTituloRepository().ListaRecebimentosParaRetornoDORNEVO(
                        parametros,
                        idUltimoRecebimento)
                    .ToLookup(p => p.IdCliente);

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                if (cliente != null && recebimentosPorCliente.Contains(origem.IdCliente))
                {
                    IEnumerable<RetornoClienteJMKDTO> recebimentos = recebimentosPorCliente[origem.IdCliente];

                    new OrdemDeServicoDORNEVORepository().RegistraRecebimentosDeClientes(
                        origem,
                        cliente.Cnpj,
                        recebimentos);
                }
            }

            new ParametroDeSistemaRepository().AtualizaParametro(
                "DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO",
                idUltimoRecebimento,
                true);
        }

        /// <summary>
        /// Cancelled invoices come back as electronic keys that are not grouped by client, so the
        /// whole list is sent to every origin whose client exists. This step stores no mark of its
        /// own, because ExecutaRetorno advances the shared transaction mark.
        /// </summary>
        private void registraCancelamentosDeNotasFiscais(ParametrosDeIxverencaoJMKBO parametros, int idUltimaTransacao)
        {
            List<string> chavesEletronicasDasNotas = new NotaFiscalDeServicosRepository().ListaNotasCanceladasParaRetornoDORNEVO(parametros, idUltimaTransacao);

            // With no cancellations since the mark, no client lookups and no registration calls
            // are made.
            if (chavesEletronicasDasNotas.Any() == false)
            {
                return;
            }

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                if (cliente != null)
                {
                    new OrdemDeServicoDORNEVORepository().RegistraCancelamentosDeNotasFiscais(
                        origem,
                        cliente.Cnpj,
                        chavesEletronicasDasNotas);
                }
            }
        }

        /// <summary>
        /// Cancelled receipts are grouped by client. After each origin's cancellations are
        /// registered, reprocessaRecebimentos resends the supplier payments linked to the same
        /// service orders.
        /// </summary>
        private void registraCancelamentosDeRecebimentos(ParametrosDeIxverencaoJMKBO parametros, int idUltimaTransacao)
        {
            ILookup<int, RetornoClienteJMKDTO> cancelamentosPorCliente =
                    new RecebimentoDeTituloRepository().ListaCancelamentosParaRetornoDORNEVO(
                        parametros,
                        idUltimaTransacao)
                    .ToLookup(p => p.IdCliente);

            foreach (ParametrosDeIxverencaoJMKBO.Origem origem in parametros.Origens)
            {
                ClienteFornecedorBO cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);

                if (cliente != null && cancelamentosPorCliente.Contains(origem.IdCliente))
                {
                    List<RetornoClienteJMKDTO> cancelamentos = cancelamentosPorCliente[origem.IdCliente].ToList();

                    new OrdemDeServicoDORNEVORepository().RegistraCancelamentosDeRecebimentosDeClientes(
                        origem,
                        cliente.Cnpj,
                        cancelamentos);

                    reprocessaRecebimentos(origem, parametros, cancelamentos);
                }
            }
        }
        
        /// <summary>
        /// Looks up the supplier payments tied to the service orders of the cancelled receipts and
        /// registers them again for the origin. The list comes from one lookup group, so every item
        /// has the same IdCliente, equal to origem.IdCliente.
        /// </summary>
        private void reprocessaRecebimentos(
            ParametrosDeIxverencaoJMKBO.Origem origem,
            ParametrosDeIxverencaoJMKBO parametros,
            List<RetornoClienteJMKDTO> cancelamentos)
        {
            // The caller passes only non-empty groups, and this guard keeps First below from
            // throwing on an empty list.
            if (cancelamentos.Any() == false)
            {
                return;
            }

            int idCliente = cancelamentos.First().IdCliente;

            // Distinct removes repeated orders: cancellations on orders 10, 10 and 12 give the
            // list [10, 12].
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
        
        /// <summary>
        /// Fills UrlNotaFiscal on each item from the ENDERECO_VISUALIZACAO_NFSE parameter and the
        /// issuing company's Cnpj digits. The parameter is read and trimmed once, and the company
        /// is looked up per item through one reused repository.
        /// </summary>
        private void montaUrls(List<RetornoClienteJMKDTO> retornos)
        {
            string endereco = new ParametroDeSistemaRepository().ValorDeParametro("ENDERECO_VISUALIZACAO_NFSE").Trim();
            var empresaRepository = new EmpresaRepository();

            Domain.factory.NotaFiscalDeServicosFactory factory = new Domain.factory.NotaFiscalDeServicosFactory();

            foreach (RetornoClienteJMKDTO retorno in retornos)
            {
                EmpresaBO empresa = empresaRepository.ConsultaEmpresa(retorno.IdEmpresa);

                if(empresa == null)
                {
                    // Throwing here stops the invoice step and, through the catch in
                    // ExecutaRetorno, the whole run for this database.
                    throw new Exception("Empresa não localizada!");
                }

                retorno.UrlNotaFiscal = factory.MontaUrl(
                    endereco,
                    empresa.CnpjApenasNumeros,
                    retorno);
            }
        }

        // Divide os retornos em lotes de até "tamanho" itens
        public static List<List<RetornoClienteJMKDTO>> divideEmLotes(
            List<RetornoClienteJMKDTO> origem, int tamanho)
        {
            // Each batch is a GetRange copy of consecutive items in their original order, and the
            // last batch holds the remainder. An empty input gives an empty result. tamanho must
            // be above zero for i to advance.
            List<List<RetornoClienteJMKDTO>> resultado = new List<List<RetornoClienteJMKDTO>>();

            for (int i = 0; i < origem.Count; i += tamanho)
            {
                resultado.Add(origem.GetRange(
                    i, Math.Min(tamanho, origem.Count - i)));
            }

            return resultado;
        }
    }
}
