/*
 * Builds AjusteDeCompetencia records in three ways: a blank one dated today, one prefilled from a
 * monthly result-statement filter and a chosen account, and a list derived from an NF adjustment
 * with one record per partida of its adjusted lancamento. Each overload only fills fields on new
 * objects and returns them, and no state is kept between calls.
 */
using System;
using System.Linq;
using Domain.bo;
using Domain.dto;
using RENRAVO.Infra;
using RENRAVO.Infra.TypeExtension;
using System.Collections.Generic;


namespace Domain.factory
{
  public class AjusteDeCompetenciaFactory
  {
    public AjusteDeCompetencia Cria()
    {
      return new AjusteDeCompetencia()
      {
        DataDeReferenciaOriginal = DateTime.Today,
        DataDeReferenciaAjustada = DateTime.Today
      };
    }

    public AjusteDeCompetencia Cria(FiltroDoDemonstrativoDeResultadoMensalDTO filtro, int idConta, string nomeDaConta, string nomeDaEmpresa, string nomeDaUnidadeDeNegocio)
    {
      var ajuste = new AjusteDeCompetencia();

      var mesAno = new MyMonthAndYear(filtro.MesFinal);

      // Both reference dates start on day 1 of the filter's MesFinal month, so the original and
      // adjusted dates are equal until the caller changes the adjusted one.
      ajuste.DataDeReferenciaOriginal = new DateTime(mesAno.Year, mesAno.Month, 1);
      ajuste.DataDeReferenciaAjustada = new DateTime(mesAno.Year, mesAno.Month, 1);

      ajuste.IdContaContabil = idConta;
      // Trim requires a non-null account name.
      ajuste.NomeDaContaContabil = nomeDaConta.Trim();

      // Company and business unit ids are set only when the filter selects exactly one. With none
      // or several the id becomes 0: IdsEmpresas {3} gives 3, and {3, 5} gives 0. The names passed
      // in are kept as given either way.
      ajuste.IdEmpresa = filtro.IdsEmpresas.Count == 1 ? filtro.IdsEmpresas.First() : 0;
      ajuste.NomeDaEmpresa = nomeDaEmpresa;
      ajuste.IdUnidadeDeNegocio = filtro.IdsUnidadesDeNegocio.Count == 1 ? filtro.IdsUnidadesDeNegocio.First() : 0;
      ajuste.NomeDaUnidadeDeNegocio = nomeDaUnidadeDeNegocio;

      return ajuste;
    }

    public List<AjusteDeCompetencia> Cria(AjusteDeCompetenciaDeNF ajusteDeNF)
    {
      var list = new List<AjusteDeCompetencia>();

      // An empty Partidas list yields an empty result.
      foreach (var partida in ajusteDeNF.LancamentoAjustado.Partidas)
      {
        var item = new AjusteDeCompetencia();

        item.DataDeReferenciaOriginal = ajusteDeNF.DataDeReferenciaOriginal;
        item.DataDeReferenciaAjustada = ajusteDeNF.DataDeReferenciaAjustada;
        item.IdContaContabil = partida.IdContaContabil;
        item.IdEmpresa = ajusteDeNF.IdEmpresa;
        item.IdLancamento = ajusteDeNF.IdLancamento;
        item.IdUnidadeDeNegocio = partida.IdUnidadeDeNegocios;
        item.NomeDaContaContabil = partida.NomeDaContaContabil;
        item.NomeDaEmpresa = ajusteDeNF.NomeDaEmpresa;
        item.NomeDaUnidadeDeNegocio = partida.NomeDaUnidadeOuCentro;
        item.NumeroDocumento = ajusteDeNF.NumeroDocumento;
        item.Observacoes = ajusteDeNF.Observacoes;
        // The credit is used when present, otherwise the debit is read. A partida with neither
        // throws InvalidOperationException from Nullable.Value.
        item.Valor = partida.ValorCredito.HasValue ? partida.ValorCredito.Value : partida.ValorDebito.Value;

        list.Add(item);
      }

      return list;
    }
  }
}
