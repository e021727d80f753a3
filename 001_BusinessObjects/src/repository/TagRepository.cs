/*
 * Reads and writes tags, each holding a list of values and a list of screen associations, and
 * keeps a per-database in-memory cache in step with those writes. Reads come from a cache that is
 * built on first use by loading every tag row, then every value and association row grouped by tag
 * id. Saving writes the tag row first. It then calls PropagaId and reconciles the value and
 * association rows against the database by id. Database errors that mention known key names are
 * rethrown with short messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra;
using Domain.entity;
using Domain.factory;
using Domain.proxy;
using Domain.bo;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public class TagRepository : RepositoryBase
    {
        /// <summary>
        /// Looked up again on every access by the connection's database name, so repositories on
        /// the same database share one TagCache; when the context has none, criaCache builds it and
        /// stores it back.
        /// </summary>
        private BusinessObjects.cache.TagCache cache
        {
            get
            {
                BusinessObjects.cache.CacheContext cacheContext = BusinessObjects.cache.CacheProvider.RecuperaCache(Db.Connection.Database);
                return cacheContext.Tags ?? (cacheContext.Tags = criaCache());
            }
        }

        /// <summary>
        /// Builds new proxies carrying only Id and Nome, ordered by Nome, into a list created here.
        /// </summary>
        public List<TagProxy> ListaTagsProxy()
        {
            IEnumerable<TagProxy> tags =
                from tag in cache.Tags.OrderBy(tag => tag.Nome)
                select new TagProxy()
                {
                    Id = tag.Id,
                    Nome = tag.Nome
                };
            return tags.ToList();
        }

        /// <summary>
        /// Returns the list the cache exposes, with no copying or sorting done here.
        /// </summary>
        public List<TagBO> ListaTags()
        {
            return cache.Tags;
        }

        /// <summary>
        /// An unknown id yields null instead of an exception.
        /// </summary>
        public TagBO ConsultaTag(int idTag)
        {
            if (!cache.TagsPorId.ContainsKey(idTag))
            {
                return null;
            }
            return cache.TagsPorId[idTag];
        }

        public void SalvaTag(TagBO tag)
        {
            // Runs first so a new tag has its generated Id before PropagaId and the child saves,
            // which select existing child rows by tag.Id.
            salvaTag(tag);
            tag.PropagaId();
            salvaValores(tag);
            salvaAssociacoes(tag);
            // Reached only if all three saves succeed, since each of them rethrows its errors.
            cache.Atualiza(tag);
        }

        public void ExcluiTag(int idTag)
        {
            // Reads the row from the database rather than the cache, so a tag missing in the
            // database fails even if it is cached.
            var tag = Db.GetTable<TagEntity>().Cast<TagEntity>()
                .Where(t => t.Id == idTag).FirstOrDefault();
            if (tag == null)
            {
                throw new Exception(string.Format("Tag {0} não encontrada!", idTag));
            }
            Db.GetTable<TagEntity>().DeleteOnSubmit(tag);
            Db.SubmitChanges();
            // The cache entry is removed only after SubmitChanges succeeds.
            cache.Exclui(idTag);
        }

        private BusinessObjects.cache.TagCache criaCache()
        {
            IQueryable<TagBO> tags =
                from t in Db.GetTable<TagEntity>().Cast<TagEntity>()
                select new TagBO()
                {
                    Id = t.Id,
                    Nome = t.Nome,
                    TimeStamp = t.TimeStamp,
                    Valores = new List<TagBO.ValorDeTag>(),
                    Associacoes = new List<TagBO.Associacao>()
                };
            // Every tag starts with empty lists, so a tag with no value or association rows still
            // has non-null Valores and Associacoes.
            List<TagBO> listaTags = tags.ToList();

            var valoresDeTag =
                from v in Db.GetTable<ValorDeTagEntity>().OrderBy(v => v.IdTag).ThenBy(v => v.Valor)
                select new TagBO.ValorDeTag()
                {
                    Id = v.Id,
                    IdTag = v.IdTag,
                    Valor = v.Valor
                };
            // Indexing the lookup with an id that has no rows gives an empty sequence, so the
            // AddRange calls below need no key check. Because of the OrderBy, each tag's Valores
            // end up sorted by Valor, and its Associacoes by Tela.
            var varoresPorTag = valoresDeTag.ToLookup(v => v.IdTag);

            var associacoes =
                from v in Db.GetTable<AssociacaoDeTagEntity>().OrderBy(v => v.IdTag).ThenBy(v => v.Tela)
                select new TagBO.Associacao()
                {
                    Id = v.Id,
                    IdTag = v.IdTag,
                    Obrigatorio = v.Obrigatorio,
                    Rotulo = v.Rotulo,
                    Tela = v.Tela
                };
            var associacoesPorTag = associacoes.ToLookup(v => v.IdTag);

            foreach (var tag in listaTags)
            {
                (tag.Valores as List<TagBO.ValorDeTag>).AddRange(varoresPorTag[tag.Id]);
                (tag.Associacoes as List<TagBO.Associacao>).AddRange(associacoesPorTag[tag.Id]);
            }
            return new BusinessObjects.cache.TagCache(listaTags);
        }

        private void salvaTag(TagBO tag)
        {
            try
            {
                // Id 0 marks a tag not yet stored. After the insert, the generated Id and
                // TimeStamp are copied back from the entity.
                if (tag.Id == 0)
                {
                    TagEntity tagE = new TagEntity();
                    new TagAdapter().Adapta(tag, tagE);
                    Db.GetTable<TagEntity>().InsertOnSubmit(tagE);
                    Db.SubmitChanges();
                    tag.Id = tagE.Id;
                    tag.TimeStamp = tagE.TimeStamp;
                }
                else
                {
                    var tagE = Db.GetTable<TagEntity>().Cast<TagEntity>()
                        .Where(t => t.Id == tag.Id).FirstOrDefault();
                    if (tagE == null)
                    {
                        throw new Exception(string.Format("Tag {0} não encontrada!", tag.Id));
                    }
                    new TagAdapter().Adapta(tag, tagE);
                    Db.SubmitChanges();
                    // Only the TimeStamp is refreshed on update, since the Id is already known.
                    tag.TimeStamp = tagE.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // Matches on the uppercased message. Any error whose text contains _UK01 becomes
                // the duplicate-tag message, and all other errors are rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_UK01"))
                {
                    throw new Exception("Tag já existe!");
                }
                else
                    throw;
            }
        }

        private void salvaValores(TagBO tag)
        {
            try
            {
                // Existing rows keyed by Id act as a worklist. For example, if the database holds
                // ids 5, 6 and 7 and tag.Valores has ids 5 and 0, row 5 is updated, a new row is
                // inserted for 0, and rows 6 and 7 are deleted.
                var valoresAAtualizar = 
                    (from c in Db.GetTable<ValorDeTagEntity>().Where(v => v.IdTag == tag.Id)
                    select c).ToDictionary(i => i.Id);
                var valoresNovos = new List<ValorDeTagEntity>();
                foreach (var val in tag.Valores)
                {
                    ValorDeTagEntity valorEntity;
                    if (valoresAAtualizar.ContainsKey(val.Id))
                    {
                        valorEntity = valoresAAtualizar[val.Id];
                        // Removing a matched id leaves only the rows that no longer appear in
                        // tag.Valores, and those are deleted below.
                        valoresAAtualizar.Remove(val.Id);
                    }
                    else
                    {
                        valorEntity = new ValorDeTagEntity();
                        Db.GetTable<ValorDeTagEntity>().InsertOnSubmit(valorEntity);
                    }
                    new TagAdapter().Adapta(val, valorEntity);
                    valoresNovos.Add(valorEntity);
                }
                if (valoresAAtualizar.Any())
                {
                    Db.GetTable<ValorDeTagEntity>().DeleteAllOnSubmit(valoresAAtualizar.Values);
                }
                Db.SubmitChanges();
                // valoresNovos holds one entity per value, in the same order as tag.Valores, so
                // index i pairs them. After the submit, generated Ids of inserted rows are copied
                // back.
                for (int i = 0; i < tag.Valores.Count; i++)
                {
                    tag.Valores[i].Id = valoresNovos[i].Id;
                }
            }
            catch (Exception ex)
            {
                // Maps the unique-key error to a repeated-values message and the foreign-key error
                // to a missing-tag message.
                if (ex.Message.ToUpper().Contains("VALORDETAG_UK01"))
                {
                    throw new Exception("Valores repetidos!");
                }
                else if (ex.Message.ToUpper().Contains("VALORDETAG_FK01"))
                {
                    throw new Exception("Tag inexistente!");
                }
                else
                    throw;
            }
        }

        private void salvaAssociacoes(TagBO tag)
        {
            try
            {
                // Same reconcile-by-Id pattern as salvaValores: matching rows are updated, unknown
                // ids are inserted and leftover rows are deleted, all in one SubmitChanges.
                var associacoesAAtualizar =
                    (from c in Db.GetTable<AssociacaoDeTagEntity>().Where(v => v.IdTag == tag.Id)
                     select c).ToDictionary(i => i.Id);
                var associacoesNovas = new List<AssociacaoDeTagEntity>();
                foreach (var ass in tag.Associacoes)
                {
                    AssociacaoDeTagEntity associacaoEntity;
                    if (associacoesAAtualizar.ContainsKey(ass.Id))
                    {
                        associacaoEntity = associacoesAAtualizar[ass.Id];
                        associacoesAAtualizar.Remove(ass.Id);
                    }
                    else
                    {
                        associacaoEntity = new AssociacaoDeTagEntity();
                        Db.GetTable<AssociacaoDeTagEntity>().InsertOnSubmit(associacaoEntity);
                    }
                    new TagAdapter().Adapta(ass, associacaoEntity);
                    associacoesNovas.Add(associacaoEntity);
                }
                if (associacoesAAtualizar.Any())
                {
                    Db.GetTable<AssociacaoDeTagEntity>().DeleteAllOnSubmit(associacoesAAtualizar.Values);
                }
                Db.SubmitChanges();
                // associacoesNovas follows the order of tag.Associacoes, so each association
                // receives the Id of its own entity.
                for (int i = 0; i < tag.Associacoes.Count; i++)
                {
                    tag.Associacoes[i].Id = associacoesNovas[i].Id;
                }
            }
            catch (Exception ex)
            {
                // The unique-key error is reported as two associations to the same screen, and the
                // foreign-key error as a missing tag.
                if (ex.Message.ToUpper().Contains("ASSOCIACAODETAG_UK01"))
                {
                    throw new Exception("Duas associações à mesma tela!");
                }
                else if (ex.Message.ToUpper().Contains("ASSOCIACAODETAG_FK01"))
                {
                    throw new Exception("Tag inexistente!");
                }
                else
                    throw;
            }
        }
    }
}
