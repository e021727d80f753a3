/*
 * Reads and writes ledger entry lines (PartidaContabil) through LINQ to SQL, selecting them by
 * entry ids, by entry origin and nature, by account, by company and date range, or by a single id.
 * Every read ends in the private join, which runs the query, fills the display fields from the
 * linked account, cost centre and business unit, and returns a materialised list. Most methods
 * take their data context from WorkingUnit; the overloads that accept one submit or query on the
 * context given. The writes either queue inserts, updates and deletes by each line's State and Id
 * and submit them in one SubmitChanges, or delete and submit directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using Domain.type;
using System.Data.Linq;
using System.Data.Linq.SqlClient;

namespace BusinessObjects.dao
{
    public class PartidaContabilDAO : GenericDAO<PartidaContabil>
    {


        /// <summary>
        /// Contains on the local id list becomes an SQL IN filter, so an empty list returns an
        /// empty list.
        /// </summary>
        public List<PartidaContabil> Lista(List<int> idsLancamentos)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var partidas = from partida in db.GetTable<PartidaContabil>()
                      where idsLancamentos.Contains(partida.IdLancamento)
                      select partida;

            return join(partidas);


        }


        /// <summary>
        /// Takes the context from WorkingUnit and delegates to the overload that accepts one.
        /// </summary>
        public IEnumerable<PartidaContabil> Lista(
          String origem, int idOrigem, String natureza)
        {
            AppDataContext db = WorkingUnit.GetDb();

            return Lista(db, origem,idOrigem,natureza);
        
        }

        public List<PartidaContabil> Lista(AppDataContext db, String origem, int idOrigem, String natureza) {

            // Lines are selected through their parent entry, so only lines whose entry has this
            // origin and origin id qualify; the nature filter applies to the line itself.
            var partidas = from lancamento in db.LancamentosContabeis
                      join partida in db.GetTable<PartidaContabil>()
                          on lancamento.Id equals partida.IdLancamento
                      where lancamento.Origem == origem
                      && lancamento.IdOrigem == idOrigem
                      && partida.Natureza == natureza
                      select partida;


            return join(partidas);
        
        }

        /// <summary>
        /// idConta is matched against the entry's IdOrigem, while idContaContabil filters the
        /// line's own ledger account.
        /// </summary>
        public IEnumerable<PartidaContabil> Lista(
              String origem, int idConta, int idContaContabil, String natureza)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var partidas = from partida in db.GetTable<PartidaContabil>()
                      join lancamento in db.LancamentosContabeis
                          on partida.IdLancamento equals lancamento.Id
                      where lancamento.Origem.Equals(origem)
                         && lancamento.IdOrigem == idConta
                        && partida.Natureza.Equals(natureza)
                        && partida.IdContaContabil == idContaContabil
                      select partida;


            return join(partidas);
        }


        /// <summary>
        /// When the context carries a cache of lines, that cache is filtered in memory instead of
        /// querying the table.
        /// </summary>
        public IEnumerable<PartidaContabil> Lista(AppDataContext db, int idLancamento)
        {
            IEnumerable<PartidaContabil> partidas;
            if (db.PartidasContabeisCache == null)
            {
                partidas = from partida in db.GetTable<PartidaContabil>()
                      where partida.IdLancamento == idLancamento
                      select partida;
            }
            else
            {
                partidas =
                    (from partida in db.PartidasContabeisCache
                     where partida.IdLancamento == idLancamento
                     select partida);

            }
            // AsQueryable wraps either source so it fits join's IQueryable parameter.
            return join(partidas.AsQueryable());
        }



        public List<PartidaContabil> Lista(int idEmpresa, DateTime dataInicial, DateTime dataFinal)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // Both date bounds are inclusive, so an entry dated on dataFinal is included.
            var partidas = from partida in db.GetTable<PartidaContabil>()
                      join lancamento in db.LancamentosContabeis
                          on partida.IdLancamento equals lancamento.Id
                      where lancamento.IdEmpresa == idEmpresa
                      && lancamento.DataReferencia >= dataInicial
                      && lancamento.DataReferencia <= dataFinal
                      select partida;


            return join(partidas);
          }
       
        /// <summary>
        /// Hands each line to the inherited Save with the given context; this method calls no
        /// SubmitChanges itself.
        /// </summary>
        public void Salva(AppDataContext db, List<PartidaContabil> partidas)
        {
            foreach (PartidaContabil partida in partidas)
            {
                Save(db, partida);
            }
        }

        public void Salva(List<PartidaContabil> partidas) {

            try
            {
                AppDataContext db = WorkingUnit.GetDb();
                foreach (PartidaContabil partida in partidas)
                {
                    // A deleted line with Id 0 was never stored, so it is skipped rather than
                    // attached.
                    if (partida.State == State.Deleted)
                    {
                        if (partida.Id > 0)
                        {
                            // Attach is only called when the context is not already tracking the
                            // line, since attaching a tracked entity throws.
                            if (db.GetTable<PartidaContabil>().GetOriginalEntityState(partida) == null)
                                db.GetTable<PartidaContabil>().Attach(partida);
                            db.GetTable<PartidaContabil>().DeleteOnSubmit(partida);

                        }
                    }
                    else if (partida.Id == 0)
                    {
                        // Id 0 marks a new line, so it is queued for insert.
                        db.GetTable<PartidaContabil>().InsertOnSubmit(partida);
                    }
                    else if (db.GetTable<PartidaContabil>().GetOriginalEntityState(partida) == null)
                    {
                        // An untracked line with an Id is attached as modified so its columns are
                        // written on submit; lines the context already tracks rely on its change
                        // tracking.
                        db.GetTable<PartidaContabil>().Attach(partida, true);
                    }
                }


                // All queued inserts, updates and deletes go to the database in this one call, so
                // a failure applies none of them.
                db.SubmitChanges();
                
            }
            catch (Exception e)
            {

                // The message is upper-cased so the constraint name matches regardless of case;
                // this foreign key failure is reported as missing cost centre information.
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK03")) {
                    throw new Exception("Falta a informação de centro de custos!");                
                
                }
                // Any other error is rethrown with its original stack.
                throw;

            }
        
        
        }

        public void Exclui(AppDataContext db, List<PartidaContabil> partidas) {


            foreach (PartidaContabil partida in partidas)
            {
                // Lines with Id 0 have no stored row and are ignored.
                if (partida.Id != 0)
                {
                    if (db.GetTable<PartidaContabil>().GetOriginalEntityState(partida) == null)
                        db.GetTable<PartidaContabil>().Attach(partida, true);
                    db.GetTable<PartidaContabil>().DeleteOnSubmit(partida);
                }
            }

            
            // Submits here, so the deletes are sent immediately, together with anything else
            // pending on the same context.
            db.SubmitChanges();
        }

        public bool Exclui(AppDataContext db, LancamentoContabil lancamento) {
            
            try
            {
                // Deletes every line of the entry by querying them first and queuing each for
                // delete.
                var partidas = from partida in db.GetTable<PartidaContabil>()
                          where partida.IdLancamento == lancamento.Id
                          select partida;
                db.GetTable<PartidaContabil>().DeleteAllOnSubmit(partidas);
                db.SubmitChanges();
                return true;
            }
            catch 
            {
                // Any failure, including one from SubmitChanges, is returned as false and its
                // exception is dropped, so the caller gets no detail.
                return false;
            }
        
        }

        public PartidaContabil Consulta(int idPartida)
        {
            
            AppDataContext db = WorkingUnit.GetDb();
            var partidas = from partida in db.GetTable<PartidaContabil>().Cast<PartidaContabil>()
                      where partida.Id == idPartida
                      select partida;

            // join materialises the matching rows and FirstOrDefault returns null when no line has
            // that id.
            return join(partidas).FirstOrDefault();
        
        }

        /// <summary>
        /// Left joins with the ledger account, cost centre and business unit. Whole rows are
        /// selected and read in memory, because one caller passes lines already in memory. The
        /// debit or credit value follows Natureza ("DEBITO" or "CREDITO").
        /// </summary>
        private List<PartidaContabil> join(IQueryable<PartidaContabil> partidas)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var query = from partida in partidas
                        join conta in db.GetTable<ContaContabil>() on partida.IdContaContabil equals conta.Id into contas
                        from conta in contas.DefaultIfEmpty()
                        join centro in db.GetTable<CentroDeCusto>() on partida.IdCentroDeCusto equals (int?)centro.Id into centros
                        from centro in centros.DefaultIfEmpty()
                        join unidade in db.GetTable<UnidadeDeNegocio>() on partida.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        select new { partida, conta, centro, unidade };

            var lista = new List<PartidaContabil>();
            foreach (var row in query)
            {
                var partida = row.partida;
                if (row.conta != null)
                {
                    partida.CodigoReduzidoDaContaContabil = row.conta.CodigoReduzido;
                    partida.ClassificacaoDaContaContabil = row.conta.Classificacao;
                    partida.ClassificacaoDaContaContabilDeDestino = row.conta.ClassificacaoDestino;
                    partida.NomeDaContaContabil = row.conta.Nome;
                    // With CodigoReduzido 15, Classificacao 1.1 and Nome Caixa, the caption
                    // becomes "1.1 - Caixa" and the code and name "15 - Caixa".
                    partida.CaptionDaContaContabil = String.Format("{0} - {1}", row.conta.Classificacao, row.conta.Nome);
                    partida.CodigoENomeDaContaContabil = String.Format("{0} - {1}", row.conta.CodigoReduzido, row.conta.Nome);
                }
                if (row.centro != null)
                {
                    partida.NomeDoCentroDeCustos = row.centro.Nome;
                    // The cost centre label uses its Id as the code, for example Id 7 and Nome
                    // Vendas giving "7 - Vendas"; the unit label below follows the same pattern.
                    partida.CodigoENomeDoCentroDeCustos = String.Format("{0} - {1}", row.centro.Id, row.centro.Nome);
                }
                if (row.unidade != null)
                {
                    partida.NomeDaUnidadeDeNegocio = row.unidade.Nome;
                    partida.CodigoENomeDaUnidadeDeNegocio = String.Format("{0} - {1}", row.unidade.Id, row.unidade.Nome);
                }
                // The responsibility centre is the cost centre when there is one, else the
                // business unit.
                partida.CodigoENomeDoCentroDeResponsabilidade = partida.CodigoENomeDoCentroDeCustos ?? partida.CodigoENomeDaUnidadeDeNegocio;
                // For a DEBITO line with Valor 100, ValorDebito is 100 and ValorCredito null; a
                // Natureza matching neither value leaves both null.
                partida.ValorDebito = partida.Natureza == "DEBITO" ? partida.Valor : (decimal?)null;
                partida.ValorCredito = partida.Natureza == "CREDITO" ? partida.Valor : (decimal?)null;
                lista.Add(partida);
            }
            return lista;
        }
    }
}
