/*
 * Reads and writes file records through the data context Db. Reads join each file row with its
 * user and document-type rows and project them into Domain.bo.Arquivo objects or a properties DTO.
 * Writes copy values onto tracked entities with ArquivoAdapter and then call SubmitChanges. After
 * the submit, the database-generated Id and TimeStamp are copied back onto the caller's objects.
 * Every write except Exclui turns an exception whose message mentions ARQUIVO_FK01 into "Pasta não
 * encontrada!" and rethrows all other exceptions unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public partial class ArquivoRepository : RepositoryBase
    {
        /// <summary>
        /// Deferred query that ListaArquivos narrows further. Both joins are inner joins, so a file
        /// whose user or document-type row is missing never appears in the result.
        /// </summary>
        private IQueryable<Domain.bo.Arquivo> QueryArquivosBO
        {
            get
            {
                // The "into joinUsuario" continuation carries the file and user pair forward so
                // the document type can be joined onto it.
                return from arquivo in Db.GetTable<ArquivoEntity>()
                                                join usuario in Db.GetTable<Usuario>() on arquivo.IdUsuario equals usuario.Id
                               select new {arquivo, usuario}
                                   into joinUsuario
                                   join tipoDeDocumento in Db.GetTable<TipoDeDocumento>() on
                                       joinUsuario.arquivo.IdTipoDeDocumento equals tipoDeDocumento.Id
                                   select new Domain.bo.Arquivo
                                              {
                                                  Id = joinUsuario.arquivo.Id,
                                                  IdPasta = joinUsuario.arquivo.IdPasta,
                                                  Nome = joinUsuario.arquivo.Nome,
                                                  Extensao = joinUsuario.arquivo.Extensao,
                                                  IdTipoDeDocumento = joinUsuario.arquivo.IdTipoDeDocumento,
                                                  NomeTipoDeDocumento = tipoDeDocumento.Tipo,
                                                  Tamanho = joinUsuario.arquivo.Tamanho,
                                                  IdUsuario = joinUsuario.arquivo.IdUsuario,
                                                  NomeUsuario = joinUsuario.usuario.Nome,
                                                  ArquivadoEm = joinUsuario.arquivo.ArquivadoEm,
                                                  Comentarios = joinUsuario.arquivo.Comentarios,
                                                  Origem = joinUsuario.arquivo.Origem,
                                                  IdOrigem = joinUsuario.arquivo.IdOrigem,
                                                  TimeStamp = joinUsuario.arquivo.TimeStamp
                                              };
            }
        }

        public Domain.dto.PropriedadesDeDocumentoCompartilhadoDTO ConsultaPropriedades(int idArquivo)
        {
            // Returns null when no file has this id, or when the file's document type row is
            // missing, because the join is an inner join.
            return
                (from arquivo in Db.GetTable<ArquivoEntity>()
                 join tipoDeDocumento in Db.GetTable<TipoDeDocumento>() on arquivo.IdTipoDeDocumento equals
                     tipoDeDocumento.Id
                 where arquivo.Id == idArquivo
                 select
                     new Domain.dto.PropriedadesDeDocumentoCompartilhadoDTO
                         {
                             Id = arquivo.Id,
                             IdPasta = arquivo.IdPasta,
                             Nome = arquivo.Nome,
                             Extensao = arquivo.Extensao,
                             IdTipoDeDocumento = arquivo.IdTipoDeDocumento,
                             NomeTipoDeDocumento = tipoDeDocumento.Tipo,
                             Comentarios = arquivo.Comentarios,
                             TimeStamp = arquivo.TimeStamp
                         }).FirstOrDefault();
        }

        public List<Domain.bo.Arquivo> ListaArquivos(int idPasta,
                                                    IEnumerable<string> extensoes,
                                                    IEnumerable<int> idsTipos)
        {
            var query = QueryArquivosBO;

            // The folder filter is always applied. The other two filters only narrow the same
            // deferred query, and nothing runs until ToList.
            query = query.Where(a => a.IdPasta == idPasta);

            // A null or empty list means no extension filter. For example, ["pdf"] keeps only
            // files whose Extensao equals "pdf".
            if (extensoes != null && extensoes.Any())
            {
                query = query.Where(a => extensoes.Contains(a.Extensao));
            }

            if (idsTipos != null && idsTipos.Any())
            {
                query = query.Where(a => idsTipos.Contains(a.IdTipoDeDocumento));
            }

            return query.ToList();
        }

        public void Salva(Domain.bo.Arquivo arquivo)
        {
            try
            {
                // Id 0 marks a new record. Any other value, including a negative one, takes the
                // update path and fails the lookup there with "Documento não encontrado!".
                if (arquivo.Id == 0)
                {
                    var arquivoEntity = new ArquivoEntity();
                    new Domain.adapter.ArquivoAdapter().Adapta(arquivo, arquivoEntity);
                    Db.GetTable<ArquivoEntity>().InsertOnSubmit(arquivoEntity);
                    // SubmitChanges must run before reading Id and TimeStamp, because the entity
                    // receives them only after the insert.
                    Db.SubmitChanges();
                    arquivo.Id = arquivoEntity.Id;
                    arquivo.TimeStamp = arquivoEntity.TimeStamp;
                }
                else
                {
                    // Loads the entity through the context so the changes Adapta makes to it are
                    // picked up by the next SubmitChanges.
                    var arquivoEntity = (from a in Db.GetTable<ArquivoEntity>().Cast<ArquivoEntity>()
                                         where a.Id == arquivo.Id
                                         select a).FirstOrDefault();

                    if (arquivoEntity == null)
                    {
                        throw new Exception("Documento não encontrado!");
                    }

                    new Domain.adapter.ArquivoAdapter().Adapta(arquivo, arquivoEntity);

                    Db.SubmitChanges();
                    arquivo.TimeStamp = arquivoEntity.TimeStamp;
                }
            }
            catch (Exception exception)
            {
                // ToUpper makes the constraint-name match case-insensitive. The "Documento não
                // encontrado!" thrown above lacks that name, so the bare throw re-raises it with
                // its stack intact.
                if (exception.Message.ToUpper().Contains("ARQUIVO_FK01"))
                {
                    throw new Exception("Pasta não encontrada!");
                }
                throw;
            }
        }

        /// <summary>
        /// Batch version of the single save: one query loads every existing row and a single
        /// SubmitChanges writes the whole set.
        /// </summary>
        public void Salva(IEnumerable<Domain.bo.Arquivo> arquivos)
        {
            try
            {
                // Only positive ids are looked up. An item with a negative id finds no dictionary
                // entry and is rejected below. Duplicate input ids share one entity, so the later
                // item's values win.
                var idsArquivos = arquivos.Where(a => a.Id > 0).Select(a => a.Id).ToList();
                var arquivosQuery = (from a in Db.GetTable<ArquivoEntity>().Cast<ArquivoEntity>()
                                     where idsArquivos.Contains(a.Id)
                                     select a).ToDictionary(a => a.Id);

                // Each input object is kept paired with its entity so the generated values can be
                // copied back after the single submit.
                var arquivosBanco = new List<Par>();

                foreach (var arquivo in arquivos)
                {
                    ArquivoEntity arquivoEntity;

                    if (arquivo.Id == 0)
                    {
                        arquivoEntity = new ArquivoEntity();
                        new Domain.adapter.ArquivoAdapter().Adapta(arquivo, arquivoEntity);
                        Db.GetTable<ArquivoEntity>().InsertOnSubmit(arquivoEntity);
                    }
                    else
                    {
                        // The whole batch stops at the first unknown id, and SubmitChanges below
                        // is not reached.
                        if (!arquivosQuery.ContainsKey(arquivo.Id))
                        {
                            throw new Exception("Documento não encontrado!");
                        }

                        arquivoEntity = arquivosQuery[arquivo.Id];

                        new Domain.adapter.ArquivoAdapter().Adapta(arquivo, arquivoEntity);
                    }

                    arquivosBanco.Add(new Par(arquivo, arquivoEntity));
                }

                // If this submit throws, the copy-back loop never runs, so no input object
                // receives an Id.
                Db.SubmitChanges();

                foreach (var par in arquivosBanco)
                {
                    // Objeto1 holds the business object and Objeto2 the entity, in the order they
                    // were given to the Par constructor above.
                    var arquivoResult = par.Objeto1 as Domain.bo.Arquivo;
                    var arquivoResultEntity = par.Objeto2 as ArquivoEntity;

                    arquivoResult.Id = arquivoResultEntity.Id;
                    arquivoResult.TimeStamp = arquivoResultEntity.TimeStamp;
                }
            }
            catch (Exception exception)
            {
                if (exception.Message.ToUpper().Contains("ARQUIVO_FK01"))
                {
                    throw new Exception("Pasta não encontrada!");
                }
                throw;
            }
        }

        /// <summary>
        /// Update only: there is no insert path, so an unknown id always ends in "Documento não
        /// encontrado!". The DTO overload of Adapta copies the properties onto the loaded row.
        /// </summary>
        public void Salva(Domain.dto.PropriedadesDeDocumentoCompartilhadoDTO propriedades)
        {
            try
            {
                var arquivo = (from a in Db.GetTable<ArquivoEntity>().Cast<ArquivoEntity>()
                               where a.Id == propriedades.Id
                               select a).FirstOrDefault();

                if (arquivo == null)
                {
                    throw new Exception("Documento não encontrado!");
                }

                new Domain.adapter.ArquivoAdapter().Adapta(propriedades, arquivo);

                Db.SubmitChanges();

                // Hands the new TimeStamp back to the caller's DTO.
                propriedades.TimeStamp = arquivo.TimeStamp;
            }
            catch (Exception exception)
            {
                if (exception.Message.ToUpper().Contains("ARQUIVO_FK01"))
                {
                    throw new Exception("Pasta não encontrada!");
                }
                throw;
            }
        }

        /// <summary>
        /// Moves every listed file that exists to idPasta in one submit. Ids with no matching row
        /// are skipped silently.
        /// </summary>
        public void AlteraPasta(IEnumerable<int> idsArquivos, int idPasta)
        {
            try
            {
                var arquivos = (from a in Db.GetTable<ArquivoEntity>().Cast<ArquivoEntity>()
                               where idsArquivos.Contains(a.Id)
                               select a).ToList();

                foreach (var arquivo in arquivos)
                {
                    // For ids [3, 7] with idPasta 5, both loaded rows get IdPasta 5. A folder id
                    // the database rejects surfaces as the ARQUIVO_FK01 message below.
                    arquivo.IdPasta = idPasta;
                }

                Db.SubmitChanges();
            }
            catch (Exception exception)
            {
                if (exception.Message.ToUpper().Contains("ARQUIVO_FK01"))
                {
                    throw new Exception("Pasta não encontrada!");
                }
                throw;
            }
        }

        public void Exclui(IEnumerable<int> idsArquivos)
        {
            try
            {
                var arquivos = (from a in Db.GetTable<ArquivoEntity>().Cast<ArquivoEntity>()
                                where idsArquivos.Contains(a.Id)
                                select a).ToList();

                // When none of the ids match a row, the method returns without calling
                // SubmitChanges.
                if (!arquivos.Any())
                {
                    return;
                }

                // Queues every loaded row for deletion, and the single SubmitChanges that follows
                // removes them together.
                Db.GetTable<ArquivoEntity>().DeleteAllOnSubmit(arquivos);
                Db.SubmitChanges();
            }
            catch (Exception)
            {
                // Rethrows with the original stack. Unlike the save methods, there is no
                // ARQUIVO_FK01 translation here.
                throw;
            }
        }
    }
}
