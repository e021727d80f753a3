/*
 * Reads and writes folder records through the data context Db, converting between PastaEntity rows
 * and Pasta objects. The listing queries join folders to PermissaoPastaEntity rows, so a user sees
 * only folders they hold a permission row for. Each query is then handed to join, which builds a
 * Pasta from each row. Salva and Exclui submit changes at once and turn database errors that name
 * the ESTRUTURAARQUIVO_FK01 or ESTRUTURAARQUIVO_UQ01 constraints into readable messages; all other
 * errors propagate unchanged. A Pasta's IdPasta holds the parent folder id, which is stored as
 * IdPastaMae.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public class PastaRepository: RepositoryBase
    {
        /// <summary>
        /// Returns every folder the user has a permission row for, at any depth, sorted by name.
        /// Because it is an inner join, a folder appears once for each matching permission row.
        /// </summary>
        public List<Pasta> Lista(int idUsuario)
        {
            var pastas = Db.GetTable<PastaEntity>();
            var permissoes = Db.GetTable<PermissaoPastaEntity>();
            IQueryable<PastaEntity> arquivos = from pasta in pastas
                    join permissao in permissoes on pasta.Id equals permissao.IdPasta  
                    where permissao.IdUsuario == idUsuario  
                    orderby pasta.Nome
                    select pasta;
            return join(arquivos);
        }

        /// <summary>
        /// Returns one level of the tree. With idPasta null it returns the user's root folders,
        /// whose IdPastaMae is null; with idPasta 5 it returns the user's folders whose parent is
        /// 5. The explicit null branch is what selects the root rows.
        /// </summary>
        public List<Pasta> Lista(int idUsuario, int? idPasta)
        {
            var pastas = Db.GetTable<PastaEntity>();
            var permissoes = Db.GetTable<PermissaoPastaEntity>();
            IQueryable<PastaEntity> arquivos = from estrutura in pastas
                    join permissao in permissoes on estrutura.Id equals permissao.IdPasta  
                    where permissao.IdUsuario == idUsuario &&
                           ((idPasta == null && estrutura.IdPastaMae == null) ||
                            (idPasta != null && estrutura.IdPastaMae == idPasta))
                    orderby estrutura.Nome
                    select estrutura;
            return join(arquivos);
        }

        /// <summary>
        /// Looks up a folder by id with no permission check, and returns null when no row matches.
        /// </summary>
        public Pasta Consulta(int id)
        {
            IQueryable<PastaEntity> pastas = from c in Db.GetTable<PastaEntity>()
                                                   where c.Id == id
                                                   select c;
            return join(pastas).FirstOrDefault();
        }

        public void Salva(Pasta estrutura)
        {
            PastaEntity entity;
            try
            {
                // Id 0 marks a new folder. After SubmitChanges, the entity's Id and TimeStamp are
                // copied back so that saving the same object again takes the update branch.
                if (estrutura.Id == 0)
                {
                    entity = new PastaEntity();
                    atualizaEntity(estrutura, entity);
                    Db.GetTable<PastaEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();
                    estrutura.Id = entity.Id;
                    estrutura.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    entity = (from c in Db.GetTable<PastaEntity>().Cast<PastaEntity>()
                               where c.Id == estrutura.Id
                               select c).FirstOrDefault();
                    // This message names neither constraint, so the catch below rethrows it
                    // unchanged.
                    if (entity == null) { throw new Exception("Pasta não encontrada!"); }
                    atualizaEntity(estrutura, entity);
                    Db.SubmitChanges();
                    estrutura.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                 // The message is upper-cased so the constraint names match regardless of case. A
                 // message naming FK01 is reported as folder not found, and one naming UQ01 as
                 // folder already exists.
                 if (ex.Message.ToUpper().Contains("ESTRUTURAARQUIVO_FK01"))
                {
                    throw new Exception("Pasta não encontrada!");
                }
                 else if (ex.Message.ToUpper().Contains("ESTRUTURAARQUIVO_UQ01"))
                {
                    throw new Exception("Pasta já existe!");
                }
                else
                {
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }
            }
        }

        public void Exclui(Pasta estrutura)
        {
            try
            {
                IQueryable<PastaEntity> pastas = from c in Db.GetTable<PastaEntity>().Cast<PastaEntity>()
                                                       where c.Id == estrutura.Id
                                                       select c;
                PastaEntity entity = pastas.FirstOrDefault();
                if (entity == null) { throw new Exception("Pasta não encontrada!"); }
                Db.GetTable<PastaEntity>().DeleteOnSubmit(entity);
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                 // On delete, the same FK01 constraint is reported as the folder still having
                 // subfolders, so the deletion is refused.
                 if (ex.Message.ToUpper().Contains("ESTRUTURAARQUIVO_FK01"))
                {
                    throw new Exception("A pasta possui pastas subordinadas. Exclusão não permitida!");
                }
                else
                {
                    throw;
                }
            }
        }
        
        private void atualizaEntity(Pasta estrutura, PastaEntity entity)
        {
            Copia(estrutura.TimeStamp, entity.TimeStamp);
            // Pasta.IdPasta is written to the parent column IdPastaMae, matching the reverse
            // mapping in join.
            entity.Id = estrutura.Id;
            entity.IdPastaMae = estrutura.IdPasta;
            entity.Nome = estrutura.Nome;
        }
        
        /// <summary>
        /// The projection is part of the query, so it runs when ToList executes the query. The
        /// caller receives new Pasta objects, not the tracked entities.
        /// </summary>
        private List<Pasta> join(IQueryable<PastaEntity> estruturaArquivos)
        {
            var pastas = from estrutura in estruturaArquivos
                select new Pasta()
                { 
                    Id = estrutura.Id,
                    IdPasta = estrutura.IdPastaMae,
                    Nome = estrutura.Nome,
                    TimeStamp = estrutura.TimeStamp
                };
            return pastas.ToList();
        }
    }
}
