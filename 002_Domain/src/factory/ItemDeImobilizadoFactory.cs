/*
 * Turns a purchase invoice line into a new active fixed-asset item, from either a
 * NotaFiscalDeFornecedorBO or a NotaFiscalDeCompraDTO, and derives a component item from an
 * existing principal item. The two invoice overloads fill the same fields. They differ only in how
 * the unit abbreviation is read and which extension shortens the description to 120. Acquisition,
 * current and market values all start at the line's net final value, and depreciation frequency
 * starts as "Anual".
 */
using Domain.bo;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
  public class ItemDeImobilizadoFactory
  {
    public ItemDeImobilizadoBO Cria(NotaFiscalDeFornecedorBO nota, NotaFiscalDeFornecedorBO.Item item)
    {
      return new ItemDeImobilizadoBO()
      {
        Ativo = true,
        Quantidade = item.Quantidade,
        DataDeAquisicao = nota.DataDeEmissao,
        IdEmpresa = nota.IdEmpresa.Value,
        NomeDaEmpresa = nota.Empresa.Nome,
        IdUnidadeDeMedida = item.IdUnidade.Value,
        AbreviaturaDaUnidadeDeMedida = item.UnidadeDeMedida == null ? string.Empty : item.UnidadeDeMedida.Abreviatura,
        Adquirido = nota.NomeDoFornecedor,
        CpfCnpj = nota.CnpjCpfFormatadoDoFornecedor,
        Descricao = item.Especificacoes.LimitLength(120),
        ValorDeAquisicao = item.ValorFinalLiquido,
        ValorAtual = item.ValorFinalLiquido,
        ValorDeMercado = item.ValorFinalLiquido,
        FrequenciaDeDepreciacao = "Anual",
        Componentes = new System.Collections.Generic.List<ItemDeImobilizadoBO>()
      };
    }

    public ItemDeImobilizadoBO Cria(NotaFiscalDeCompraDTO nota, NotaFiscalDeCompraDTO.Item item)
    {
      return new ItemDeImobilizadoBO()
      {
        Ativo = true,
        Quantidade = item.Quantidade,
        DataDeAquisicao = nota.DataDeEmissao,
        IdEmpresa = nota.IdEmpresa.Value,
        NomeDaEmpresa = nota.Empresa.Nome,
        IdUnidadeDeMedida = item.IdUnidade.Value,
        AbreviaturaDaUnidadeDeMedida = item.AbreviaturaDaUnidade,
        Adquirido = nota.NomeDoFornecedor,
        CpfCnpj = nota.CnpjCpfFormatadoDoFornecedor,
        Descricao = item.Especificacoes.Truncate(120),
        ValorDeAquisicao = item.ValorFinalLiquido,
        ValorAtual = item.ValorFinalLiquido,
        ValorDeMercado = item.ValorFinalLiquido,
        FrequenciaDeDepreciacao = "Anual",
        Componentes = new System.Collections.Generic.List<ItemDeImobilizadoBO>()
      };
    }

    /// <summary>
    /// The component takes company, unit, account, location, business unit, farm and depreciation
    /// frequency from the principal item, with quantity 1 and today's acquisition date. Description
    /// and monetary values are not copied from the principal, and Componentes is not initialized
    /// here.
    /// </summary>
    public ItemDeImobilizadoBO CriaComponente(ItemDeImobilizadoBO itemPrincipal)
    {
      return new ItemDeImobilizadoBO()
      {
        Ativo = true,
        Quantidade = 1M,
        DataDeAquisicao = System.DateTime.Today,
        IdEmpresa = itemPrincipal.IdEmpresa,
        NomeDaEmpresa = itemPrincipal.NomeDaEmpresa,
        IdUnidadeDeMedida = itemPrincipal.IdUnidadeDeMedida,
        AbreviaturaDaUnidadeDeMedida = itemPrincipal.AbreviaturaDaUnidadeDeMedida,
        IdContaContabil = itemPrincipal.IdContaContabil,
        CaptionDaContaContabil = itemPrincipal.CaptionDaContaContabil,
        Localizacao = itemPrincipal.Localizacao,
        IdUnidadeDeNegocio = itemPrincipal.IdUnidadeDeNegocio,
        NomeDaUnidadeDeNegocio = itemPrincipal.NomeDaUnidadeDeNegocio,
        IdFazenda = itemPrincipal.IdFazenda,
        NomeDaFazenda = itemPrincipal.NomeDaFazenda,
        FrequenciaDeDepreciacao = itemPrincipal.FrequenciaDeDepreciacao
      };
    }
  }
}
