/*
 * Builds the fixed-asset item queries. QueryItensBO keeps only items of the user's permitted
 * companies, joins their descriptive names and projects them into ItemDeImobilizadoBO. The three
 * methods narrow that query by id, by parent item, or by having no components. Each returns an
 * IQueryable, so nothing runs until the caller enumerates it, and the permitted companies are read
 * again on every access to the property.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
  public partial class ItemDeImobilizadoRepository
  {
    /// <summary>
    /// Fixed-asset items of the companies the user may access, with the names of their company,
    /// category, ledger account, unit, business unit and farm, by description.
    /// </summary>
    private IQueryable<ItemDeImobilizadoBO> QueryItensBO
    {
      get
      {
        // The property is read once into a local, so the query expression uses that value instead
        // of evaluating the property inside it.
        var idsEmpresas = IdsEmpresasPermitidas;

        // The company join is inner, so an item whose company row is missing is left out. The
        // other five are left joins (into ... DefaultIfEmpty), so a missing category, account,
        // unit, business unit or farm gives a null name instead of dropping the item. The int?
        // casts match the nullable business-unit and farm ids on the item.
        return from item in Db.ItensDeImobilizado
               where idsEmpresas.Contains(item.IdEmpresa)
               join empresa in Db.Empresas on item.IdEmpresa equals empresa.Id
               join categoria in Db.GetTable<CategoriaDeImobilizado>() on item.IdCategoria equals categoria.Id into categorias
               from categoria in categorias.DefaultIfEmpty()
               join conta in Db.GetTable<ContaContabil>() on item.IdContaContabil equals conta.Id into contas
               from conta in contas.DefaultIfEmpty()
               join unidadeDeMedida in Db.GetTable<UnidadeDeMedida>() on item.IdUnidadeDeMedida equals unidadeDeMedida.Id into unidadesDeMedida
               from unidadeDeMedida in unidadesDeMedida.DefaultIfEmpty()
               join unidade in Db.GetTable<UnidadeDeNegocio>() on item.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
               from unidade in unidades.DefaultIfEmpty()
               join fazenda in Db.Fazendas on item.IdFazenda equals (int?)fazenda.Id into fazendas
               from fazenda in fazendas.DefaultIfEmpty()
               orderby item.Descricao, item.Marca, item.Modelo
               select new ItemDeImobilizadoBO
               {
                 // Null checks on the left-joined rows yield null names. The account caption joins
                 // classification and name, for example 1.2.01 and Machinery give "1.2.01 -
                 // Machinery".
                 Id = item.Id,
                 TimeStamp = item.TimeStamp,
                 IdEmpresa = item.IdEmpresa,
                 IdCategoria = item.IdCategoria,
                 Codigo = item.Codigo,
                 CodigoDeFrota = item.CodigoDeFrota,
                 Descricao = item.Descricao,
                 Marca = item.Marca,
                 Modelo = item.Modelo,
                 NumeroDeSerie = item.NumeroDeSerie,
                 Chassi = item.Chassi,
                 AnoDeFabricacao = item.AnoDeFabricacao,
                 DataDeAquisicao = item.DataDeAquisicao,
                 IdContaContabil = item.IdContaContabil,
                 IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                 Quantidade = item.Quantidade,
                 Localizacao = item.Localizacao,
                 IdUnidadeDeNegocio = item.IdUnidadeDeNegocio,
                 IdFazenda = item.IdFazenda,
                 ValorDeAquisicao = item.ValorDeAquisicao,
                 ValorAtual = item.ValorAtual,
                 Ativo = item.Ativo,
                 Observacoes = item.Observacoes,
                 ConsomeCombustivel = item.ConsomeCombustivel,
                 UnidadeDeTrabalho = item.UnidadeDeTrabalho,
                 TipoDeUso = item.TipoDeUso,
                 Potencia = item.Potencia,
                 Capacidade = item.Capacidade,
                 Cor = item.Cor,
                 Placa = item.Placa,
                 Renavam = item.Renavam,
                 Adquirido = item.Adquirido,
                 CpfCnpj = item.CpfCnpj,
                 ValorDeMercado = item.ValorDeMercado,
                 FrequenciaDeDepreciacao = item.FrequenciaDeDepreciacao,
                 VidaUtil = item.VidaUtil,
                 TaxaDeValorResidual = item.TaxaDeValorResidual,
                 IdContaContabilDepreciacao = item.IdContaContabilDepreciacao,
                 IdCentroDeCustoDepreciacao = item.IdCentroDeCustoDepreciacao,
                 NomeDaEmpresa = empresa.Nome,
                 NomeDaCategoria = categoria == null ? null : categoria.Nome,
                 CaptionDaContaContabil = conta == null ? null : conta.Classificacao + " - " + conta.Nome,
                 AbreviaturaDaUnidadeDeMedida = unidadeDeMedida == null ? null : unidadeDeMedida.Abreviatura,
                 NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                 NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                 IdItemPrincipal = item.IdItemPrincipal,
                 DataDaReforma = item.DataDaReforma
               };
      }
    }

    /// <summary>
    /// An item belonging to a company outside the user's permitted ones yields an empty query, just
    /// as an unknown id does.
    /// </summary>
    private IQueryable<ItemDeImobilizadoBO> recuperaItem(int idItem)
    {
      return QueryItensBO.Where(i => i.Id == idItem);
    }

    /// <summary>
    /// The direct components of an item.
    /// </summary>
    private IQueryable<ItemDeImobilizadoBO> recuperaItens(int idItemPrincipal)
    {
      // Only one level is returned: components of components are not included, and components also
      // pass through the company filter.
      return QueryItensBO.Where(i => i.IdItemPrincipal == idItemPrincipal);
    }

    /// <summary>
    /// The company's items that have no components (items that are themselves components
    /// included).
    /// </summary>
    private IQueryable<ItemDeImobilizadoBO> recuperaItensQueNaoPossuemComponentes(int idEmpresa)
    {
      // This set holds every item referenced as a parent by any item, across all companies and
      // without the permission filter. It stays a query, so the test below runs in the database.
      var idsItensComComponentes = Db.ItensDeImobilizado.Where(i => i.IdItemPrincipal != null).Select(i => i.IdItemPrincipal.Value);

      // For example, if item 7 has component 12 and item 12 has none, then 12 is returned and 7 is
      // not.
      return QueryItensBO.Where(i => i.IdEmpresa == idEmpresa && !idsItensComComponentes.Contains(i.Id));
    }
  }
}
