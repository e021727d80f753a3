/*
 * Reads and writes accounting accounts through a LINQ data context. Most reads come from a
 * per-database cache that is built lazily from a projection of the account table into business
 * objects. Lookups by id or reduced code use dictionaries held by that cache, while
 * ListaContasSemUsarCache and ListaContasDTO query the database directly. The save methods queue
 * inserts and attach the business object's property-change handler to the entity, but among these
 * methods only Exclui calls SubmitChanges. Lookups driven by system parameters match parameter
 * values against cached accounts by reduced code, and AtualizaCache clears the cached list so the
 * next read reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using System.Linq.Expressions;
using BusinessObjects.cache;
using Domain.adapter;
using Domain.constants;

namespace BusinessObjects.repository
{
    public partial class ContaContabilRepository : RepositoryBase, IContaContabilRepository
    {
        /// <summary>
        /// Projection that copies each column into a new ContaContabilBO; it stays an IQueryable,
        /// so every enumeration runs a fresh database query.
        /// </summary>
        private System.Linq.IQueryable<ContaContabilBO> QueryContasBO
        {
            get
            {
                return
                    from conta in Db.GetTable<ContaContabil>()
                    select new ContaContabilBO
                    {
                        Ativa = conta.Ativa,
                        CodigoReduzido = conta.CodigoReduzido,
                        Grau = conta.Grau,
                        GrupoDeOrcamentoAgricola = conta.GrupoDeOrcamentoAgricola,
                        Id = conta.Id,
                        IdContaMae = conta.IdContaMae,
                        IdContaIRPF = conta.IdContaIRPF,
                        Natureza = conta.Natureza,
                        Nome = conta.Nome,
                        GrupoDoDRE = conta.GrupoDoDRE,
                        SequenciaClassificacao = conta.SequenciaClassificacao,
                        TipoDeCustoVariavel = conta.TipoDeCustoVariavel,
                        Classificacao = conta.Classificacao,
                        ClassificacaoDestino = conta.ClassificacaoDestino,
                        TimeStamp = conta.TimeStamp
                    };
            }
        }

        /// <summary>
        /// The cache is keyed by the connection's database name, so each database gets its own
        /// cache. The first access, while ContasContabeis is null, loads every account in one
        /// query. Later accesses reuse that list until AtualizaCache sets it back to null.
        /// </summary>
        private ContaContabilCache cache
        {
            get
            {
                CacheContext cacheCtx = CacheProvider.RecuperaCache(this.Db.Connection.Database);

                if (cacheCtx.ContasContabeis == null)
                {
                    cacheCtx.ContasContabeis = new ContaContabilCache( QueryContasBO.ToList() );
                }

                return cacheCtx.ContasContabeis;
            }
        }

        public List<ContaContabilBO> ListaContas()
        {
            return cache.Contas;
        }

        public List<ContaContabilBO> ListaContas( List<int> ids )
        {
            return cache.Contas.Where( c => ids.Contains( c.Id ) ).ToList();
        }

        public List<ContaContabilBO> ListaContasDoDRE()
        {
            // DRE accounts are the deepest-level ones. For example, if grades run 1 to 5, only
            // grade 5 accounts in a report group are returned. Max throws on an empty account
            // list.
            int grau = cache.Contas.Max(c => c.Grau);
            return cache.Contas.Where(c => GruposDoDRE.GruposParaRelatorio.Contains(c.GrupoDoDRE) && c.Grau == grau).ToList();
        }

        /// <summary>
        /// Método para listar contas quando for necessário a versão mais/recente/atualizada do grau máximo, dentro do caso de uso.
        /// </summary>
        public List<ContaContabilBO> ListaContasSemUsarCache()
        {
            // Bypasses the cache, so accounts saved or changed since the cache was loaded are
            // included.
            return QueryContasBO.ToList();
        }
        
        public List<ContaContabilDTO> ListaContasDTO()
        {
            return QueryContasDTO.ToList();
        }

        public ContaContabilBO ConsultaConta( int idConta )
        {
            // An unknown id yields null instead of throwing.
            if(!cache.ContasPorId.ContainsKey(idConta))
            {
                return null;
            }
            
            return cache.ContasPorId[ idConta ];
        }

        public ContaContabilBO ConsultaContaPeloCodigoReduzido( int codigoReduzido )
        {
            if ( !cache.ContasPorCodigo.ContainsKey( codigoReduzido ) )
            {
                return null;
            }

            return cache.ContasPorCodigo[ codigoReduzido ];
        }

        public ContaContabilBO ConsultaContaParametrizada( string nomeDoParametro )
        {
            ParametroDeSistemaRepository paramRepository = new ParametroDeSistemaRepository();
            // The parameter value is read as an int and treated as a reduced code. If no cached
            // account has that code, the result is null.
            int codigoReduzido = paramRepository.ValorDeParametroAsInt(nomeDoParametro);
            return ConsultaContaPeloCodigoReduzido(codigoReduzido);
        }

        public Dictionary<string, ContaContabilBO> ListaContasParametrizadas()
        {
            ParametroDeSistemaRepository paramRepository = new ParametroDeSistemaRepository();

            // Keeps only parameters whose names start with CONTA_CONTABIL_ and whose value is not
            // null.
            IEnumerable<ParametroDeSistemaBO> query =
                paramRepository.ListaParametros().Where(parametro =>
                    parametro.Nome.StartsWith("CONTA_CONTABIL_") &&
                    parametro.Valor != null
                );
            List<ParametroDeSistemaBO> listaParametros = query.ToList();

            // Non-positive values are dropped before matching, so such parameters never reach the
            // dictionary.
            List<int> codigosReduzidos = listaParametros
                .Where(p => p.ValorAsInt > 0)
                .Select(p => p.ValorAsInt)
                .ToList();

            List<ContaContabilBO> listaContas = ListaContas()
                .Where(c => codigosReduzidos.Contains(c.CodigoReduzido))
                .ToList();

            Dictionary<string, ContaContabilBO> dicContas = new Dictionary<string,ContaContabilBO>();
            foreach(ParametroDeSistemaBO parametro in listaParametros)
            {
                // Each parameter maps to the first account with its code, and parameters whose
                // code matches no account are left out. Dictionary.Add throws if two parameters
                // share a name.
                var conta = listaContas.Where(c => c.CodigoReduzido == parametro.ValorAsInt).FirstOrDefault();
                if(conta != null)
                    dicContas.Add(parametro.Nome, conta);
            }

            return dicContas;
        }
        
        public List<ContaContabilDTO> ListaContasFrequentes(string natureza, string origem)
        {
            // o valor default é de 180 dias (6 meses)
            int dias = 180;
            // The configured period is clamped to 30–365 days: for example, 10 becomes 30 and 400
            // becomes 365. Without the parameter the period stays at 180.
            ParametroDeSistemaBO param = new ParametroDeSistemaRepository().ConsultaParametro("PERIODO_BUSCA_CONTAS_FREQUENTES");

            if (param != null)
            {
                dias = param.ValorAsInt;
                if (dias < 30)
                    dias = 30;
                if (dias > 365)
                    dias = 365;
            }

            TimeSpan periodo = new TimeSpan(dias, 0, 0, 0);
            // Counts back from today's midnight, so 180 days gives a start date 180 days before
            // today.
            DateTime dataInicial = DateTime.Today.Subtract(periodo);

            // This origin has its own query. Every other origin string is passed on to the generic
            // query.
            if(origem == "MovimentacaoFinanceira")
                return listaContasFrequentesDaMovimentacaoFinanceira(natureza, dataInicial);

            return listaContasFrequentes(natureza, origem, dataInicial);
        }

        public int ConsultaMaiorGrau()
        {
            return cache.Contas.Max(c => c.Grau);
        }

        /// <summary>
        /// Max throws on an empty list, and the catch turns that (or any other failure) into 0.
        /// </summary>
        public int ConsultaMaiorCodigoReduzido()
        {
            try
            {
                return cache.Contas.Max(c => c.CodigoReduzido);
            }
            catch
            {
                return 0;
            }
        }

        public void Salva( ContaContabilBO conta )
        {
            ContaContabil cntCont;

            // An Id of 0 marks a new account. The entity is created, filled by the adapter and
            // queued for insert, but nothing is written until SubmitChanges runs. Because the
            // handler is attached before Adapta, property changes raised while adapting reach the
            // business object; in the update branch it is attached afterwards.
            if ( conta.Id == 0 )
            {
                cntCont = new ContaContabil();
                cntCont.PropertyChanged += conta.BasicEntity_PropertyChanged;

                new ContaContabilAdapter().Adapta( conta , cntCont );

                Db.GetTable<ContaContabil>().InsertOnSubmit( cntCont );
            }
            else
            {
                // Loads the tracked entity. A missing id throws an exception that names the
                // account.
                cntCont = Db.GetTable<ContaContabil>().Cast<ContaContabil>().FirstOrDefault( c => c.Id == conta.Id );

                if ( cntCont == null )
                {
                    throw new Exception( String.Format( "Conta {0} não encontrada!" , conta.Nome ) );
                }

                new ContaContabilAdapter().Adapta( conta , cntCont );

                cntCont.PropertyChanged += conta.BasicEntity_PropertyChanged;
            }
        }

        public void Salva( IEnumerable<ContaContabilBO> contas )
        {
            ContaContabil cntCont;

            // Loads every account row once into a dictionary keyed by Id, so a batch of updates
            // avoids one query per item.
            Dictionary<int, ContaContabil> todasContas = Db.GetTable<ContaContabil>().Select( c => c ).ToDictionary( c => c.Id );

            foreach ( ContaContabilBO ctb in contas )
            {
                if ( ctb.Id == 0 )
                {
                    cntCont = new ContaContabil();
                    new ContaContabilAdapter().Adapta( ctb , cntCont );
                    cntCont.PropertyChanged += ctb.BasicEntity_PropertyChanged;

                    Db.GetTable<ContaContabil>().InsertOnSubmit( cntCont );

                    // New accounts go into the cache at once, before any submit, while their Id is
                    // still 0. Updated accounts are not refreshed in the cache here.
                    cache.Atualiza( ctb );
                }
                else
                {
                    if ( !todasContas.ContainsKey( ctb.Id ) )
                    {
                        throw new Exception( String.Format( "Conta {0} não encontrada!" , ctb.Nome ) );
                    }

                    cntCont = todasContas[ ctb.Id ];
                    cntCont.PropertyChanged += ctb.BasicEntity_PropertyChanged;
                    new ContaContabilAdapter().Adapta( ctb , cntCont );
                }
            }
        }

        public void SalvaAlteracaoDeSituacao( int idConta, bool isAtiva )
        {
            ContaContabil cntCont = Db.GetTable<ContaContabil>().Cast<ContaContabil>().FirstOrDefault( c => c.Id == idConta );

            if ( cntCont == null )
            {
                throw new Exception( "Conta contábil não encontrada!" );
            }

            // Only changes the tracked entity, so the change persists when SubmitChanges is
            // called. The cache is not updated.
            cntCont.Ativa = isAtiva;
        }

        public void Exclui( int idConta )
        {         
            try
            {
                ContaContabil cntCont = Db.GetTable<ContaContabil>().Cast<ContaContabil>().FirstOrDefault( c => c.Id == idConta );

                if ( cntCont == null )
                {
                    throw new Exception( "Conta não encontrada!" );
                }

                Db.GetTable<ContaContabil>().DeleteOnSubmit( cntCont );
                // The delete is submitted immediately so that foreign-key failures surface inside
                // this try. The cache entry is removed only after the delete succeeds.
                this.Db.SubmitChanges();

                cache.Exclui( idConta );
            }
            catch(Exception e)
            {
                // A message containing _FK in any case is taken as a foreign-key violation and
                // replaced with a friendly message. Other errors, including the not-found one, are
                // rethrown with their original stack.
                if(e.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Conta possui histórico. Exclusão não permitida!");
                }
                else
                {
                    throw;
                }
            }
        }

        public void AtualizaCache()
        {
            // Clears only this database's cached accounts. The next access to the cache property
            // reloads them from the table.
            CacheProvider.RecuperaCache( this.Db.Connection.Database ).ContasContabeis = null;
        }
    }
}
