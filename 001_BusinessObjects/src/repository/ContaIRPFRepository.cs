/*
 * Manages the IRPF chart of accounts on a LINQ to SQL data context, and serves most reads from a
 * per-database cache instead of the table. The cache is built on first use from a query that
 * copies each ContaIRPF row into a ContaIRPFBO, and it is kept current when new accounts receive
 * their Id or an account is deleted. The Salva methods and SalvaAlteracaoDeSituacao only queue
 * changes, and the caller must call SubmitChanges later; Exclui submits on its own.
 * ImportaPlanoDeContasGerencial rebuilds the whole chart from ContaContabil by running three SQL
 * commands inside the working unit's transaction, then drops the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using Domain.interfaces;
using System.Collections;
using System.Data.Linq;
using Domain.constants;
using BusinessObjects.dataContext;
using System.Data.Common;
using BusinessObjects.cache;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public partial class ContaIRPFRepository : RepositoryBase, IContaIRPFRepository
    {
        /// <summary>
        /// Deferred query: every enumeration runs a new SELECT and returns new BO objects, with no
        /// Repositorio set.
        /// </summary>
        private IQueryable<ContaIRPFBO> QueryContasBO
        {
            get
            {
                Table<ContaIRPFEntity> eContas = Db.GetTable<ContaIRPFEntity>();

                var boContas = from conta in eContas
                            select new ContaIRPFBO
                            {
                                Ativa = conta.Ativa,
                                CodigoReduzido = conta.CodigoReduzido,
                                Grau = conta.Grau,
                                Id = conta.Id,
                                IdContaMae = conta.IdContaMae,
                                Natureza = conta.Natureza,
                                Nome = conta.Nome,
                                GrupoDoDRE = conta.GrupoDoDRE,
                                SequenciaClassificacao = conta.SequenciaClassificacao,
                                Classificacao = conta.Classificacao,
                                TimeStamp = conta.TimeStamp
                            };

                return boContas;
            }
        }

        /// <summary>
        /// The cache is kept per database name. The first read loads every account and gives them
        /// all one shared Repositorio instance, and later reads return that same object until it is
        /// set to null.
        /// </summary>
        private ContaIRPFCache cache
        {
            get
            {
                CacheContext cacheContext = CacheProvider.RecuperaCache(Db.Connection.Database);

                if (cacheContext.ContasIRPF != null)
                    return cacheContext.ContasIRPF;

                cacheContext.ContasIRPF = new ContaIRPFCache(QueryContasBO.ToList());

                Repositorio repository = new Repositorio();

                foreach (ContaIRPFBO conta in cacheContext.ContasIRPF.Contas)
                    conta.Repositorio = repository;

                return cacheContext.ContasIRPF;
            }
        }

        private DbCommand RemoveContasCommand
        {
            get
            {
                StringBuilder sql = new StringBuilder();
                // The links from ContaContabil are cleared before the delete, so no ContaContabil
                // row still points at a ContaIRPF row that is about to be removed.
                sql.AppendLine("update ContaContabil set idContaIRPF = null;");
                sql.AppendLine("delete from ContaIRPF;");

                AppDataContext context = WorkingUnit.GetDb();

                // The command is bound to the working unit's connection and transaction, so it
                // commits or rolls back with the other two commands.
                var command = context.Connection.CreateCommand();
                command.Transaction = context.Transaction;
                command.CommandText = sql.ToString();

                return command as DbCommand;
            }
        }

        private DbCommand ImportaContasCommand
        {
            get
            {
                StringBuilder sql = new StringBuilder();
                // Constraint checks are off during the copy. The re-enable at the end uses WITH
                // CHECK, which validates every copied row, so a bad idContaMae makes the batch
                // fail at that point.
                sql.AppendLine("alter table ContaIRPF nocheck constraint all;");

                // identity_insert keeps each copied row's id equal to its ContaContabil id, and
                // VinculaContasCommand relies on that.
                sql.AppendLine("set identity_insert ContaIRPF on;");
                // grupoDoDRE is folded into three groups: 'CUSTOS' becomes 'DESPESAS', 'RECEITAS
                // NÃO OPERACIONAIS' becomes 'RECEITAS', and any other value, including null,
                // becomes 'NÃO SE APLICA'.
                sql.AppendLine("insert into ContaIRPF (id, idContaMae, natureza, grau, nome, classificacao, sequenciaClassificacao, ativa, codigoReduzido, grupoDoDRE) select id, idContaMae, natureza, grau, nome, classificacao, sequenciaClassificacao, ativa, codigoReduzido, case grupoDoDRE when 'RECEITA BRUTA' then 'RECEITAS' when 'RECEITAS NÃO OPERACIONAIS' then 'RECEITAS' when 'DEDUÇÕES DA RECEITA BRUTA' then 'DESPESAS' when 'CUSTOS' then 'DESPESAS' when 'DESPESAS' then 'DESPESAS' when 'DESPESAS NÃO OPERACIONAIS' then 'DESPESAS' else 'NÃO SE APLICA' end from ContaContabil;");
                sql.AppendLine("set identity_insert ContaIRPF off;");

                sql.AppendLine("alter table ContaIRPF with check check constraint all;");

                AppDataContext context = WorkingUnit.GetDb();

                var command = context.Connection.CreateCommand();
                command.Transaction = context.Transaction;
                command.CommandText = sql.ToString();

                return command as DbCommand;
            }
        }

        private DbCommand VinculaContasCommand
        {
            get
            {
                StringBuilder sql = new StringBuilder();
                // This relinks each ContaContabil row to the ContaIRPF row with the same id, which
                // matches only because the import copied the ids.
                sql.AppendLine("update ContaContabil set idContaIRPF = id;");

                AppDataContext context = WorkingUnit.GetDb();

                var command = context.Connection.CreateCommand();
                command.Transaction = context.Transaction;
                command.CommandText = sql.ToString();

                return command as DbCommand;
            }
        }

        public List<ContaIRPFBO> ListaContas()
        {
            // Returns the cached list itself, so any change a caller makes to it changes the
            // cache.
            return this.cache.Contas;
        }

        public List<ContaIRPFBO> ListaContas(List<int> ids)
        {
            return this.cache.Contas.Where(c => ids.Contains(c.Id)).ToList();
        }

        public List<ContaIRPFBO> ListaContasDoDRE()
        {
            // Max throws when the cache holds no accounts. Only accounts at the deepest level
            // whose group is in GruposParaRelatorio are returned.
            int grau = this.cache.Contas.Max(c => c.Grau);

            return this.cache.Contas.Where(c => GruposDoDRE.GruposParaRelatorio.Contains(c.GrupoDoDRE) && c.Grau == grau).ToList();
        }

        /// <summary>
        /// Reads the table directly and returns new objects that are not in the cache and have no
        /// Repositorio.
        /// </summary>
        public List<ContaIRPFBO> ListaContasSemUsarCache()
        {
            return QueryContasBO.ToList();
        }

        public List<ContaIRPFDTO> ListaContasDTO()
        {
            return QueryContasDTO.ToList();
        }

        public ContaIRPFBO ConsultaConta(int idConta)
        {
            // An unknown id returns null instead of throwing.
            if (!cache.ContasPorId.ContainsKey(idConta))
                return null;

            return cache.ContasPorId[idConta];
        }

        public ContaIRPFBO ConsultaContaPeloCodigoReduzido(int codigoReduzido)
        {
            if (!cache.ContasPorCodigo.ContainsKey(codigoReduzido))
                return null;

            return cache.ContasPorCodigo[codigoReduzido];
        }

        public ContaIRPFBO ConsultaContaParametrizada(string nomeDoParametro)
        {
            // The parameter's integer value is looked up as a reduced code, not as an Id.
            int idConta = new ParametroDeSistemaRepository().ValorDeParametroAsInt(nomeDoParametro);

            return ConsultaContaPeloCodigoReduzido(idConta);
        }

        public Dictionary<string, ContaIRPFBO> ListaContasParametrizadas()
        {
            var parametros = from parametro in new ParametroDeSistemaRepository().ListaParametros()
                             where parametro.Nome.StartsWith("CONTA_CONTABIL_") && parametro.Valor != null
                             select parametro;

            var parametrosLista = parametros.ToList();

            // Values of zero or less are skipped. For example, parameters worth 0, 15 and 22 give
            // the codes [15, 22].
            var codigosReduzidos = (from parametro in parametrosLista
                                    where parametro.ValorAsInt > 0
                                    select parametro.ValorAsInt).ToList();

            var contas = cache.Contas.Where(c => codigosReduzidos.Contains(c.CodigoReduzido)).ToList();

            var parametrosDictionary = new Dictionary<string, ContaIRPFBO>();

            foreach (var parametro in parametrosLista)
            {
                // If two accounts share a reduced code, the first one wins. A parameter whose code
                // matches no account is left out of the result.
                var conta = contas.Where(c => c.CodigoReduzido == parametro.ValorAsInt).FirstOrDefault();

                if (conta != null)
                    parametrosDictionary.Add(parametro.Nome, conta);
            }

            return parametrosDictionary;
        }

        public int ConsultaMaiorGrau()
        {
            // Throws on an empty cache, unlike ConsultaMaiorCodigoReduzido.
            return cache.Contas.Max(c => c.Grau);
        }

        public int ConsultaMaiorCodigoReduzido()
        {
            // Max throws on an empty chart, and the catch turns that, or any other exception, into
            // 0.
            try
            {
                return cache.Contas.Max(c => c.CodigoReduzido);
            }
            catch
            {
                return 0;
            }
        }

        public void Salva(ContaIRPFBO conta)
        {
            // Id 0 marks a new account. It is queued for insert and goes into the cache when
            // SubmitChanges gives it its Id.
            if (conta.Id == 0)
            {
                ContaIRPFEntity eConta = new ContaIRPFEntity();

                new ContaIRPFAdapter().Adapta(conta, eConta);

                // Forwards the entity's property-change events to the BO's handler.
                eConta.PropertyChanged += conta.BasicEntity_PropertyChanged;

                Db.GetTable<ContaIRPFEntity>().InsertOnSubmit(eConta);

                // The cache is captured now, so the handler updates this cache object even if it
                // has been replaced by the time SubmitChanges runs.
                ContaIRPFCache contasEmCache = cache;
                // SubmitChanges sets the generated Id, which raises this event and adds the BO to
                // the cache through Atualiza.
                eConta.PropertyChanged += (sender, e) => { if (e.PropertyName == "Id") contasEmCache.Atualiza(conta); };
            }
            else
            {
                // The edit is only applied to the tracked entity and is written when the caller
                // submits.
                var query = from c in Db.GetTable<ContaIRPFEntity>().Cast<ContaIRPFEntity>()
                            where c.Id == conta.Id
                            select c;

                ContaIRPFEntity eConta = query.FirstOrDefault();

                if (eConta == null)
                    throw new Exception(String.Format("Conta {0} não encontrada!", conta.Nome));

                eConta.PropertyChanged += conta.BasicEntity_PropertyChanged;

                new ContaIRPFAdapter().Adapta(conta, eConta);
            }
        }

        public void Salva(IEnumerable<ContaIRPFBO> contas)
        {
            var eContas = Db.GetTable<ContaIRPFEntity>();

            // The whole table is loaded once into a dictionary keyed by Id, so each account is
            // found without its own query.
            var eContasDictionary = (from c in
                                         (from c in eContas select c)
                                     select c).ToDictionary(c => c.Id);

            foreach (var conta in contas)
            {
                if (conta.Id == 0)
                {
                    ContaIRPFEntity eConta = new ContaIRPFEntity();

                    new ContaIRPFAdapter().Adapta(conta, eConta);

                    eConta.PropertyChanged += conta.BasicEntity_PropertyChanged;

                    Db.GetTable<ContaIRPFEntity>().InsertOnSubmit(eConta);

                    ContaIRPFCache contasEmCache = cache;
                    eConta.PropertyChanged += (sender, e) => { if (e.PropertyName == "Id") contasEmCache.Atualiza(conta); };
                }
                else
                {
                    // An Id that is not 0 and is not in the table aborts the loop. Accounts
                    // handled before it remain queued on the context.
                    if (!eContasDictionary.ContainsKey(conta.Id))
                        throw new Exception(String.Format("Conta {0} não encontrada!", conta.Nome));

                    ContaIRPFEntity eConta = eContasDictionary[conta.Id];

                    eConta.PropertyChanged += conta.BasicEntity_PropertyChanged;

                    new ContaIRPFAdapter().Adapta(conta, eConta);
                }
            }
        }

        public void SalvaAlteracaoDeSituacao(int idConta, Boolean isAtiva)
        {
            var query = from c in Db.GetTable<ContaIRPFEntity>().Cast<ContaIRPFEntity>()
                        where c.Id == idConta
                        select c;

            ContaIRPFEntity eConta = query.FirstOrDefault();

            if (eConta == null)
                throw new Exception("Conta contábil não encontrada!");

            // Pending until SubmitChanges. The cached BO keeps its old Ativa value.
            eConta.Ativa = isAtiva;
        }

        public void Exclui(int idConta)
        {
            try
            {
                var query = from c in Db.GetTable<ContaIRPFEntity>().Cast<ContaIRPFEntity>()
                            where c.Id == idConta
                            select c;

                ContaIRPFEntity eConta = query.FirstOrDefault();

                if (eConta == null)
                    throw new Exception("Conta não encontrada!");

                Db.GetTable<ContaIRPFEntity>().DeleteOnSubmit(eConta);
                // Submits at once, which also writes any other changes pending on the same
                // context.
                Db.SubmitChanges();

                // Runs only after a successful submit, so a failed delete leaves the cache
                // unchanged.
                cache.Exclui(idConta);
            }
            catch (Exception e)
            {
                // A foreign-key violation whose message contains "_FK" is turned into a friendly
                // message, and any other error is rethrown unchanged.
                if (e.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Conta possui histórico. Exclusão não permitida!");

                throw;
            }
        }

        public void ImportaPlanoDeContasGerencial()
        {
            // The order matters: clear the links and delete, copy, then relink. All three run in
            // the working unit's transaction and do not go through SubmitChanges.
            RemoveContasCommand.ExecuteNonQuery();
            ImportaContasCommand.ExecuteNonQuery();
            VinculaContasCommand.ExecuteNonQuery();

            // The lists are emptied and the cache is then dropped, so the next read rebuilds it
            // from the imported chart.
            cache.Contas.Clear();
            cache.ContasPorCodigo.Clear();
            cache.ContasPorId.Clear();
            CacheProvider.RecuperaCache(Db.Connection.Database).ContasIRPF = null;
        }
    }
}
