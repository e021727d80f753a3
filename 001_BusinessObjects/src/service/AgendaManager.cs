/*
 * Starts the process's background jobs as System.Threading.Timer instances held in static fields,
 * so their callbacks run on thread-pool threads. Inicializa runs its body once and starts two
 * kinds of job: the version and AtualizadorDoDolar timers with fixed hourly periods, and the three
 * DORNEVO schedulers. Each DORNEVO scheduler walks the configured database names and opens and
 * finalizes a WorkingUnit for each. It takes its on/off switch and its interval in minutes from
 * the first database that enables it. Every scheduler disposes its previous timer before creating
 * a new one, so a repeated call replaces a job instead of adding a second.
 */
using System;
using System.Threading;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using Domain.entity;
using BusinessObjects.service;

namespace BusinessObjects.service
{
    public class AgendaManager
    {
        /// <summary>
        /// Makes later Inicializa calls return at once; volatile makes the newest value visible to
        /// every thread.
        /// </summary>
        static volatile bool inicializado;
        /// <summary>
        /// Each job keeps its worker, callback and Timer in static fields. A Timer with no live
        /// reference can be garbage-collected and stop firing, and the stored Timer is the one
        /// disposed when the job is rescheduled.
        /// </summary>
        static AtualizadorDeVersao atualizadorDeVersao;
        static Timer timerAtualizadorDeVersao;
        static TimerCallback callbackAtualizadorDeVersao;

        static IxverencaoAgendadaDORNEVOService ixverencaoDornevoService;
        static Timer timerIxverencaoDornevoService;
        static TimerCallback callBackIxverencaoDornevoService;

        static RetornoFornecedoresDORNEVOService retornoFornecedoresDornevoService;
        static Timer timerRetornoFornecedoresDornevoService;
        static TimerCallback callBackRetornoFornecedoresDornevoService;

        static RetornoClientesDORNEVOService retornoClientesDornevoService;
        static Timer timerRetornoClientesDornevoService;
        static TimerCallback callBackRetornoClientesDornevoService;

        static AtualizadorDoDolar atualizadorDoDolar;
        static Timer timerAtualizadorDoDolar;
        static TimerCallback callbackAtualizadorDoDolar;

        public static void Inicializa()
        {
            if (inicializado) return;
            inicializado = true;

            // The context parameters read here decide only whether the version updater is started.
            ContextParametersManager contextParametersManager = new ContextParametersManager();
            var contextParameters = contextParametersManager.Read();

            // The version updater starts only when automatic updating is on; the exchange-rate
            // timer and the three ixverentions start in every case.
            if (contextParameters.AtualizacaoAutomaticaDeVersao)
                inicializaAtualizadorDeVersao();

            inicializaAtualizadorDoDolar();

            InicializaIxverencaoDORNEVOService();
            InicializaRetornoFornecedoresDORNEVOService();
            InicializaRetornoClientesDORNEVOService();
        }

        /// <summary>
        /// Schedules the ixverention job from the first database in DatabaseNames where
        /// DORNEVO_LEITURA_ATIVA is true and DORNEVO_INTERVALO_ENTRE_LEITURAS is non-zero. Calling
        /// it again first disposes the running timer.
        /// </summary>
        public static void InicializaIxverencaoDORNEVOService()
        {
            try
            {
                if (timerIxverencaoDornevoService != null)
                    timerIxverencaoDornevoService.Dispose();

                ContextParametersManager contextParametersManager = new ContextParametersManager();
                var contextParameters = contextParametersManager.Read();
                foreach (string dbName in contextParameters.DatabaseNames)
                {
                    #region Verificacoes
                    // The parameters below are read after InitWithoutSession(dbName), and each
                    // path out of an iteration calls FinalizeWork before continuing or returning.
                    WorkingUnit.InitWithoutSession(dbName);

                    bool leituraAtiva = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_LEITURA_ATIVA");
                    if (!leituraAtiva)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }
                    int intervalo = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_INTERVALO_ENTRE_LEITURAS");
                    // An interval of zero minutes counts as disabled for this database, and the
                    // loop moves on to the next name.
                    if (intervalo == 0)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }
                    #endregion

                    // The due time equals the period. With intervalo 15, the first run comes 15
                    // minutes after scheduling and then every 15 minutes. A negative intervalo
                    // makes the Timer constructor throw, and the catch logs that.
                    TimeSpan period = new TimeSpan(0, intervalo, 0);
                    TimeSpan dueTime = new TimeSpan(0, intervalo, 0);
                    ixverencaoDornevoService = new IxverencaoAgendadaDORNEVOService();
                    callBackIxverencaoDornevoService = new TimerCallback(ixverencaoDornevoService.ExecutaIxverencao);
                    timerIxverencaoDornevoService = new Timer(callBackIxverencaoDornevoService, null, dueTime, period);

                    WorkingUnit.FinalizeWork();
                    // Returning here means only the first qualifying database sets the schedule,
                    // and later names are never read. If none qualifies, the old timer is still
                    // disposed and no new one is created.
                    return;
                }
            }
            catch (Exception e)
            {
                // The failure is logged with a dd/MM/yyyy HH:mm timestamp and the exception
                // message and is not rethrown, so Inicializa goes on to the next job.
                LoggerWriter.Write(String.Format("{0}: Falha na inicialização do serviço de ixverenção DORNEVO - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), e.Message));
            }
        }

        /// <summary>
        /// Same scheme as the ixverention timer, driven by the supplier-return parameters.
        /// </summary>
        public static void InicializaRetornoFornecedoresDORNEVOService()
        {
            try
            {
                if (timerRetornoFornecedoresDornevoService != null)
                    timerRetornoFornecedoresDornevoService.Dispose();

                ContextParametersManager contextParametersManager = new ContextParametersManager();
                var contextParameters = contextParametersManager.Read();
                foreach (string dbName in contextParameters.DatabaseNames)
                {
                    #region Verificacoes
                    WorkingUnit.InitWithoutSession(dbName);

                    bool retornoAtivo = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_RETORNO_FORNECEDORES_ATIVO");
                    if (!retornoAtivo)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }
                    int intervalo = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES");
                    if (intervalo == 0)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }
                    #endregion

                    TimeSpan period = new TimeSpan(0, intervalo, 0);
                    TimeSpan dueTime = new TimeSpan(0, intervalo, 0);
                    retornoFornecedoresDornevoService = new RetornoFornecedoresDORNEVOService();
                    callBackRetornoFornecedoresDornevoService = new TimerCallback(retornoFornecedoresDornevoService.ExecutaRetorno);
                    timerRetornoFornecedoresDornevoService = new Timer(callBackRetornoFornecedoresDornevoService, null, dueTime, period);

                    WorkingUnit.FinalizeWork();
                    return;
                }
            }
            catch (Exception e)
            {
                LoggerWriter.Write(String.Format("{0}: Falha na inicialização do serviço de retorno de fornecedores DORNEVO - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), e.Message));
            }
        }

        /// <summary>
        /// Same scheme with the customer-return switch and interval, except for how soon the first
        /// run comes.
        /// </summary>
        public static void InicializaRetornoClientesDORNEVOService()
        {
            try
            {
                if (timerRetornoClientesDornevoService != null)
                    timerRetornoClientesDornevoService.Dispose();

                ContextParametersManager contextParametersManager = new ContextParametersManager();
                var contextParameters = contextParametersManager.Read();
                foreach (string dbName in contextParameters.DatabaseNames)
                {
                    #region Verificacoes
                    WorkingUnit.InitWithoutSession(dbName);

                    bool retornoAtivo = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_RETORNO_CLIENTES_ATIVO");
                    if (!retornoAtivo)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }
                    int intervalo = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES");
                    if (intervalo == 0)
                    {
                        WorkingUnit.FinalizeWork();
                        continue;
                    }
                    #endregion

                    TimeSpan period = new TimeSpan(0, intervalo, 0);
                    // The first run comes about one second after scheduling rather than after a
                    // full interval. With intervalo 30, runs then repeat every 30 minutes.
                    TimeSpan dueTime = new TimeSpan(0, 0, 1);
                    retornoClientesDornevoService = new RetornoClientesDORNEVOService();
                    callBackRetornoClientesDornevoService = new TimerCallback(retornoClientesDornevoService.ExecutaRetorno);
                    timerRetornoClientesDornevoService = new Timer(callBackRetornoClientesDornevoService, null, dueTime, period);

                    WorkingUnit.FinalizeWork();
                    return;
                }
            }
            catch (Exception e)
            {
                LoggerWriter.Write(String.Format("{0}: Falha na inicialização do serviço de retorno de clientes DORNEVO - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), e.Message));
            }
        }

        static void inicializaAtualizadorDeVersao()
        {
            if (timerAtualizadorDeVersao != null)
                timerAtualizadorDeVersao.Dispose();

            // TimeSpan(1, 0, 0) is one hour and TimeSpan(0, 0, 10) ten seconds, so the version
            // updater first runs 10 seconds after start and then hourly.
            TimeSpan period = new TimeSpan(1, 0, 0);
            TimeSpan dueTime = new TimeSpan(0, 0, 10);

            atualizadorDeVersao = new AtualizadorDeVersao();
            callbackAtualizadorDeVersao = new TimerCallback(atualizadorDeVersao.Executa);
            timerAtualizadorDeVersao = new Timer(callbackAtualizadorDeVersao, null, dueTime, period);
        }

        static void inicializaAtualizadorDoDolar()
        {
            if (timerAtualizadorDoDolar != null)
                timerAtualizadorDoDolar.Dispose();

            TimeSpan period = new TimeSpan(1, 0, 0);
            // AtualizadorDoDolar waits 10 minutes before its first run and then repeats every
            // hour.
            TimeSpan dueTime = new TimeSpan(0, 10, 0);

            atualizadorDoDolar = new AtualizadorDoDolar();
            callbackAtualizadorDoDolar = new TimerCallback(atualizadorDoDolar.Executa);
            timerAtualizadorDoDolar = new Timer(callbackAtualizadorDoDolar, null, dueTime, period);
        }
    }
}
