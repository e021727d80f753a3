/*
 * Holds the projected cash-flow filter behind an interface and a data contract with single-letter
 * member names. It contains an interval, company, account and business-unit id lists, and flags
 * naming what to consider. The constructor sets the preferred-filter name to empty, so it is never
 * null on a fresh instance. Copy moves every field to a destination with fresh lists, and Clone
 * uses it to build an independent copy.
 */
using System.Collections.Generic;
using Domain.interfaces;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC070", Namespace = "")]
    public class FiltroDoFluxoDeCaixaProjetadoDTO : IFiltroDoFluxoDeCaixaProjetadoDTO
    {
        [DataMember(Name="A")]
        public string Intervalo { get; set; }

        [DataMember(Name = "B")]
        public List<int> IdsEmpresas { get; set; }

        [DataMember(Name="C")]
        public List<int> IdsContasCorrentes { get; set; }

        [DataMember(Name="D")]
        public List<int> IdsUnidadesDeNegocio { get; set; }

        [DataMember(Name = "E")]
        public bool QualquerUnidadeDeNegocio { get; set; }

        [DataMember(Name="F")]
        public bool ConsiderarOrdensDeCompra { get; set; }

        [DataMember(Name="G")]
        public bool ConsiderarServicosAFaturar { get; set; }

        [DataMember(Name="H")]
        public bool ConsiderarContasAPagarVencidas { get; set; }

        [DataMember(Name="I")]
        public bool ConsiderarContasAReceberVencidas { get; set; }

        [DataMember(Name="J")]
        public string NomeDoFiltroPreferido { get; set; }

        public FiltroDoFluxoDeCaixaProjetadoDTO()
        {
            // This constructor leaves the three id lists null, so calling Copy from a fresh
            // instance throws until those lists are assigned.
            NomeDoFiltroPreferido = string.Empty;
        }

        public static void Copy(FiltroDoFluxoDeCaixaProjetadoDTO origem, FiltroDoFluxoDeCaixaProjetadoDTO destino)
        {
            destino.Intervalo = origem.Intervalo;
            destino.IdsEmpresas = new List<int>(origem.IdsEmpresas);
            destino.IdsContasCorrentes = new List<int>(origem.IdsContasCorrentes);
            destino.IdsUnidadesDeNegocio = new List<int>(origem.IdsUnidadesDeNegocio);
            destino.QualquerUnidadeDeNegocio = origem.QualquerUnidadeDeNegocio;
            destino.ConsiderarOrdensDeCompra = origem.ConsiderarOrdensDeCompra;
            destino.ConsiderarServicosAFaturar = origem.ConsiderarServicosAFaturar;
            destino.ConsiderarContasAPagarVencidas = origem.ConsiderarContasAPagarVencidas;
            destino.ConsiderarContasAReceberVencidas = origem.ConsiderarContasAReceberVencidas;
            // Strings are immutable, so sharing the reference here gives the same independence as
            // copying.
            destino.NomeDoFiltroPreferido = origem.NomeDoFiltroPreferido;
        }

        public FiltroDoFluxoDeCaixaProjetadoDTO Clone()
        {
            var clone = new FiltroDoFluxoDeCaixaProjetadoDTO();
            Copy(this, clone);
            return clone;
        }
    }
}
