/*
 * Copies a sale option BO onto its entity, starting with the timestamp through the base class's
 * Copia. It then assigns the option, exercise and cancellation dates, agricultural year, buyer,
 * seller, currency, product, business unit, price, quantity and discount rate.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class OpcaoDeVendaAdapter : AdapterBase
    {
        public void Adapta (OpcaoDeVendaBO bo, OpcaoDeVendaEntity entity)
        {
            this.Copia (bo.TimeStamp, entity.TimeStamp);
            entity.DataDaOpcao = bo.DataDaOpcao;
            entity.DataDoCancelamento = bo.DataDoCancelamento;
            entity.DataDoExercicio = bo.DataDoExercicio;
            entity.Id = bo.Id;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdComprador = bo.IdComprador;
            entity.IdMoeda = bo.IdMoeda;
            entity.IdProduto = bo.IdProduto;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.IdVendedor = bo.IdVendedor;
            entity.Preco = bo.Preco;
            entity.Quantidade = bo.Quantidade;
            entity.TaxaDeDescontos = bo.TaxaDeDescontos;
        }
    }
}
