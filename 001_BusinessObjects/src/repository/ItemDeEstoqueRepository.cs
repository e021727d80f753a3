/*
 * Serves stock-item reads mostly from a per-database in-memory cache of business objects, and
 * writes changes through to the database with DataContext-style calls. The cache property finds
 * the cache context for the current connection's database and, on first access, fills it by
 * loading every row through montaCache and montaItens. Most list and lookup methods just filter or
 * sort that cached list. ListaRacoes and ListaProdutosNaoAgricolas join tables in the database
 * instead. SalvaItem and ExcluiItem submit first and only then update or remove the cached entry,
 * turning constraint-name fragments in error messages into user-facing messages.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.cache;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

#endregion

namespace BusinessObjects.repository
{
    public class ItemDeEstoqueRepository : RepositoryBase, IItemDeEstoqueRepository
    {
        /// <summary>
        /// The context is keyed by Db.Connection.Database, so each database keeps its own cache;
        /// the ?? assignment builds it only while ItensDeEstoque is null, so the first reader pays
        /// for loading the whole table.
        /// </summary>
        private ItemDeEstoqueCache cache
        {
            get
            {
                var context = CacheProvider.RecuperaCache(Db.Connection.Database);

                return context.ItensDeEstoque ?? (context.ItensDeEstoque = montaCache());
            }
        }

        #region public

        public List<ItemDeEstoqueBO> ListaItens()
        {
            var itens = cache.Itens.OrderBy(item => item.Nome);

            return itens.ToList();
        }

        /// <summary>
        /// Results keep cache order and are not sorted; duplicate ids do not duplicate results, and
        /// ids is enumerated once per cached item, so a lazy sequence is re-evaluated each time.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaItens(IEnumerable<int> ids)
        {
            var itens = cache.Itens.Where(item => ids.Contains(item.Id));

            return itens.ToList();
        }

        /// <summary>
        /// Queries the database, not the cache: an item qualifies when a formula points at it with
        /// an activation date and no inactivation date; with two such formulas the join returns the
        /// item twice.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaRacoes()
        {
            var itemDeEstoqueTable = Db.GetTable<ItemDeEstoque>();
            var formulaDeRacaoTable = Db.GetTable<FormulaDeRacao>();

            var query = from item in itemDeEstoqueTable
                        join formula in formulaDeRacaoTable on item.Id equals formula.IdProduto
                        where formula.DataDaAtivacao != null && formula.DataDaInativacao == null
                        select item;
            
            List<ItemDeEstoqueBO> itens = montaItens(query.OrderBy(i => i.Nome));

            return itens;
        }

        public List<ItemDeEstoqueBO> ListaIngredientesDeRacoes()
        {
            // The group id comes from a system parameter read as an int, then the cached group
            // filter does the rest.
            var idGrupoDeEstoque = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_GRUPO_DE_ESTOQUE_INGREDIENTES");

            return ListaItensDoGrupo(idGrupoDeEstoque);
        }

        public List<ItemDeEstoqueBO> ListaProdutosNaoAgricolas()
        {
            var itemDeEstoqueTable = Db.GetTable<ItemDeEstoque>();
            var centroDeCustoTable = Db.GetTable<CentroDeCusto>();

            // Only ids are read from the database; the business objects come from the cache
            // through ListaItens, so several cost centres on one item still yield it once.
            var query = from item in itemDeEstoqueTable
                        join centroDeCusto in centroDeCustoTable on item.Id equals centroDeCusto.IdItemDeEstoque
                        select item.Id;

            var itens = query.ToList();

            return ListaItens(itens).OrderBy(i => i.Nome).ToList();
        }

        public List<ItemDeEstoqueBO> ListaItensDoGrupo(int idGrupo)
        {
            var itens = cache.Itens.Where(item => item.IdGrupo == idGrupo).OrderBy(item => item.Nome);

            return itens.ToList();
        }

        public List<ItemDeEstoqueBO> ListaItensPeloGTIN(string[] gtins)
        {
            var itens = cache.Itens.Where(i => gtins.Contains(i.GTIN));

            return itens.ToList();
        }

        public List<ItemDeEstoqueBO> ListaItensDosGrupos(IEnumerable<int> idsGrupos)
        {
            var itens = cache.Itens.Where(item => idsGrupos.Contains(item.IdGrupo)).OrderBy(item => item.Nome);

            return itens.ToList();
        }

        /// <summary>
        /// Unlike the group filters, this result is not ordered by Nome.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaItensRelacionadosACultura(int idCultura)
        {
            var itens = cache.Itens.Where(item => item.IdCultura == idCultura);

            return itens.ToList();
        }

        public ItemDeEstoqueBO ConsultaItem(int idItem)
        {
            // Returns null for an unknown id instead of letting the dictionary indexer throw.
            if (!cache.ItensPorId.ContainsKey(idItem))
            {
                return null;
            }

            return cache.ItensPorId[idItem];
        }

        public ItemDeEstoqueBO ConsultaItemPeloGTIN(string gtin)
        {
            // The null check keeps items without a GTIN from matching, so a null gtin finds
            // nothing and returns null; with several matches the first in cache order wins.
            var itens = cache.Itens.Where(i => (i.GTIN != null) && (i.GTIN == gtin));

            return itens.FirstOrDefault();
        }

        public void SalvaItem(ItemDeEstoqueBO item)
        {
            try
            {
                // GTIN uniqueness is checked against the cache before any database work; an item
                // keeping its own GTIN passes because the ids are equal.
                if (!string.IsNullOrEmpty(item.GTIN))
                {
                    var itemComGTIN = ConsultaItemPeloGTIN(item.GTIN);

                    if ((itemComGTIN != null) && (itemComGTIN.Id != item.Id))
                    {
                        throw new Exception("GTIN já cadastrado!");
                    }
                }

                // Id 0 marks a new row; the generated Id and TimeStamp are copied back after
                // SubmitChanges so both the caller's object and the cache hold database values.
                if (item.Id == 0)
                {
                    var nova = new ItemDeEstoque();

                    new ItemDeEstoqueAdapter().Adapta(item, nova);

                    var linhasDeEstoque = Db.GetTable<ItemDeEstoque>();

                    linhasDeEstoque.InsertOnSubmit(nova);

                    Db.SubmitChanges();

                    item.Id = nova.Id;
                    item.TimeStamp = nova.TimeStamp;

                    cache.Atualiza(item);
                }
                else
                {
                    // The update loads the tracked row, copies the fields onto it with the adapter
                    // and submits, then takes the new TimeStamp.
                    var existente = Db.GetTable<ItemDeEstoque>().Cast<ItemDeEstoque>().FirstOrDefault(i => i.Id == item.Id);

                    if (existente == null)
                    {
                        throw new Exception(string.Format("Item {0} não encontrado!", item.Id));
                    }

                    new ItemDeEstoqueAdapter().Adapta(item, existente);

                    Db.SubmitChanges();

                    item.TimeStamp = existente.TimeStamp;

                    cache.Atualiza(item);
                }
            }
            catch (Exception e)
            {
                // Errors are classified by searching the uppercased message: _UK01 means a
                // duplicate item, _FK01 to _FK04 a missing group, unit, culture or stock type.
                // Exceptions raised inside the try, such as the GTIN or not-found ones, pass
                // through here too and are rethrown unchanged unless their text contains one of
                // these fragments.
                if (e.Message.ToUpper().Contains("_UK01"))
                {
                    throw new Exception("Item já cadastrado!");
                }

                if (e.Message.ToUpper().Contains("_FK01"))
                {
                    throw new Exception("Grupo não encontrado!");
                }

                if (e.Message.ToUpper().Contains("_FK02"))
                {
                    throw new Exception("Unidade de medida não encontrada!");
                }

                if (e.Message.ToUpper().Contains("_FK03"))
                {
                    throw new Exception("Cultura não encontrada!");
                }

                if (e.Message.ToUpper().Contains("_FK04"))
                {
                    throw new Exception("Tipo de estoque não encontrado!");
                }

                throw;
            }
        }

        public void ExcluiItem(int idItem)
        {
            try
            {
                var existente = Db.GetTable<ItemDeEstoque>().Cast<ItemDeEstoque>().FirstOrDefault(i => i.Id == idItem);

                if (existente == null)
                {
                    throw new Exception(string.Format("Item {0} não encontrado!", idItem));
                }

                Db.GetTable<ItemDeEstoque>().DeleteOnSubmit(existente);

                Db.SubmitChanges();


                // The cache entry is removed only after a successful submit, so a failed delete
                // leaves the cache as it was.
                cache.Exclui(idItem);
            }
            catch (Exception e)
            {
                // Any message with a foreign-key fragment is reported as other records depending
                // on this item.
                if (e.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Há outros cadastros que dependem desse item. Exclusão não permitida!");
                }

                throw;
            }
        }

        #endregion public

        #region private

        /// <summary>
        /// Projects each row into a business object, deriving Tipo from IdTipo, and materializes
        /// the list with ToList.
        /// </summary>
        private List<ItemDeEstoqueBO> montaItens(IQueryable<ItemDeEstoque> queryBase)
        {
            IQueryable<ItemDeEstoqueBO> query = from item in queryBase
                select new ItemDeEstoqueBO
                {
                    Aplicacao = item.Aplicacao,
                    Ativo = item.Ativo,
                    Codigo = item.Codigo,
                    DeduzirDescontos = item.DeduzirDescontos,
                    ExigeRequisicao = item.ExigeRequisicao,
                    GTIN = item.GTIN,
                    Id = item.Id,
                    IdCultura = item.IdCultura,
                    IdGrupo = item.IdGrupo,
                    IdTipo = item.IdTipo,
                    IdUnidade = item.IdUnidade,
                    Nome = item.Nome,
                    ReferenciaAlternativa = item.ReferenciaAlternativa,
                    Tipo = Domain.vo.TipoDeEstoque.Tipo(item.IdTipo),
                    ControlarEstoquePorLote = item.ControlarEstoquePorLote,
                    PesagemHabilitada = item.PesagemHabilitada,
                    PesagemObrigatoria = item.PesagemObrigatoria,
                    PrecoReferenciaDescontoFrete = item.PrecoReferenciaDescontoFrete,
                    TimeStamp = item.TimeStamp
                };
            
            return query.ToList();
        }

        /// <summary>
        /// Loads every row without filtering, inactive ones included, so every cached read can
        /// return items whose Ativo is false.
        /// </summary>
        private ItemDeEstoqueCache montaCache()
        {
            var tabelaDeItensDeEstoque = Db.GetTable<ItemDeEstoque>();

            var queryBase = from item in tabelaDeItensDeEstoque
                            select item;

            var itens = montaItens(queryBase);

            return new ItemDeEstoqueCache(itens);            
        }

        #endregion private
    }
}
