/*
 * Starts a ConsumoDeRacaoBO from an AnoAgricolaBO and a LocalDeArmazenagemBO, either of which may
 * be null.
 */
using System;
using Domain.bo;

namespace Domain.factory
{
    public class ConsumoDeRacaoFactory
    {
        /// <summary>
        /// A null anoAgricola gives IdAnoAgricola 0 and an empty description. A null
        /// localDeArmazenagem gives id 0 and an empty name. DataDeReferencia always starts at
        /// DateTime.MinValue.
        /// </summary>
        public ConsumoDeRacaoBO Cria(AnoAgricolaBO anoAgricola, LocalDeArmazenagemBO localDeArmazenagem)
        {
            return new ConsumoDeRacaoBO
                       {
                           IdAnoAgricola = anoAgricola == null ? 0 : anoAgricola.Id,
                           DescricaoDoAnoAgricola = anoAgricola == null ? String.Empty : anoAgricola.AnoFormatado,
                           IdLocalDeArmazenagem =  localDeArmazenagem == null ? 0 : localDeArmazenagem.Id,
                           NomeDoLocalDeArmazenagem = localDeArmazenagem == null ? String.Empty : localDeArmazenagem.Nome,
                           DataDeReferencia = DateTime.MinValue
                       };
        }
    }
}
