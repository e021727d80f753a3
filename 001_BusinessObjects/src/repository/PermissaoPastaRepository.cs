/*
 * Stores folder permissions (PermissaoPasta) as PermissaoPastaEntity rows through the shared Db
 * context, with PermissaoPastaAdapter copying the fields. SalvaPermissoes takes a whole set,
 * deletes the unselected items through Exclui and then saves the selected ones through Salva.
 * Salva inserts when the id is 0 and otherwise updates. It turns foreign-key errors named in the
 * exception message into user-facing messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.adapter;
using Domain.bo;

namespace BusinessObjects.repository
{
    public partial class PermissaoPastaRepository : RepositoryBase
    {
        public void SalvaPermissoes(IEnumerable<PermissaoPasta> permissoes)
        {
            // All removals run before any save, and each Exclui submits on its own. An unselected
            // item with no stored row is passed over without error.
            foreach (PermissaoPasta _p in permissoes.Where(p => !p.Selecionado))
            {
                Exclui(_p);
            }

            foreach (PermissaoPasta _p in permissoes.Where(p => p.Selecionado))
            {
                Salva(_p);
            }
        }

        public void Salva(PermissaoPasta permissao)
        {
            PermissaoPastaEntity entity;
            try
            {
                if (permissao.Id == 0)
                {
                    entity = new PermissaoPastaEntity();
                    new PermissaoPastaAdapter().Adapta(permissao, entity);
                    this.Db.GetTable<PermissaoPastaEntity>().InsertOnSubmit(entity);
                    this.Db.SubmitChanges();
                    permissao.Id = entity.Id;
                    // The id and timestamp produced by the insert are written back, so the
                    // caller's object matches the stored row.
                    permissao.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    entity = this.Db.GetTable<PermissaoPastaEntity>().Cast<PermissaoPastaEntity>().Where(c => c.Id == permissao.Id).FirstOrDefault<PermissaoPastaEntity>();

                    if (entity == null)
                        throw new Exception("Permissão de acesso a estrutura não encontrada!");

                    new PermissaoPastaAdapter().Adapta(permissao, entity);

                    this.Db.SubmitChanges();
                    permissao.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // The constraint name in the message tells which reference failed: FK01 means the
                // folder structure is missing and FK02 means the user is missing. Any other error
                // is raised again unchanged.
                if (ex.Message.ToUpper().Contains("PERMISSAOESTRUTURAARQUIVO_FK01"))
                {
                    throw new Exception("Estrutura de arquivo não encontrada!");
                }                
                else if (ex.Message.ToUpper().Contains("PERMISSAOESTRUTURAARQUIVO_FK02"))
                {
                    throw new Exception("Usuário não encontrado!");
                }
                else
                {
                    throw;
                }
            }
        }
        public void Exclui(PermissaoPasta permissao)
        {
            try{
                PermissaoPastaEntity entity = this.Db.GetTable<PermissaoPastaEntity>().Cast<PermissaoPastaEntity>().Where(c => c.Id == permissao.Id).FirstOrDefault<PermissaoPastaEntity>();
                // When no row matches, nothing is queued for deletion, but SubmitChanges still
                // runs and writes any other changes pending on the shared Db.
                if (entity != null)
                    this.Db.GetTable<PermissaoPastaEntity>().DeleteOnSubmit( entity);
                this.Db.SubmitChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
