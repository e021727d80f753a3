/*
 * Loads and saves delivery confirmations tied to outgoing invoices through the inherited Db table
 * context. Reads build three deferred queries filtered by invoice id (invoices, invoice items,
 * invoice volumes) and map them with recuperaConfirmacoes, recuperaItens and recuperaVolumes. They
 * then attach the children to their confirmation by IdConfirmacao. Saving runs in three steps,
 * each with its own SubmitChanges: the header, then items, then volumes. Database foreign-key
 * errors are turned into Portuguese messages by matching constraint names in the exception text.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.adapter;

#endregion

namespace BusinessObjects.repository
{
    public partial class ConfirmacaoDeEntregaRepository : RepositoryBase
    {
        public ConfirmacaoDeEntrega ConsultaConfirmacao(int idNota)
        {
            // These queries are deferred and run only when the recupera methods enumerate them.
            var notas = Db.GetTable<NotaFiscalDeSaidaEntity>().Cast<NotaFiscalDeSaidaEntity>()
                .Where(n => n.Id == idNota);

            var itens = Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
                .Where(itemDeNota => itemDeNota.IdNota == idNota);

            var volumes = Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>()
                .Where(volumeDeNota => volumeDeNota.IdNota == idNota);

            // Materialized once, so the objects that anexaItens and anexaVolumes fill are the same
            // ones returned.
            var retorno = recuperaConfirmacoes(notas).ToList();
            anexaItens(retorno, recuperaItens(itens));
            anexaVolumes(retorno, recuperaVolumes(volumes));

            // When no confirmation maps from the invoice, this returns null.
            return retorno.FirstOrDefault();
        }

        public List<ConfirmacaoDeEntrega> ListaConfirmacoes(IEnumerable<int> idsNotas)
        {
            // The same three-query flow as ConsultaConfirmacao, filtered by a set of invoice ids.
            // An empty idsNotas matches no rows and gives an empty list.
            var notas = Db.GetTable<NotaFiscalDeSaidaEntity>().Cast<NotaFiscalDeSaidaEntity>()
                .Where(n => idsNotas.Contains(n.Id));

            var itens = Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
                .Where(itemDeNota => idsNotas.Contains(itemDeNota.IdNota));

            var volumes = Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>()
                .Where(volumeDeNota => idsNotas.Contains(volumeDeNota.IdNota));

            var retorno = recuperaConfirmacoes(notas).ToList();
            anexaItens(retorno, recuperaItens(itens));
            anexaVolumes(retorno, recuperaVolumes(volumes));
            return retorno.ToList();
        }

        public void SalvaConfirmacao(ConfirmacaoDeEntrega confirmacao)
        {
            // The order is required. salvaConfirmacao writes the generated Id back into
            // confirmacao, and salvaItens and salvaVolumes use that Id as the foreign key. Each
            // step submits on its own, so if a later step fails, the earlier ones stay saved.
            salvaConfirmacao(confirmacao);
            salvaItens(confirmacao);
            salvaVolumes(confirmacao);
        }

        public void ExcluiConfirmacao(int id)
        {
            try
            {
                var conf = Db.GetTable<ConfirmacaoDeEntregaEntity>().Cast<ConfirmacaoDeEntregaEntity>()
                    .Where(c => c.Id == id)
                    .FirstOrDefault();

                if (conf == null)
                {
                    throw new Exception(string.Format("Confirmação {0} não encontrada!", id));
                }

                Db.GetTable<ConfirmacaoDeEntregaEntity>().DeleteOnSubmit(conf);
                Db.SubmitChanges();

            }catch (Exception ex){
                // Any message containing "_FK" is taken as a foreign-key violation, meaning other
                // rows still reference this confirmation. Any other error is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Confirmação possui histórico. Exclusão não permitida!");
                }
                throw;
            }
        }

        private void anexaItens(IEnumerable<ConfirmacaoDeEntrega> confirmacoes, IEnumerable<ConfirmacaoDeEntrega.Item> itens)
        {
            // Groups the children by confirmation id. For example, items with IdConfirmacao 5, 5
            // and 7 give group 5 with two items and group 7 with one.
            var itensLookup = itens.ToLookup(i => i.IdConfirmacao);
            foreach (var conf in confirmacoes)
            {
                // A confirmation with no matching children keeps its current Itens. It is not set
                // to an empty list.
                if (itensLookup.Contains(conf.Id)) conf.Itens = new BindingList<ConfirmacaoDeEntrega.Item>(itensLookup[conf.Id].ToList());
            }
        }

        private void anexaVolumes(IEnumerable<ConfirmacaoDeEntrega> confirmacoes, IEnumerable<ConfirmacaoDeEntrega.Volume> volumes)
        {
            var volumesLookup = volumes.ToLookup(i => i.IdConfirmacao);
            foreach (var conf in confirmacoes)
            {
                if (volumesLookup.Contains(conf.Id)) conf.Volumes = new BindingList<ConfirmacaoDeEntrega.Volume>(volumesLookup[conf.Id].ToList());
            }
        }

        private void salvaConfirmacao(ConfirmacaoDeEntrega confirmacao)
        {
            try
            {
                ConfirmacaoDeEntregaEntity entity;
                // An Id of 0 marks a new confirmation that must be inserted. Any other Id must
                // already exist, or the lookup below throws.
                if (confirmacao.Id == 0)
                {
                    entity = new ConfirmacaoDeEntregaEntity();
                    new ConfirmacaoDeEntregaAdapter().Adapta(confirmacao, entity);
                    Db.GetTable<ConfirmacaoDeEntregaEntity>().InsertOnSubmit(entity);
                }
                else
                {
                    entity = Db.GetTable<ConfirmacaoDeEntregaEntity>().Cast<ConfirmacaoDeEntregaEntity>()
                        .Where(c => c.Id == confirmacao.Id)
                        .FirstOrDefault();
                    if (entity == null)
                    {
                        throw new Exception(string.Format("Confirmação {0} não encontrada!", confirmacao.Id));
                    }
                    new ConfirmacaoDeEntregaAdapter().Adapta(confirmacao, entity);
                }

                Db.SubmitChanges();
                // After SubmitChanges, the entity holds the values produced by the database.
                // Copying them back gives the children their foreign key and gives the caller the
                // current TimeStamp.
                confirmacao.Id = entity.Id;
                confirmacao.TimeStamp = entity.TimeStamp;
            }catch (Exception ex){
                // This constraint covers the confirmation's reference to the invoice, so a
                // violation is reported as a missing invoice.
                if (ex.Message.ToUpper().Contains("CONFIRMACAODEENTREGA_FK01"))
                {
                    throw new Exception("Nota fiscal não encontrada!");
                }
                throw;
            }
        }

        private void salvaItens(ConfirmacaoDeEntrega confirmacao)
        {
            try
            {
                // Existing rows are keyed by Id. Each row matched by an incoming item is removed
                // from the dictionary, so the rows left at the end are ones the caller dropped,
                // and they get deleted. For example, stored ids 1, 2 and 3 with incoming items 2
                // and 0 give: 2 updated, a new row inserted, and 1 and 3 deleted.
                var itensBancoDados = Db.GetTable<ItemDeConfirmacaoDeEntregaEntity>()
                    .Where(i => i.IdConfirmacao == confirmacao.Id)
                    .ToDictionary(i => i.Id);
                
                // Kept in the same order as confirmacao.Itens, so index i maps each entity back to
                // its item after submit.
                var entityList = new List<ItemDeConfirmacaoDeEntregaEntity>();

                foreach (var item in confirmacao.Itens)
                {
                    ItemDeConfirmacaoDeEntregaEntity itemEntity;

                    if (itensBancoDados.ContainsKey(item.Id))
                    {
                        itemEntity = itensBancoDados[item.Id];
                        itensBancoDados.Remove(item.Id);
                    }
                    else
                    {
                        itemEntity = new ItemDeConfirmacaoDeEntregaEntity();
                        Db.GetTable<ItemDeConfirmacaoDeEntregaEntity>().InsertOnSubmit(itemEntity);
                    }
                    // The adapter runs for both new and existing rows. It copies the item fields
                    // and sets the parent confirmacao.Id.
                    new ConfirmacaoDeEntregaAdapter().Adapta(item, itemEntity, confirmacao.Id);
                    entityList.Add(itemEntity);
                }
                if (itensBancoDados.Count > 0)
                {
                    Db.GetTable<ItemDeConfirmacaoDeEntregaEntity>().DeleteAllOnSubmit(itensBancoDados.Values);
                }
                Db.SubmitChanges();

                // Inserted items had no real Id until now. This writes the generated ids back so a
                // later save updates those rows instead of inserting them again.
                for (int i = 0; i < confirmacao.Itens.Count; i++)
                {
                    confirmacao.Itens[i].Id = entityList[i].Id;
                }

            }catch (Exception ex){
                // FK01 is the link to the confirmation and FK02 the link to the invoice item, as
                // the messages show.
                if (ex.Message.ToUpper().Contains("ITEMDECONFIRMACAODEENTREGA_FK01"))
                {
                    throw new Exception(string.Format("Confirmação {0} inexistente!", confirmacao.Id));
                }
                if (ex.Message.ToUpper().Contains("ITEMDECONFIRMACAODEENTREGA_FK02"))
                {
                    throw new Exception("Item inexistente na nota fiscal!");
                }
                throw;
            }
        }

        private void salvaVolumes(ConfirmacaoDeEntrega confirmacao)
        {
            try
            {
                // Same reconcile pattern as salvaItens, applied to volumes. Stored volumes missing
                // from confirmacao.Volumes are deleted, unknown ids are inserted, and the rest are
                // updated.
                var volumesBancoDados = Db.GetTable<VolumeDeConfirmacaoDeEntregaEntity>()
                    .Where(i => i.IdConfirmacao == confirmacao.Id)
                    .ToDictionary(i => i.Id);
                
                var entityList = new List<VolumeDeConfirmacaoDeEntregaEntity>();

                foreach (var item in confirmacao.Volumes)
                {
                    VolumeDeConfirmacaoDeEntregaEntity itemEntity;

                    if (volumesBancoDados.ContainsKey(item.Id))
                    {
                        itemEntity = volumesBancoDados[item.Id];
                        volumesBancoDados.Remove(item.Id);
                    }
                    else
                    {
                        itemEntity = new VolumeDeConfirmacaoDeEntregaEntity();
                        Db.GetTable<VolumeDeConfirmacaoDeEntregaEntity>().InsertOnSubmit(itemEntity);
                    }
                    new ConfirmacaoDeEntregaAdapter().Adapta(item, itemEntity, confirmacao.Id);
                    entityList.Add(itemEntity);
                }
                if (volumesBancoDados.Count > 0)
                {
                    Db.GetTable<VolumeDeConfirmacaoDeEntregaEntity>().DeleteAllOnSubmit(volumesBancoDados.Values);
                }
                Db.SubmitChanges();

                for (int i = 0; i < confirmacao.Volumes.Count; i++)
                {
                    // This relies on entityList matching the order of confirmacao.Volumes, so new
                    // volumes receive their generated ids.
                    confirmacao.Volumes[i].Id = entityList[i].Id;
                }

            }catch (Exception ex){
                // FK01 points at the confirmation and FK02 at the invoice volume, as the messages
                // show.
                if (ex.Message.ToUpper().Contains("VOLUMEDECONFIRMACAODEENTREGA_FK01"))
                {
                    throw new Exception(string.Format("Confirmação {0} inexistente!", confirmacao.Id));
                }
                if (ex.Message.ToUpper().Contains("VOLUMEDECONFIRMACAODEENTREGA_FK02"))
                {
                    throw new Exception("Volume inexistente na nota fiscal!");
                }
                throw;
            }
        }
    }
}
