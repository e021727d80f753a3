using System;
using System.Globalization;

namespace RENRAVO.Infra.TypeExtension
{
    public static class DateTimeExtension
    {
        private static readonly CultureInfo ptBR = new CultureInfo("pt-BR");

        public static int DiferencaEmDias(this DateTime dataInicial, DateTime dataFinal)
        {
            return MyDate.DiferencaEmDias(dataInicial, dataFinal);
        }

        public static int DiferencaEmMeses(this DateTime dataInicial, DateTime dataFinal)
        {
            return MyDate.DiferencaEmMeses(dataInicial, dataFinal);
        }

        /// <summary>
        /// Week number in the year, week 1 being the one holding 1 January and weeks starting on
        /// primeiroDiaDaSemana.
        /// </summary>
        public static int SemanaDoAno(this DateTime data, DayOfWeek primeiroDiaDaSemana)
        {
            return ptBR.Calendar.GetWeekOfYear(data, CalendarWeekRule.FirstDay, primeiroDiaDaSemana);
        }

        /// <summary>
        /// The date with the month written out in Portuguese, e.g. "05 de março de 2024".
        /// </summary>
        public static string ToStringWithMonthName(this DateTime data)
        {
            return data.ToString("dd 'de' MMMM 'de' yyyy", ptBR);
        }

        /// <summary>
        /// True when the date (day only) lies within both limits, inclusive; a missing limit gives
        /// false.
        /// </summary>
        public static bool Between(this DateTime data, DateTime? inicio, DateTime? fim)
        {
            if (inicio == null || fim == null)
            {
                return false;
            }
            return data.Date >= inicio.Value.Date && data.Date <= fim.Value.Date;
        }

        /// <summary>The later of two dates; a missing one gives way to the other.</summary>
        public static DateTime? Max(this DateTime? data, DateTime? outraData)
        {
            if (!data.HasValue)
            {
                return outraData;
            }
            if (!outraData.HasValue)
            {
                return data;
            }
            return data.Value >= outraData.Value ? data : outraData;
        }
    }
}
