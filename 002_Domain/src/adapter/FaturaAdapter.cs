/*
 * Moves an invoice business object into a list row or into the entity, and writes its line items
 * and discounts into their own entities. The header entity gets its row version through the
 * base-class Copia. The item and discount overloads take the parent invoice id as an argument and
 * set it on each child, so the caller supplies the id the children point to. The list-row overload
 * keeps only the date, company, client and the two totals.
 */
using System;
using Domain.bo;
using Domain.proxy;
using Domain.entity;

namespace Domain.adapter
{
    public class FaturaAdapter : AdapterBase
    {
        /// <summary>
        /// Fills a list row.
        /// </summary>
        public void Adapta(FaturaBO bo, FaturaProxy proxy)
        {
            proxy.Id = bo.Id;
            proxy.DataDeEmissao = bo.DataDeEmissao;
            proxy.IdEmpresa = bo.IdEmpresa;
            proxy.NomeDaEmpresa = bo.NomeDaEmpresa;
            proxy.NomeDoCliente = bo.NomeDoCliente;
            proxy.ValorTotalBruto = bo.ValorTotalBruto;
            proxy.ValorTotalLiquido = bo.ValorTotalLiquido;
        }

        /// <summary>
        /// Header write: besides the totals, it stores the discount base, the calculated and
        /// commercial discounts and the freight. All of these are copied as given and nothing is
        /// recomputed here.
        /// </summary>
        public void Adapta(FaturaBO bo, FaturaEntity entity)
        {
            entity.DataDeEmissao = bo.DataDeEmissao;
            entity.Id = bo.Id;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdCliente = bo.IdCliente;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdFaturaPadrao = bo.IdFaturaPadrao;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.Observacoes = bo.Observacoes;
            entity.TipoDeFatura = bo.TipoDeFatura;
            entity.ValorDescontoCalculado = bo.ValorDescontoCalculado;
            entity.ValorDescontoComercial = bo.ValorDescontoComercial;
            entity.ValorLiquidoDosItens = bo.ValorLiquidoDosItens;
            entity.ValorTotalBruto = bo.ValorTotalBruto;
            entity.ValorTotalLiquido = bo. ValorTotalLiquido;
            entity.ValorDoFrete = bo.ValorDoFrete;
            entity.BaseDeCalculoDosDescontos = bo.BaseDeCalculoDosDescontos;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta(FaturaBO.Item bo, ItemDeFaturaEntity entity, int idFatura)
        {
            entity.Especificacao = bo.Especificacao;
            entity.Id = bo.Id;
            entity.IdContrato = bo.IdContrato;
            // The link is taken from the parameter, not from the item object, so each item is
            // attached to whatever invoice id the caller passes.
            entity.IdFatura = idFatura;
            entity.IdOrigem = bo.IdOrigem;
            entity.PrecoUnitario = bo.PrecoUnitario;
            entity.Quantidade = bo.Quantidade;
            entity.TipoDeOrigem = bo.TipoDeOrigem;
            entity.UnidadeDeMedida = bo.UnidadeDeMedida;
            entity.ValorBruto = bo.ValorBruto;
            entity.ValorAcrescimosEDescontos = bo.ValorAcrescimosEDescontos;
            entity.ValorLiquido = bo.ValorLiquido;
        }

        public void Adapta(FaturaBO.Desconto bo, DescontoEmFaturaEntity entity, int idFatura)
        {
            entity.Id = bo.Id;
            entity.IdContaContabil = bo.IdContaContabil;
            // Discounts follow the same rule as items: the invoice link comes from idFatura.
            entity.IdFatura = idFatura;
            entity.NomeDoDesconto = bo.NomeDoDesconto;
            entity.Percentagem = bo.Percentagem;
            entity.Valor = bo.Valor;
        }
    }
}
