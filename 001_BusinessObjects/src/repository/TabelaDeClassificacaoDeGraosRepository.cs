/*
 * Reads and saves grain classification tables together with their variables, parameters and
 * deductions. Reads start from QueryTabelasDTO, the table joined with its crop and ordered by
 * name, and anexaVariaveis then loads the variables, parameters and deductions of every listed
 * table in three queries and hangs them on each table by id. SalvaTabela writes top-down, so each
 * level gets the generated Ids of the level above, and deletes leftovers bottom-up. ExcluiTabela
 * deletes bottom-up in separate submits. All work goes through the Db context, and each
 * SubmitChanges sends everything queued on it since the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;
using Domain.proxy;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Grain classification tables: the table, its variables (in sequence), the tolerance and
    /// discount parameters of each variable and the deductions of one variable from another.
    /// </summary>
    public class TabelaDeClassificacaoDeGraosRepository : RepositoryBase, ITabelaDeClassificacaoDeGraosRepository
    {
        /// <summary>
        /// The inner join with Cultura drops any table whose crop id has no Cultura row from every
        /// listing and lookup. The query is deferred, so filters added by callers run in the
        /// database.
        /// </summary>
        private IQueryable<TabelaDeClassificacaoDeGraosDTO> QueryTabelasDTO
        {
            get
            {
                return from tabela in Db.GetTable<TabelaDeClassificacaoDeGraosEntity>()
                       join cultura in Db.GetTable<Cultura>() on tabela.IdCultura equals cultura.Id
                       orderby tabela.Nome
                       select new TabelaDeClassificacaoDeGraosDTO
                       {
                           Id = tabela.Id,
                           TimeStamp = tabela.TimeStamp,
                           IdCultura = tabela.IdCultura,
                           Nome = tabela.Nome,
                           Ativa = tabela.Ativa,
                           NomeDaCultura = cultura.Nome
                       };
            }
        }

        /// <summary>
        /// Tables only, without variables; each row is copied by the adapter into a new proxy.
        /// </summary>
        public List<TabelaDeClassificacaoDeGraosProxy> ListaTabelasProxy()
        {
            var adapter = new TabelaDeClassificacaoDeGraosAdapter();

            // The rows are fetched first, then copied one by one into proxies in memory.
            return QueryTabelasDTO.ToList().Select(dto =>
            {
                var proxy = new TabelaDeClassificacaoDeGraosProxy();
                adapter.Adapta(dto, proxy);
                return proxy;
            }).ToList();
        }

        /// <summary>
        /// Every table, each with its variables, parameters and deductions attached.
        /// </summary>
        public List<TabelaDeClassificacaoDeGraosDTO> ListaTabelasDTO()
        {
            var tabelas = QueryTabelasDTO.ToList();
            anexaVariaveis(tabelas);
            return tabelas;
        }

        /// <summary>
        /// Null when no table has this id.
        /// </summary>
        public TabelaDeClassificacaoDeGraosDTO ConsultaTabela(int idTabela)
        {
            // The id filter runs in the database, so the list holds zero or one table;
            // anexaVariaveis takes a list, so the same loader serves single and full reads.
            var tabelas = QueryTabelasDTO.Where(t => t.Id == idTabela).ToList();
            anexaVariaveis(tabelas);
            return tabelas.FirstOrDefault();
        }

        /// <summary>
        /// Saves the table and then its variables, parameters and deductions: existing rows are
        /// updated, new ones inserted and the ones no longer in the table deleted. Each level gets
        /// the Ids of the level above; a deduction finds the variable it deducts by name.
        /// </summary>
        public void SalvaTabela(TabelaDeClassificacaoDeGraosBO tabela)
        {
            var adapter = new TabelaDeClassificacaoDeGraosAdapter();

            TabelaDeClassificacaoDeGraosEntity tabelaEntity;

            // Id 0 marks a new table; any other Id must match a stored row, otherwise an exception
            // is thrown before anything is written.
            if (tabela.Id == 0)
            {
                tabelaEntity = new TabelaDeClassificacaoDeGraosEntity();
                adapter.Adapta(tabela, tabelaEntity);
                Db.GetTable<TabelaDeClassificacaoDeGraosEntity>().InsertOnSubmit(tabelaEntity);
            }
            else
            {
                tabelaEntity = Db.GetTable<TabelaDeClassificacaoDeGraosEntity>().Where(t => t.Id == tabela.Id).FirstOrDefault();

                if (tabelaEntity == null)
                    throw new Exception(String.Format("Tabela {0} não encontrada!", tabela.Id));

                adapter.Adapta(tabela, tabelaEntity);
            }

            // This first submit gives a new table its generated Id, which the variables need at
            // once.
            Db.SubmitChanges();

            tabela.Id = tabelaEntity.Id;
            tabela.TimeStamp = tabelaEntity.TimeStamp;

            // Stored variables of the table keyed by Id. Each one matched below is removed from
            // the dictionary, so what is left at the end is the set of variables to delete.
            var variaveis = Db.GetTable<VariavelDeClassificacaoDeGraosEntity>().Where(v => v.IdTabela == tabela.Id).ToDictionary(v => v.Id);
            var idsVariaveisExistentes = variaveis.Keys.ToList();
            // Parameters of all stored variables, including those of variables about to go;
            // unmatched ones stay in the dictionary and are deleted at the end.
            var parametros = Db.GetTable<ParametroDeClassificacaoDeGraos>().Where(p => idsVariaveisExistentes.Contains(p.IdVariavel)).ToDictionary(p => p.Id);
            // Every stored deduction whose own variable belongs to this table; all of them are
            // replaced below.
            var deducoes = Db.GetTable<DeducaoDeBaseDeClassificaoDeGraosEntity>().Where(d => idsVariaveisExistentes.Contains(d.IdVariavel)).ToList();

            // Variables first, so that parameters and deductions can point to their Ids.
            foreach (var variavel in tabela.Variaveis)
            {
                variavel.IdTabela = tabela.Id;

                VariavelDeClassificacaoDeGraosEntity variavelEntity;

                // A variable is updated only when its Id is one of this table's stored variables.
                // Any other Id, for example 57 belonging to another table, takes the insert
                // branch, where Id is reset to 0 so the database assigns a new one.
                if (variavel.Id != 0 && variaveis.ContainsKey(variavel.Id))
                {
                    variavelEntity = variaveis[variavel.Id];
                    variaveis.Remove(variavel.Id);
                    adapter.Adapta(variavel, variavelEntity);
                }
                else
                {
                    variavelEntity = new VariavelDeClassificacaoDeGraosEntity();
                    adapter.Adapta(variavel, variavelEntity);
                    variavelEntity.Id = 0;
                    Db.GetTable<VariavelDeClassificacaoDeGraosEntity>().InsertOnSubmit(variavelEntity);
                }

                // Submitted per variable so its Id is known before parameters and deductions refer
                // to it.
                Db.SubmitChanges();

                variavel.Id = variavelEntity.Id;
                variavel.TimeStamp = variavelEntity.TimeStamp;
            }

            // Second pass, run only after every variable has its Id. Parameters are queued here
            // and written by the submit at the end.
            foreach (var variavel in tabela.Variaveis)
            {
                foreach (var parametro in variavel.Parametros)
                {
                    parametro.IdVariavel = variavel.Id;
                    parametro.IdTabela = tabela.Id;

                    ParametroDeClassificacaoDeGraos parametroEntity;

                    // Same matching rule as for variables: only Ids among the stored parameters of
                    // this table's variables are updated.
                    if (parametro.Id != 0 && parametros.ContainsKey(parametro.Id))
                    {
                        parametroEntity = parametros[parametro.Id];
                        parametros.Remove(parametro.Id);
                        adapter.Adapta(parametro, parametroEntity);
                    }
                    else
                    {
                        parametroEntity = new ParametroDeClassificacaoDeGraos();
                        adapter.Adapta(parametro, parametroEntity);
                        parametroEntity.Id = 0;
                        Db.GetTable<ParametroDeClassificacaoDeGraos>().InsertOnSubmit(parametroEntity);
                    }
                }
            }

            // Deductions only hold the two variable ids, so they are written again as they are
            // now; the deducted variable is found by name among the table's variables.
            Db.GetTable<DeducaoDeBaseDeClassificaoDeGraosEntity>().DeleteAllOnSubmit(deducoes);

            foreach (var variavel in tabela.Variaveis)
            {
                foreach (var deducao in variavel.Deducoes)
                {
                    // After the first pass variavel.Id is the stored Id, also for variables
                    // inserted in this save.
                    deducao.IdVariavel = variavel.Id;

                    // If several variables share the name, the last in the list wins; if none has
                    // it, the deduction keeps the IdVariavelDeducao it already had.
                    var variavelDeducao = tabela.Variaveis.LastOrDefault(v => v.Nome == deducao.NomeVariavelDeducao);
                    if (variavelDeducao != null)
                        deducao.IdVariavelDeducao = variavelDeducao.Id;

                    // Only the two variable ids are carried over, so each save writes the
                    // deductions as new rows with new Ids.
                    Db.GetTable<DeducaoDeBaseDeClassificaoDeGraosEntity>().InsertOnSubmit(new DeducaoDeBaseDeClassificaoDeGraosEntity
                    {
                        IdVariavel = deducao.IdVariavel,
                        IdVariavelDeducao = deducao.IdVariavelDeducao
                    });
                }
            }

            // What is left in the dictionaries is no longer in the table.
            Db.GetTable<ParametroDeClassificacaoDeGraos>().DeleteAllOnSubmit(parametros.Values);
            // One submit writes the parameter inserts, updates and deletes together with the
            // deletion of the old deductions and the insertion of the new ones.
            Db.SubmitChanges();

            // Leftover variables are deleted last, in their own submit, after the one that removed
            // their parameters and the old deductions.
            Db.GetTable<VariavelDeClassificacaoDeGraosEntity>().DeleteAllOnSubmit(variaveis.Values);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Throws if the table is missing, before anything is deleted; otherwise deletes in three
        /// submits: deductions and parameters, then variables, then the table.
        /// </summary>
        public void ExcluiTabela(int idTabela)
        {
            var tabela = Db.GetTable<TabelaDeClassificacaoDeGraosEntity>().Where(t => t.Id == idTabela).FirstOrDefault();

            if (tabela == null)
                throw new Exception(String.Format("Tabela {0} não encontrada!", idTabela));

            var idsVariaveis = Db.GetTable<VariavelDeClassificacaoDeGraosEntity>().Where(v => v.IdTabela == idTabela).Select(v => v.Id).ToList();

            // A deduction is removed when either of its two variables belongs to this table.
            Db.GetTable<DeducaoDeBaseDeClassificaoDeGraosEntity>().DeleteAllOnSubmit(
                Db.GetTable<DeducaoDeBaseDeClassificaoDeGraosEntity>().Where(d => idsVariaveis.Contains(d.IdVariavel) || idsVariaveis.Contains(d.IdVariavelDeducao)).ToList());
            Db.GetTable<ParametroDeClassificacaoDeGraos>().DeleteAllOnSubmit(
                Db.GetTable<ParametroDeClassificacaoDeGraos>().Where(p => idsVariaveis.Contains(p.IdVariavel)).ToList());
            Db.SubmitChanges();

            Db.GetTable<VariavelDeClassificacaoDeGraosEntity>().DeleteAllOnSubmit(
                Db.GetTable<VariavelDeClassificacaoDeGraosEntity>().Where(v => v.IdTabela == idTabela).ToList());
            Db.SubmitChanges();

            Db.GetTable<TabelaDeClassificacaoDeGraosEntity>().DeleteOnSubmit(tabela);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Gives each table its variables in sequence, each with its parameters and deductions.
        /// </summary>
        private void anexaVariaveis(List<TabelaDeClassificacaoDeGraosDTO> tabelas)
        {
            // Whatever the number of tables, the loading takes three queries, each filtered by
            // these ids.
            var idsTabelas = tabelas.Select(t => t.Id).ToList();

            // Ordered by table and then sequence; the lookup built later keeps that order, so each
            // table's variables come out by Sequencia.
            var variaveis = (from v in Db.GetTable<VariavelDeClassificacaoDeGraosEntity>()
                             where idsTabelas.Contains(v.IdTabela)
                             orderby v.IdTabela, v.Sequencia
                             select new TabelaDeClassificacaoDeGraosDTO.Variavel
                             {
                                 Id = v.Id,
                                 IdTabela = v.IdTabela,
                                 Sequencia = v.Sequencia,
                                 Nome = v.Nome
                             }).ToList();

            // The join with the variable serves only to filter by table and to fill IdTabela;
            // ordering by tolerance gives each variable its parameters in ascending tolerance.
            var parametros = (from p in Db.GetTable<ParametroDeClassificacaoDeGraos>()
                              join v in Db.GetTable<VariavelDeClassificacaoDeGraosEntity>() on p.IdVariavel equals v.Id
                              where idsTabelas.Contains(v.IdTabela)
                              orderby p.Tolerancia
                              select new TabelaDeClassificacaoDeGraosDTO.Parametro
                              {
                                  Id = p.Id,
                                  IdVariavel = p.IdVariavel,
                                  Tolerancia = p.Tolerancia,
                                  Desconto = p.Desconto,
                                  IdTabela = v.IdTabela
                              }).ToLookup(p => p.IdVariavel);

            // Inner joins on both variables supply both names, and they leave out any deduction
            // whose variable rows are not found.
            var deducoes = (from d in Db.GetTable<DeducaoDeBaseDeClassificaoDeGraosEntity>()
                            join v in Db.GetTable<VariavelDeClassificacaoDeGraosEntity>() on d.IdVariavel equals v.Id
                            join vd in Db.GetTable<VariavelDeClassificacaoDeGraosEntity>() on d.IdVariavelDeducao equals vd.Id
                            where idsTabelas.Contains(v.IdTabela)
                            select new TabelaDeClassificacaoDeGraosDTO.Deducao
                            {
                                Id = d.Id,
                                IdVariavel = d.IdVariavel,
                                IdVariavelDeducao = d.IdVariavelDeducao,
                                NomeVariavel = v.Nome,
                                NomeVariavelDeducao = vd.Nome,
                                IdTabela = v.IdTabela
                            }).ToLookup(d => d.IdVariavel);

            foreach (var variavel in variaveis)
            {
                // A lookup returns an empty sequence for a key it lacks, so every variable gets a
                // list, empty rather than null.
                variavel.Parametros = parametros[variavel.Id].ToList();
                variavel.Deducoes = deducoes[variavel.Id].ToList();
            }

            var variaveisPorTabela = variaveis.ToLookup(v => v.IdTabela);

            foreach (var tabela in tabelas)
            {
                // Likewise a table with no variables gets an empty list.
                tabela.Variaveis = variaveisPorTabela[tabela.Id].ToList();
            }
        }
    }
}
