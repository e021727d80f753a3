/*
 * Moves file data between four shapes: the Arquivo BO, the ArquivoEntity, a shared-document
 * properties DTO and a linked-documents list item. The BO-to-entity overload assigns every field
 * it names. The DTO overloads copy only Id, timestamp and the editable properties: folder, name,
 * extension, document type and comments. Size, data, user and origin on the target keep whatever
 * values they already held.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class ArquivoAdapter : AdapterBase
    {
        public void Adapta (Arquivo bo, ArquivoEntity entity)
        {
            this.Copia (bo.TimeStamp, entity.TimeStamp);
            entity.Id = bo.Id;
            entity.IdPasta = bo.IdPasta;
            entity.Nome = bo.Nome;
            entity.Tamanho = bo.Tamanho;
            entity.Extensao = bo.Extensao;
            entity.IdTipoDeDocumento = bo.IdTipoDeDocumento;
            entity.IdUsuario = bo.IdUsuario;
            entity.ArquivadoEm = bo.ArquivadoEm;
            entity.Comentarios = bo.Comentarios;
            entity.Dados = bo.Dados;
            entity.Origem = bo.Origem;
            entity.IdOrigem = bo.IdOrigem;
        }

        /// <summary>
        /// Partial update: Tamanho, Dados, IdUsuario, ArquivadoEm and the origin fields are left as
        /// they were. Load the entity first if those must survive.
        /// </summary>
        public void Adapta (PropriedadesDeDocumentoCompartilhadoDTO dto, ArquivoEntity entity)
        {
            this.Copia (dto.TimeStamp, entity.TimeStamp);
            entity.Id = dto.Id;
            entity.IdPasta = dto.IdPasta;
            entity.Nome = dto.Nome;
            entity.Extensao = dto.Extensao;
            entity.IdTipoDeDocumento = dto.IdTipoDeDocumento;
            entity.Comentarios = dto.Comentarios;
        }

        public void Adapta (PropriedadesDeDocumentoCompartilhadoDTO dto, Arquivo bo)
        {
            this.Copia (dto.TimeStamp, bo.TimeStamp);
            bo.Id = dto.Id;
            bo.IdPasta = dto.IdPasta;
            bo.Nome = dto.Nome;
            bo.Extensao = dto.Extensao;
            bo.IdTipoDeDocumento = dto.IdTipoDeDocumento;
            bo.Comentarios = dto.Comentarios;
        }

        /// <summary>
        /// Sets only the three display fields on the list item. No Id and no timestamp are touched.
        /// </summary>
        public void Adapta (PropriedadesDeDocumentoCompartilhadoDTO dto, DocumentosVinculadosDTO.Item item)
        {
            item.Extensao = dto.Extensao;
            item.IdTipo = dto.IdTipoDeDocumento;
            item.Nome = dto.Nome;
        }
    }
}
