/*
 * Compacts and restores crop-field records by farm name and variety name through Normalizer<T>.
 * Normalize numbers each distinct non-null name from 1, separately per column, and stores the
 * number in the matching Key property. Denormalize writes the names back from Fazendas and
 * Variedades. Items with a null name keep whatever key they had.
 */
using Domain.dto;
using Domain.vo;
using System;

namespace Domain.normalizer
{
    public static class LavourasDoAnoSafraECulturaNormalizer
    {
        public static void Normalize(this LavourasDoAnoSafraECulturaDTO lavouras)
        {
            Normalizer<LavourasDoAnoSafraECulturaDTO.Lavoura> normalizacao = new Normalizer<LavourasDoAnoSafraECulturaDTO.Lavoura>(lavouras.Lavouras);
            lavouras.Fazendas = normalizacao.Normalize("NomeDaFazenda", "NomeDaFazendaKey");
            lavouras.Variedades = normalizacao.Normalize("NomeDaVariedade", "NomeDaVariedadeKey");
        }

        public static void Denormalize(this LavourasDoAnoSafraECulturaDTO lavouras)
        {
            Normalizer<LavourasDoAnoSafraECulturaDTO.Lavoura> normalizacao = new Normalizer<LavourasDoAnoSafraECulturaDTO.Lavoura>(lavouras.Lavouras);
            normalizacao.Denormalize(lavouras.Fazendas, "NomeDaFazenda", "NomeDaFazendaKey");
            normalizacao.Denormalize(lavouras.Variedades, "NomeDaVariedade", "NomeDaVariedadeKey");
        }
    }
}
