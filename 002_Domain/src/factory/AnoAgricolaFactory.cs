/*
 * Builds an active AnoAgricolaBO from a date's year; the "0000" format zero-pads, so year 987
 * formats as "0987".
 */
using System;
using Domain.bo;

namespace Domain.factory
{
    public class AnoAgricolaFactory
    {
        public AnoAgricolaBO Cria(DateTime data)
        {
            AnoAgricolaBO bo = new AnoAgricolaBO();

            bo.AnoInicial = data.Year;
            bo.Ativo = true;
            bo.AnoFormatado = data.Year.ToString("0000");
            bo.Situacao = "ATIVO";

            return bo;
        }
    }
}
