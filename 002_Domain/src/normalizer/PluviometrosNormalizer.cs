/*
 * Compacts and restores rain gauge records by farm name. Normalize numbers each distinct non-null
 * NomeDaFazenda from 1 into NomeDaFazendaKey and returns the Fazendas list, and Denormalize writes
 * the names back from that list.
 */
using Domain.dto;
using Domain.vo;
using System;

namespace Domain.normalizer
{
    public static class PluviometrosNormalizer
    {
        public static void Normalize(this PluviometrosDTO pluviometros)
        {
            Normalizer<PluviometrosDTO.Pluviometro> normalizer = new Normalizer<PluviometrosDTO.Pluviometro>(pluviometros.Pluviometros);
            pluviometros.Fazendas = normalizer.Normalize("NomeDaFazenda", "NomeDaFazendaKey");
        }

        /// <summary>
        /// Gauges whose key is null, 0 or absent from Fazendas keep their current name.
        /// </summary>
        public static void Denormalize(this PluviometrosDTO pluviometros)
        {
            Normalizer<PluviometrosDTO.Pluviometro> normalizer = new Normalizer<PluviometrosDTO.Pluviometro>(pluviometros.Pluviometros);
            normalizer.Denormalize(pluviometros.Fazendas, "NomeDaFazenda", "NomeDaFazendaKey");
        }
    }
}
