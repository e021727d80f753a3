/*
 * Converts stock movements in both directions: one overload writes a business object into the
 * entity, and the other fills a business object from an entity. The writer needs a reference date,
 * because the cast on it throws when it is null, and it narrows the volume count to int; the
 * reader assigns the values straight back. Both overloads pass the row version to the base-class
 * Copia with the source first and the target second.
 */
using System;
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class MovimentoDeEstoqueAdapter : AdapterBase
    {
        /// <summary>
        /// Writes a stock movement; the cast throws if the reference date is null, and the volume
        /// count is cut to a whole number. IdPesagem may be null.
        /// </summary>
        public void Adapta(MovimentoDeEstoqueBO bo, MovimentoDeEstoque entity)
        {
            Copia(bo.TimeStamp, entity.TimeStamp);
            entity.Id = bo.Id;
            entity.IdItem = bo.IdItem;
            entity.IdLocal = bo.IdLocal;
            entity.NumeroDoLote = bo.NumeroDoLote;
            entity.IdUsuario = bo.IdUsuario;
            entity.DataReferencia = (DateTime)bo.DataReferencia;
            entity.DataEHora = bo.DataEHora;
            entity.Historico = bo.Historico;
            entity.Natureza = bo.Natureza;
            entity.NumeroDocumento = bo.NumeroDocumento;
            entity.Quantidade = bo.Quantidade;
            entity.Valor = bo.Valor;
            entity.CustoMedio = bo.CustoMedio;
            entity.Origem = bo.Origem;
            entity.IdOrigem = bo.IdOrigem;
            entity.IdUnidadeDeMedida = bo.IdUnidadeDeMedida;
            entity.Multiplo = bo.Multiplo;
            entity.NumeroDeVolumes =(int) bo.NumeroDeVolumes;
            entity.IdUnidadeDeVolume = bo.IdUnidadeDeVolume;
            entity.IdPesagem = bo.IdPesagem;
        }

        /// <summary>
        /// This is the reverse direction. The reference date, volume count and ids are assigned
        /// back as read, with no null or range check, and the row version is copied last with the
        /// entity as the source.
        /// </summary>
        public void Adapta(MovimentoDeEstoque entity, MovimentoDeEstoqueBO bo)
        {
            bo.CustoMedio = entity.CustoMedio;
            bo.DataEHora = entity.DataEHora;
            bo.DataReferencia = entity.DataReferencia;
            bo.Historico = entity.Historico;
            bo.Id = entity.Id;
            bo.IdItem = entity.IdItem;
            bo.IdLocal = entity.IdLocal;
            bo.IdOrigem = entity.IdOrigem;
            bo.IdPesagem = entity.IdPesagem;
            bo.IdUnidadeDeMedida = entity.IdUnidadeDeMedida;
            bo.IdUnidadeDeVolume = entity.IdUnidadeDeVolume;
            bo.IdUsuario = entity.IdUsuario;
            bo.Multiplo = entity.Multiplo;
            bo.Natureza = entity.Natureza;
            bo.NumeroDeVolumes = entity.NumeroDeVolumes;
            bo.NumeroDoLote = entity.NumeroDoLote;
            bo.NumeroDocumento = entity.NumeroDocumento;
            bo.Origem = entity.Origem;
            bo.Quantidade = entity.Quantidade;
            bo.Valor = entity.Valor;
            Copia(entity.TimeStamp,bo.TimeStamp);
        }
    }
}
