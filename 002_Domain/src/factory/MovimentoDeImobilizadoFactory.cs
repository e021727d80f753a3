/*
 * Turns one depreciation item into an asset movement entity of type Depreciacao. The entity
 * carries the item id, its depreciation value, both given dates and the user id; the method only
 * sets properties.
 */
using System;
using Domain.vo;
using Domain.bo;
using Domain.entity;
using Domain.dto;

namespace Domain.factory
{
    public class MovimentoDeImobilizadoFactory
    {
        public MovimentoDeImobilizadoEntity CriaMovimento(LancamentoDeDepreciacoesDTO.Item depreciacao, DateTime dataDeReferencia, DateTime dataDoMovimento, int idUsuario)
        {
            MovimentoDeImobilizadoEntity movimento = new MovimentoDeImobilizadoEntity();
            movimento.DataDeReferencia = dataDeReferencia;
            movimento.DataDoMovimento = dataDoMovimento;
            movimento.IdItem = depreciacao.IdItem;
            movimento.IdTipo = TipoDeMovimentoDeImobilizadoVO.Depreciacao.Id;
            movimento.IdUsuario = idUsuario;
            movimento.Valor = depreciacao.ValorDaDepreciacao;
            return movimento;
        }
    }
}
