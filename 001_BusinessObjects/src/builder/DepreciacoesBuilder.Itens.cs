/*
 * Builds the database query that lists fixed-asset items to depreciate, each already shaped as a
 * DepreciacaoBO with ids, acquisition data, useful life, residual rate and display names. Company,
 * category and asset account are inner joins, so an item lacking any of them is dropped. Business
 * unit, depreciation account and depreciation cost centre are left joins that give nulls when
 * absent. The query is ordered by item code and runs only when enumerated.
 */
using System;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class DepreciacoesBuilder
    {
        /// <summary>
        /// Active fixed-asset items of the given depreciation frequency that have a useful life
        /// and were acquired up to the reference date, with the names of their company, category,
        /// unit, accounts and cost centre.
        /// </summary>
        private IQueryable<DepreciacaoBO> recuperaItens(string frequenciaDeDepreciacao, DateTime dataDeReferencia)
        {
            // The left joins cast the entity key to int? to compare with the item's nullable
            // foreign key. DefaultIfEmpty keeps items whose key is null or unmatched, with the
            // joined row null.
            return from item in Db.GetTable<ItemDeImobilizado>()
                   join empresa in Db.GetTable<Empresa>() on item.IdEmpresa equals empresa.Id
                   join categoria in Db.GetTable<CategoriaDeImobilizado>() on item.IdCategoria equals categoria.Id
                   join contaImobilizado in Db.GetTable<ContaContabil>() on item.IdContaContabil equals contaImobilizado.Id
                   join u in Db.GetTable<UnidadeDeNegocio>() on item.IdUnidadeDeNegocio equals (int?)u.Id into unidades
                   from unidade in unidades.DefaultIfEmpty()
                   join cd in Db.GetTable<ContaContabil>() on item.IdContaContabilDepreciacao equals (int?)cd.Id into contasDepreciacao
                   from contaDepreciacao in contasDepreciacao.DefaultIfEmpty()
                   join c in Db.GetTable<CentroDeCusto>() on item.IdCentroDeCustoDepreciacao equals (int?)c.Id into centros
                   from centro in centros.DefaultIfEmpty()
                   where item.Ativo
                      && item.FrequenciaDeDepreciacao == frequenciaDeDepreciacao
                      && item.VidaUtil != null
                      && item.DataDeAquisicao <= dataDeReferencia
                   orderby item.Codigo
                   select new DepreciacaoBO
                   {
                       // IdUnidadeDeNegocioDaDepreciacao starts out equal to the item's own unit,
                       // and DataDeReferencia copies the argument so each row carries the date it
                       // was selected for. The null checks on unidade, contaDepreciacao and centro
                       // turn an empty left join into null names; CodigoReduzido is cast to int?
                       // so that branch can be null.
                       IdItem = item.Id,
                       IdEmpresa = item.IdEmpresa,
                       IdCategoria = item.IdCategoria,
                       IdUnidadeDeNegocio = item.IdUnidadeDeNegocio,
                       IdContaContabilImobilizado = item.IdContaContabil,
                       IdContaContabilDepreciacao = item.IdContaContabilDepreciacao,
                       IdCentroDeCustoDepreciacao = item.IdCentroDeCustoDepreciacao,
                       IdUnidadeDeNegocioDaDepreciacao = item.IdUnidadeDeNegocio,
                       Codigo = item.Codigo,
                       CodigoDeFrota = item.CodigoDeFrota,
                       Descricao = item.Descricao,
                       DataDeAquisicao = item.DataDeAquisicao,
                       DataDaReforma = item.DataDaReforma,
                       ValorDeAquisicao = item.ValorDeAquisicao,
                       VidaUtil = item.VidaUtil,
                       TaxaDeValorResidual = item.TaxaDeValorResidual,
                       DataDeReferencia = dataDeReferencia,
                       FrequenciaDeDepreciacao = item.FrequenciaDeDepreciacao,
                       NomeDaEmpresa = empresa.Nome,
                       NomeDaCategoria = categoria.Nome,
                       NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                       CodigoReduzidoDaContaContabilImobilizado = contaImobilizado.CodigoReduzido,
                       ClassificacaoDaContaContabilImobilizado = contaImobilizado.Classificacao,
                       NomeDaContaContabilImobilizado = contaImobilizado.Nome,
                       CodigoReduzidoDaContaContabilDepreciacao = contaDepreciacao == null ? (int?)null : contaDepreciacao.CodigoReduzido,
                       ClassificacaoDaContaContabilDepreciacao = contaDepreciacao == null ? null : contaDepreciacao.Classificacao,
                       NomeDaContaContabilDepreciacao = contaDepreciacao == null ? null : contaDepreciacao.Nome,
                       NomeDoCentroDeCustoDepreciacao = centro == null ? null : centro.Nome
                   };
        }
    }
}
