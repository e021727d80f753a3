/*
 * Fetches the latest dollar quote through ValorDeMoedaClient at most once per quote day. For each
 * configured database that operates in foreign currencies and has a dollar currency, it stores the
 * quote and revalues documents with AtualizadorDeValoresEmMoedaEstrangeira. Two static fields
 * shared by every instance control runs: one skips work once the last quote date reaches today,
 * and the other stops overlapping runs. Each database gets its own transaction, so a failure in
 * one is rolled back and logged while the loop goes on to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using BusinessObjects.dataContext;
using Domain.bo;
using BCBClient;
using Domain.factory;

namespace BusinessObjects.service
{
    public class AtualizadorDoDolar
    {
        /// <summary>
        /// Set by the call that starts a run and cleared in its finally block.
        /// </summary>
        static bool emExecucao;
        /// <summary>
        /// Holds the date of the last quote processed. If the service returns a quote dated before
        /// today, for example the previous business day, the next call queries again.
        /// </summary>
        static DateTime? dataDaUltimaAtualizacao;

        public void Executa(Object stateInfo)
        {
            // Ensures that only the call that set the running flag clears it, so an early return
            // while another run is active leaves that run's flag in place.
            bool iniciouExecucao = false;
            try
            {
                #region Consulta banco BCB
                if (dataDaUltimaAtualizacao.HasValue && dataDaUltimaAtualizacao >= DateTime.Today)
                    return;

                if (emExecucao)
                    return;

                emExecucao = true;
                iniciouExecucao = true;

                ValorDeMoedaClient cliente = new ValorDeMoedaClient();
                ValorDeMoedaDTO resultado = cliente.UltimaCotacaoDolar();

                // Returns without recording a date, so the next call retries.
                if (resultado == null)
                    return;
                #endregion

                #region Atualiza cotação do dólar e valores dos documentos em
                // O bloco abaixo itera os bancos para os quais o sistema está configurado adicionando o valor de cada cotação do
                // dólar e irá atualizar os documentos que tem esta cotação do dólar no valor da cotação atual.

                foreach (var banco in AppDataContext.Parameters.DatabaseNames)
                {
                    try
                    {
                        WorkingUnit.InitWithoutSession(banco);
                        WorkingUnit.StartTransaction();
                        var dataContext = WorkingUnit.GetDb();

                        // Each early continue below ends the work unit without committing
                        // anything.
                        bool operaEmMoedaEstrangeira = (new ParametroDeSistemaRepository()).ValorDeParametroAsBool("OPERA_EM_MOEDAS_ESTRANGEIRAS");
                        if (!operaEmMoedaEstrangeira)
                        {
                            WorkingUnit.FinalizeWork();
                            continue;
                        }

                        List<Moeda> moedas = (new MoedaRepository()).ListaMoedas();
                        // Finds the dollar by its trimmed, upper-cased name in one of four
                        // spellings and takes the first match.
                        Moeda moedaDolar = moedas.Where(m => m.Nome.Trim().ToUpper() == "DOLAR" || m.Nome.Trim().ToUpper() == "DÓLAR" || m.Nome.Trim().ToUpper() == "DOLARES" || m.Nome.Trim().ToUpper() == "DÓLARES").FirstOrDefault();
                        if (moedaDolar == null)
                        {
                            WorkingUnit.FinalizeWork();
                            continue;
                        }

                        ValorDeMoeda ultimoValor = (new ValorDeMoedaRepository()).ConsultaValor(moedaDolar.Id, DateTime.Today);
                        // A quote dated today is already stored for this database.
                        if (ultimoValor != null && ultimoValor.Data == DateTime.Today)
                        {
                            WorkingUnit.FinalizeWork();
                            continue;
                        }

                        // The service still reports the same date as the stored quote, so nothing
                        // new is saved.
                        if (ultimoValor != null && ultimoValor.Data == resultado.Data)
                        {
                            WorkingUnit.FinalizeWork();
                            continue;
                        }

                        // The quote date is truncated to midnight before it is stored.
                        ValorDeMoeda valor = new ValorDeMoedaFactory().Cria(moedaDolar.Id, resultado.Data.Date, resultado.ValorCompra, resultado.ValorVenda);
                        new ValorDeMoedaRepository().SalvaValor(valor);
                        new AtualizadorDeValoresEmMoedaEstrangeira().Atualiza(valor);

                        // Commits only after both the save and the revaluation succeed, so they
                        // are kept or lost together.
                        dataContext.Transaction.Commit();
                        WorkingUnit.FinalizeWork();
                        LoggerWriter.Write(string.Format("{0}: {1} - Atualização da cotação do dólar de {2}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), banco, valor.Data.ToString("dd/MM/yyyy")));
                    }
                    catch (Exception ex)
                    {
                        WorkingUnit.RollbackTransaction();
                        LoggerWriter.Write(string.Format("{0}: Falha na atualização de cotação de moeda - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), ex.Message));
                    }
                }

                // Recorded after the loop even if some databases failed. When the quote is dated
                // today, those databases are not retried that day.
                dataDaUltimaAtualizacao = resultado.Data.Date;
                #endregion
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-database loop, such as an error from the quote
                // service.
                WorkingUnit.RollbackTransaction();
                LoggerWriter.Write(string.Format("{0}: Falha na atualização de cotação de moeda - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), ex.Message));
            }
            finally
            {
                if (iniciouExecucao)
                    emExecucao = false;
            }
        }
    }
}
