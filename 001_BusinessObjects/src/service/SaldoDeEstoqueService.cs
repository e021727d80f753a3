/*
 * Recalculates stock records for every configured database on a thread-pool timer. Inicializa
 * starts the timer, first firing after 10 minutes and then every 15 minutes. Executa opens a
 * WorkingUnit without session for each name in AppDataContext.Parameters.DatabaseNames, runs
 * RecalculadorDeFichaDeEstoque, and calls FinalizeWork whether the run succeeds or fails. A tick
 * that finds emExecucao set returns at once.
 */
using System;
using System.Threading;
using BusinessObjects.dataContext;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.dao;

namespace BusinessObjects.service
{
    public class SaldoDeEstoqueService
    {
        private Timer timer;
        private TimerCallback callback;
        /// <summary>
        /// True only while one database is being processed; it is set back to false after each
        /// database.
        /// </summary>
        private bool emExecucao = false;

        public void Inicializa()
        {
            // Disposing the previous timer keeps repeated calls from leaving two timers firing.
            if (timer != null)
            {
                timer.Dispose();
            }
            TimeSpan period = new TimeSpan(0, 15, 0);
            TimeSpan dueTime = new TimeSpan(0, 10, 0);

            callback = new TimerCallback(Executa);
            timer = new Timer(callback, null, dueTime, period);
        }

        public void Executa(object stateInfo)
        {
            if (emExecucao)
                return;
            foreach (String database in AppDataContext.Parameters.DatabaseNames)
            {
                try
                {
                    emExecucao = true;
                    WorkingUnit.InitWithoutSession(database);
                    RecalculadorDeFichaDeEstoque recalculador = new RecalculadorDeFichaDeEstoque();
                    recalculador.Recalcula();
                    WorkingUnit.FinalizeWork();
                }
                catch (Exception)
                {
                    // The failure is dropped and the loop goes on to the next database after
                    // FinalizeWork.
                    WorkingUnit.FinalizeWork();
                }
                finally
                {
                    emExecucao = false;
                }
            }
        }
    }
}
