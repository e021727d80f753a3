/*
 * Creates and stores one receipt per financial movement of a payment batch, all from the batch's
 * chosen document template. The template is checked before any receipt is built, each movement is
 * turned into a receipt together with the batch's title origins grouped by payable id, and all
 * receipts are saved in one call and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;

namespace BusinessObjects.service
{
    public class ReciboService
    {
        public List<Recibo> GeraRecibos(PagamentoDeTitulosBO lote, IEnumerable<MovimentacaoFinanceiraBO> movimentacoesFinanceiras)
        {
            if(lote.IdModeloDoRecibo == null)
            {
                throw new Exception("Modelo de recibo não informado!");
            }

            ModeloDeDocumento modelo = new ModeloDeDocumentoRepository().ConsultaModelo((int) lote.IdModeloDoRecibo);
            if(modelo == null)
            {
                throw new Exception("Modelo de recibo não encontrado");
            }

            // As a lookup, a title can have several origins, and a title with none gives an empty
            // sequence.
            ILookup<int, OrigemDeContaAPagarDTO> origens = lote.Origens.ToLookup(o => o.IdContaAPagar);
            List<Recibo> recibos = new List<Recibo>();
            ReciboFactory factory = new ReciboFactory();
            foreach (var movimentacao in movimentacoesFinanceiras)
            {
                Recibo recibo = factory.CriaRecibo(movimentacao, modelo, origens);
                recibos.Add(recibo);
            }

            new ReciboRepository().IncluiRecibos(recibos);

            return recibos;
        }
    }
}
