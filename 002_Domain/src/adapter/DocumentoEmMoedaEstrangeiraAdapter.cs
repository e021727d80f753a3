/*
 * Copies a foreign-currency document's exchange data onto its entity. This covers the initial and
 * final rates and dates, and the principal, interest and total amounts at each rate with their
 * exchange variations. No value is recomputed here; totals and variations are taken exactly as the
 * business object holds them. Both timestamps then go to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class DocumentoEmMoedaEstrangeiraAdapter : AdapterBase
    {
        public void Adapta(
            DocumentoEmMoedaEstrangeira bo,
            DocumentoEmMoedaEstrangeiraEntity entity
       )
        {
            entity.Id = bo.Id;
            entity.DataDoCambioFinal = bo.DataDoCambioFinal;
            entity.DataDoCambioInicial = bo.DataDoCambioInicial;
            entity.IdDocumento = bo.IdDocumento;
            entity.IdMoeda = bo.IdMoeda;
            entity.TaxaDeCambioFinal = bo.TaxaDeCambioFinal;
            entity.TaxaDeCambioInicial = bo.TaxaDeCambioInicial;
            entity.TipoDeDocumento = bo.TipoDeDocumento;
            entity.ValorDaVariacaoCambialDoPrincipal = bo.ValorDaVariacaoCambialDoPrincipal;
            entity.ValorDaVariacaoCambialDosJuros = bo.ValorDaVariacaoCambialDosJuros;
            entity.ValorDaVariacaoCambialTotal = bo.ValorDaVariacaoCambialTotal;
            entity.ValorDosJuros = bo.ValorDosJuros;
            entity.ValorDosJurosAoCambioFinal = bo.ValorDosJurosAoCambioFinal;
            entity.ValorDosJurosAoCambioInicial = bo.ValorDosJurosAoCambioInicial;
            entity.ValorPrincipal = bo.ValorPrincipal;
            entity.ValorPrincipalAoCambioFinal = bo.ValorPrincipalAoCambioFinal;
            entity.ValorPrincipalAoCambioInicial = bo.ValorPrincipalAoCambioInicial;
            entity.ValorTotal = bo.ValorTotal;
            entity.ValorTotalAoCambioFinal = bo.ValorTotalAoCambioFinal;
            entity.ValorTotalAoCambioInicial = bo.ValorTotalAoCambioInicial;
            // The exchange situation is stored by key only. Its Id is read from the
            // SituacaoDoCambio object, so a null situation throws NullReferenceException before
            // the timestamp step.
            entity.IdSituacaoDoCambio = bo.SituacaoDoCambio.Id;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
