/*
 * Builds a TransferenciaDeEstoqueBO for one stock item and lot at an origin location, dated today.
 */
using System;
using Domain.bo;

namespace Domain.factory
{
    public class TransferenciaDeEstoqueFactory
    {
        public TransferenciaDeEstoqueBO Cria(int idLocalDeOrigem, int idItemDeEstoque, string numeroDoLote)
        {
            TransferenciaDeEstoqueBO bo = new TransferenciaDeEstoqueBO();

            // DateTime.Today has no time part and follows the local clock.
            bo.DataReferencia = DateTime.Today;
            bo.IdLocalDeOrigem = idLocalDeOrigem;
            bo.IdItemDeEstoque = idItemDeEstoque;
            bo.NumeroDoLote = numeroDoLote;

            return bo;
        }
    }
}
