/*
 * Reads and writes budget records through the Db data context's LINQ to SQL tables. It lists
 * budget headers, loads one budget with its allocations and its links to companies, business units
 * and cost centers, saves a budget, deletes one, and totals cash postings per account and month.
 * Saving writes the header first, because the generated Id it copies back is the IdOrcamento that
 * every child row uses. Each save step calls SubmitChanges on its own, so steps that succeeded
 * before a failing one stay submitted unless the caller adds a transaction. Database constraint
 * errors are turned into readable messages by finding the constraint name in the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.proxy;
using Domain.entity;
using Domain.factory;
using Domain.adapter;
using System.Data.Linq;
using Domain.dto;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class OrcamentoRepository : RepositoryBase
    {
        /// <summary>
        /// Returns every budget as a lightweight proxy, ordered by Numero and then Versao. The
        /// query runs when montaOrcamentosProxy calls ToList.
        /// </summary>
        public List<OrcamentoProxy> ListaOrcamentos()
        {
            Table<OrcamentoEntity> orcamentos = Db.GetTable<OrcamentoEntity>();
            IQueryable<OrcamentoEntity> queryOrcamentos = (from orcamento in orcamentos select orcamento);

            return montaOrcamentosProxy(queryOrcamentos);
        }

        /// <summary>
        /// Builds deferred queries for the header and its child rows and hands them to
        /// OrcamentoFactory. The result is null when the factory returns an empty list.
        /// </summary>
        public Orcamento ConsultaOrcamento(int idOrcamento)
        {
            IQueryable<Orcamento> queryOrcamentos = montaOrcamentos(Db.GetTable<OrcamentoEntity>().Cast<OrcamentoEntity>().Where(o => o.Id == idOrcamento));

            // Runs the header query and keeps the ids in memory, so the child queries below can
            // use Contains as an IN list of fixed values. An id that matches no row gives an empty
            // list, so every child query filters to nothing.
            List<int> idsOrcamentos = queryOrcamentos.Select(o => o.Id).ToList();

            IQueryable<VerbaDeOrcamentoEntity> queryVerbas = Db.GetTable<VerbaDeOrcamentoEntity>().Where(v => idsOrcamentos.Contains(v.IdOrcamento));
            IQueryable<RelacaoOrcamentoEmpresaEntity> queryRelacoesEmpresas = Db.GetTable<RelacaoOrcamentoEmpresaEntity>().Where(r => idsOrcamentos.Contains(r.IdOrcamento));

            IQueryable<RelacaoOrcamentoUnidadeDeNegocioEntity> queryRelacoesUnidades = Db.GetTable<RelacaoOrcamentoUnidadeDeNegocioEntity>().Where(r => idsOrcamentos.Contains(r.IdOrcamento));
            IQueryable<RelacaoOrcamentoCentroDeCustoEntity> queryRelacoesCentros = Db.GetTable<RelacaoOrcamentoCentroDeCustoEntity>().Where(r => idsOrcamentos.Contains(r.IdOrcamento));

            // Loads all companies through another repository, not only the ones linked to this
            // budget. Select(e => e) leaves the items unchanged.
            IEnumerable<EmpresaBO> queryEmpresas = new EmpresaRepository().ListaEmpresas().Select(e => e);

            // Passes only business units that have a parent unit (IdUnidadeMae not null).
            IQueryable<UnidadeDeNegocio> queryUnidadesDeNegocio = Db.GetTable<UnidadeDeNegocio>().Where(u => u.IdUnidadeMae != null);

            IQueryable<CentroDeCusto> queryCentrosDeCustos = Db.GetTable<CentroDeCusto>().Select(c => c);

            List<ContaContabilBO> contas = new ContaContabilRepository().ListaContasDoDRE();

            // The queries passed here are still deferred. They run against the database when the
            // factory enumerates them.
            List<Orcamento> orcamentos = new OrcamentoFactory().MontaOrcamentos(queryOrcamentos,
                queryRelacoesEmpresas, queryRelacoesUnidades, queryRelacoesCentros, queryEmpresas,
                queryUnidadesDeNegocio, queryCentrosDeCustos, contas, queryVerbas);

            return orcamentos.FirstOrDefault();
        }

        /// <summary>
        /// The order matters: salvaOrcamento sets orcamento.Id for a new budget, and the later
        /// steps use that Id to read and write child rows.
        /// </summary>
        public void SalvaOrcamento(Orcamento orcamento)
        {
            salvaOrcamento(orcamento);
            salvaVerbas(orcamento);
            salvaRelacaoOrcamentoEmpresa(orcamento);
            salvaRelacaoOrcamentoUnidadeDeNegocio(orcamento);
            salvaRelacaoOrcamentoCentroDeCusto(orcamento);
        }

        /// <summary>
        /// Throws when no row has the id. Only the header entity is queued for deletion here.
        /// </summary>
        public void ExcluiOrcamento(int idOrcamento)
        {
            OrcamentoEntity orcamento = Db.GetTable<OrcamentoEntity>().Cast<OrcamentoEntity>().Where(o => o.Id == idOrcamento).FirstOrDefault();

            if (orcamento == null)
                throw new Exception(String.Format("Orçamento {0} não encontrado!", idOrcamento));

            Db.GetTable<OrcamentoEntity>().DeleteOnSubmit(orcamento);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Totals cash postings per account and calendar month for the given companies and cost
        /// centers. Both dates are inclusive.
        /// </summary>
        public List<MovimentoContabilPorContaEMesDTO> ListaMovimentoDeCaixaPorContaMesECentroDeCusto(IEnumerable<int> idsEmpresas,
            IEnumerable<int> idsCentrosDeCustos, DateTime dataInicial, DateTime dataFinal)
        {
            Table<ViewLancamentoCaixa> lancamentos = Db.GetTable<ViewLancamentoCaixa>();
            Table<ContaContabil> contas = Db.GetTable<ContaContabil>();

            // Postings with no cost center are dropped by the first condition before the cast to
            // int is evaluated. The join keeps only postings whose account exists in
            // ContaContabil.
            var query = from lancamento in lancamentos
                        join conta in contas on lancamento.IdContaContabil equals conta.Id
                        where (lancamento.IdCentroDeCusto != null)
                        && (idsEmpresas.Contains(lancamento.IdEmpresa))
                        && (idsCentrosDeCustos.Contains((int)lancamento.IdCentroDeCusto))
                        && (lancamento.DataReferencia >= dataInicial)
                        && (lancamento.DataReferencia <= dataFinal)
                        group lancamento by new
                        {
                            // The key holds only the month number, not the year. If the range
                            // spans years, January 2023 and January 2024 fall in the same group
                            // with Mes = 1.
                            lancamento.IdContaContabil,
                            lancamento.DataReferencia.Month,
                            conta.Natureza
                        } into grupo
                        select new MovimentoContabilPorContaEMesDTO
                        {
                            // Each posting adds ValorEntrada when it is present, or else
                            // ValorSaida, and both count as positive. Example: a posting with
                            // entrada 100 and another with saida 40 give Valor 140.
                            IdConta = grupo.Key.IdContaContabil,
                            Mes = grupo.Key.Month,
                            Valor = grupo.Sum(l => l.ValorEntrada == null ? (decimal)l.ValorSaida : (decimal)l.ValorEntrada)
                        };

            return query.ToList();
        }

        /// <summary>
        /// Projects only the header fields and runs the query at once through ToList.
        /// </summary>
        private List<OrcamentoProxy> montaOrcamentosProxy(IQueryable<OrcamentoEntity> orcamentos)
        {
            var query = from orcamento in orcamentos.OrderBy(orcamento => orcamento.Numero).ThenBy(orcamento => orcamento.Versao)
                        select new OrcamentoProxy
                        {
                            DataFinal = orcamento.DataFinal,
                            DataInicial = orcamento.DataInicial,
                            Id = orcamento.Id,
                            Numero = orcamento.Numero,
                            Titulo = orcamento.Titulo,
                            Versao = orcamento.Versao
                        };

            return query.ToList();
        }

        /// <summary>
        /// Returns a deferred, sorted query that carries Abrangencia as well as the fields the
        /// proxy has. No child data is filled in here.
        /// </summary>
        private IQueryable<Orcamento> montaOrcamentos(IQueryable<OrcamentoEntity> queryOrcamentos)
        {
            var orcamentos = from orcamento in queryOrcamentos.OrderBy(orcamento => orcamento.Numero).ThenBy(orcamento => orcamento.Versao)
                             select new Orcamento
                             {
                                 Abrangencia = orcamento.Abrangencia,
                                 DataFinal = orcamento.DataFinal,
                                 DataInicial = orcamento.DataInicial,
                                 Id = orcamento.Id,
                                 Numero = orcamento.Numero,
                                 Titulo = orcamento.Titulo,
                                 Versao = orcamento.Versao
                             };

            return orcamentos;
        }

        /// <summary>
        /// Id 0 means a new budget. With Numero 0 the budget gets the next number and version 1.
        /// With a number but Versao 0 it gets the next version of that number. When both are set
        /// they are inserted as given. Example: with numbers up to 5 in the table, a new budget
        /// gets 6/1. With Numero 3 whose versions are 1 and 2, it gets 3/3.
        /// </summary>
        private void salvaOrcamento(Orcamento orcamento)
        {
            try
            {
                OrcamentoEntity entity;

                if (orcamento.Id == 0)
                {
                    if (orcamento.Numero == 0)
                    {
                        orcamento.Numero = obtemProximoNumero();
                        orcamento.Versao = 1;
                    }
                    else if (orcamento.Versao == 0)
                        orcamento.Versao = obtemProximaVersao(orcamento.Numero);

                    entity = new OrcamentoEntity();
                    new OrcamentoAdapter().Adapta(orcamento, entity);
                    Db.GetTable<OrcamentoEntity>().InsertOnSubmit(entity);
                }
                else
                {
                    // For an existing budget the tracked entity is loaded and overwritten by the
                    // adapter, so SubmitChanges sends an UPDATE.
                    entity = Db.GetTable<OrcamentoEntity>().Cast<OrcamentoEntity>().Where(o => o.Id == orcamento.Id).FirstOrDefault();

                    if (entity == null)
                        throw new Exception(String.Format("Orçamento {0} não encontrado!", orcamento.Id));

                    new OrcamentoAdapter().Adapta(orcamento, entity);
                }

                Db.SubmitChanges();

                // Copies the generated Id and TimeStamp back, so the later save steps and the
                // caller see the stored values.
                orcamento.Id = entity.Id;
                orcamento.TimeStamp = entity.TimeStamp;
            }
            catch (Exception e)
            {
                // A duplicate number and version pair violates ORCAMENTO_UK01 and becomes a
                // readable message. `throw;` rethrows every other exception with its stack kept.
                if (e.Message.ToUpper().Contains("ORCAMENTO_UK01"))
                    throw new Exception("Versão já existe!");

                throw;
            }
        }

        /// <summary>
        /// Makes the stored allocations match the in-memory list. Matching rows are updated, new
        /// ones are inserted, and stored rows left unmatched are deleted.
        /// </summary>
        private void salvaVerbas(Orcamento orcamento)
        {
            try
            {
                // Allocations with no account or a zero total are not saved. If such an allocation
                // already exists in the database, it stays unmatched and is deleted below.
                List<Orcamento.Verba> verbasParaSalvar = orcamento.Verbas
                    .Where(v => v.IdConta > 0 && v.ValorTotal != 0)
                    .OrderBy(v => v.Id).ToList();

                Dictionary<int, VerbaDeOrcamentoEntity> verbasDoBanco = Db.GetTable<VerbaDeOrcamentoEntity>()
                    .Where(e => e.IdOrcamento == orcamento.Id)
                    .ToDictionary(e => e.Id);

                List<VerbaDeOrcamentoEntity> entities = new List<VerbaDeOrcamentoEntity>();
                VerbaDeOrcamentoEntity entity;

                foreach (Orcamento.Verba verba in verbasParaSalvar)
                {
                    // Removing a matched row from the dictionary is what marks it as kept. If two
                    // allocations share an existing Id, the second finds no entry and is inserted
                    // as a new row.
                    if (verbasDoBanco.ContainsKey(verba.Id))
                    {
                        entity = verbasDoBanco[verba.Id];
                        verbasDoBanco.Remove(verba.Id);
                    }
                    else
                    {
                        entity = new VerbaDeOrcamentoEntity();
                        Db.GetTable<VerbaDeOrcamentoEntity>().InsertOnSubmit(entity);
                    }

                    new OrcamentoAdapter().Adapta(orcamento.Id, verba, entity);

                    // entities grows in step with verbasParaSalvar, so index i refers to the same
                    // allocation in both lists. The copy-back loop below depends on this.
                    entities.Add(entity);
                }

                // Whatever is still in the dictionary had no match in memory.
                if (verbasDoBanco.Count > 0)
                    Db.GetTable<VerbaDeOrcamentoEntity>().DeleteAllOnSubmit(verbasDoBanco.Values);

                Db.SubmitChanges();

                // Writes generated Ids and TimeStamps back, so that saving again updates these
                // rows instead of inserting them.
                for (int i = 0; i < verbasParaSalvar.Count; i++)
                {
                    verbasParaSalvar[i].Id = entities[i].Id;
                    verbasParaSalvar[i].TimeStamp = entities[i].TimeStamp;
                }
            }
            catch (Exception e)
            {
                // FK01 means the budget row is missing, and FK02 means the account is missing.
                if (e.Message.ToUpper().Contains("VERBADEORCAMENTO_FK01"))
                    throw new Exception(String.Format("Orçamento {0} não encontrado!", orcamento.Id));

                if (e.Message.ToUpper().Contains("VERBADEORCAMENTO_FK02"))
                    throw new Exception("Conta contábil inexistente!");

                throw;
            }
        }

        /// <summary>
        /// Makes the stored company links match orcamento.IdsEmpresas. Example: stored {1,2} and
        /// list {2,3} insert 3 and delete 1, and 2 is left alone.
        /// </summary>
        private void salvaRelacaoOrcamentoEmpresa(Orcamento orcamento)
        {
            try
            {
                // Keyed by IdEmpresa, so two stored rows for the same company make ToDictionary
                // throw. That exception is rethrown by the catch below.
                Dictionary<int, RelacaoOrcamentoEmpresaEntity> relacoesDoBanco = Db.GetTable<RelacaoOrcamentoEmpresaEntity>()
                    .Where(r => r.IdOrcamento == orcamento.Id)
                    .ToDictionary(r => r.IdEmpresa);

                RelacaoOrcamentoEmpresaEntity entity;
                foreach (int idEmpresa in orcamento.IdsEmpresas)
                {
                    if (!relacoesDoBanco.ContainsKey(idEmpresa))
                    {
                        entity = new RelacaoOrcamentoEmpresaEntity();
                        entity.IdEmpresa = idEmpresa;
                        entity.IdOrcamento = orcamento.Id;
                        Db.GetTable<RelacaoOrcamentoEmpresaEntity>().InsertOnSubmit(entity);
                    }
                }

                // Also throws on duplicate ids in the list. By then inserts may already be queued,
                // but nothing has been submitted yet.
                Dictionary<int, int> ids = orcamento.IdsEmpresas.ToDictionary(id => id);
                foreach (RelacaoOrcamentoEmpresaEntity relacao in relacoesDoBanco.Values)
                {
                    if (!ids.ContainsKey(relacao.IdEmpresa))
                        Db.GetTable<RelacaoOrcamentoEmpresaEntity>().DeleteOnSubmit(relacao);
                }

                Db.SubmitChanges();
            }
            catch (Exception e)
            {
                // Constraint names are found by searching the upper-cased message. Unknown errors
                // are rethrown unchanged.
                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOEMPRESA_UK01"))
                    throw new Exception("Empresa já relacionada ao orçamento!");

                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOEMPRESA_FK01"))
                    throw new Exception("Orçamento não cadastrado!");

                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOEMPRESA_FK02"))
                    throw new Exception("Empresa não cadastrada!");

                throw;
            }
        }

        /// <summary>
        /// Same sync pattern as the company links, keyed by IdUnidade and
        /// orcamento.IdsUnidadesDeNegocio.
        /// </summary>
        private void salvaRelacaoOrcamentoUnidadeDeNegocio(Orcamento orcamento)
        {
            try
            {
                Dictionary<int, RelacaoOrcamentoUnidadeDeNegocioEntity> relacoesDoBanco = Db.GetTable<RelacaoOrcamentoUnidadeDeNegocioEntity>()
                    .Where(r => r.IdOrcamento == orcamento.Id)
                    .ToDictionary(r => r.IdUnidade);

                RelacaoOrcamentoUnidadeDeNegocioEntity entity;
                foreach (int idUnidade in orcamento.IdsUnidadesDeNegocio)
                {
                    if (!relacoesDoBanco.ContainsKey(idUnidade))
                    {
                        entity = new RelacaoOrcamentoUnidadeDeNegocioEntity();
                        entity.IdUnidade = idUnidade;
                        entity.IdOrcamento = orcamento.Id;
                        Db.GetTable<RelacaoOrcamentoUnidadeDeNegocioEntity>().InsertOnSubmit(entity);
                    }
                }

                Dictionary<int, int> ids = orcamento.IdsUnidadesDeNegocio.ToDictionary(id => id);
                foreach (RelacaoOrcamentoUnidadeDeNegocioEntity relacao in relacoesDoBanco.Values)
                {
                    if (!ids.ContainsKey(relacao.IdUnidade))
                        Db.GetTable<RelacaoOrcamentoUnidadeDeNegocioEntity>().DeleteOnSubmit(relacao);
                }

                Db.SubmitChanges();
            }
            catch (Exception e)
            {
                // UK01 is a duplicate link. FK01 and FK02 mean the budget or the unit is missing.
                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOUNIDADEDENEGOCIO_UK01"))
                    throw new Exception("Unidade de negócio já relacionada ao orçamento!");

                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOUNIDADEDENEGOCIO_FK01"))
                    throw new Exception("Orçamento não cadastrado!");

                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOUNIDADEDENEGOCIO_FK02"))
                    throw new Exception("Unidade de negócio não cadastrada!");

                throw;
            }
        }

        /// <summary>
        /// Same sync pattern as the company links, keyed by IdCentro and
        /// orcamento.IdsCentrosDeCustos.
        /// </summary>
        private void salvaRelacaoOrcamentoCentroDeCusto(Orcamento orcamento)
        {
            try
            {
                Dictionary<int, RelacaoOrcamentoCentroDeCustoEntity> relacoesDoBanco = Db.GetTable<RelacaoOrcamentoCentroDeCustoEntity>()
                    .Where(r => r.IdOrcamento == orcamento.Id)
                    .ToDictionary(r => r.IdCentro);

                RelacaoOrcamentoCentroDeCustoEntity entity;
                foreach (int idCentro in orcamento.IdsCentrosDeCustos)
                {
                    if (!relacoesDoBanco.ContainsKey(idCentro))
                    {
                        entity = new RelacaoOrcamentoCentroDeCustoEntity();
                        entity.IdCentro = idCentro;
                        entity.IdOrcamento = orcamento.Id;
                        Db.GetTable<RelacaoOrcamentoCentroDeCustoEntity>().InsertOnSubmit(entity);
                    }
                }

                Dictionary<int, int> ids = orcamento.IdsCentrosDeCustos.ToDictionary(id => id);
                foreach (RelacaoOrcamentoCentroDeCustoEntity relacao in relacoesDoBanco.Values)
                {
                    if (!ids.ContainsKey(relacao.IdCentro))
                        Db.GetTable<RelacaoOrcamentoCentroDeCustoEntity>().DeleteOnSubmit(relacao);
                }

                Db.SubmitChanges();
            }
            catch (Exception e)
            {
                // UK01 is a duplicate link. FK01 and FK02 mean the budget or the cost center is
                // missing.
                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOCENTRODECUSTO_UK01"))
                    throw new Exception("Centro de custos já relacionado ao orçamento!");

                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOCENTRODECUSTO_FK01"))
                    throw new Exception("Orçamento não cadastrado!");

                if (e.Message.ToUpper().Contains("RELACAOORCAMENTOCENTRODECUSTO_FK02"))
                    throw new Exception("Centro de custos não cadastrado!");

                throw;
            }
        }

        /// <summary>
        /// Returns the highest Numero plus one. Any exception yields 1, including the one Max
        /// raises over an empty table, which is how the first budget gets number 1.
        /// </summary>
        private int obtemProximoNumero()
        {
            try
            {
                return Db.GetTable<OrcamentoEntity>().Select(o => o.Numero).Max() + 1;
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns the highest Versao for this Numero plus one, or 1 when Max throws because the
        /// number has no rows. Example: versions 1 and 4 give 5.
        /// </summary>
        private int obtemProximaVersao(int numero)
        {
            try
            {
                return Db.GetTable<OrcamentoEntity>().Where(o => o.Numero == numero).Select(o => o.Versao).Max() + 1;
            }
            catch
            {
                return 1;
            }
        }
    }
}
