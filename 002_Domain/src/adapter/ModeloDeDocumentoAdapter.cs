/*
 * Copies a document template's key, document type, name and text onto the entity as they are, then
 * passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class ModeloDeDocumentoAdapter : AdapterBase
    {
        public void Adapta(ModeloDeDocumento bo, ModeloDeDocumentoEntity entity)
        {
            entity.Id = bo.Id;
            entity.TipoDeDocumento = bo.TipoDeDocumento;
            entity.Nome = bo.Nome;
            entity.Texto = bo.Texto;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
