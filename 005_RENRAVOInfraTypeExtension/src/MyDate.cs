using System;
using System.Globalization;

namespace RENRAVO.Infra.TypeExtension
{
    /// <summary>
    /// Date helpers. Business days are Monday to Friday; no holiday calendar is kept.
    /// Weeks run from Monday to Sunday and fortnights from the 1st to the 15th and from the 16th
    /// to the end of the month.
    /// </summary>
    public class MyDate
    {
        private static readonly CultureInfo ptBR = new CultureInfo("pt-BR");

        public static DateTime UltimoDiaDoMes(int mes, int ano)
        {
            return new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
        }

        /// <summary>
        /// Builds the date, moving a day past the end of the month to its last day, so day 31
        /// gives 30 April and 28 or 29 February.
        /// </summary>
        public static DateTime GetNewDate(int dia, int mes, int ano)
        {
            int ultimoDia = DateTime.DaysInMonth(ano, mes);
            return new DateTime(ano, mes, dia > ultimoDia ? ultimoDia : dia);
        }

        /// <summary>
        /// Days from dataInicial to dataFinal, ignoring the time of day: the same day gives 0, the
        /// next day 1, an earlier day a negative count.
        /// </summary>
        public static int DiferencaEmDias(DateTime dataInicial, DateTime dataFinal)
        {
            return (dataFinal.Date - dataInicial.Date).Days;
        }

        /// <summary>
        /// Number of calendar months from dataInicial's month to dataFinal's month, both counted:
        /// the same month gives 1, January to December gives 12.
        /// </summary>
        public static int DiferencaEmMeses(DateTime dataInicial, DateTime dataFinal)
        {
            return (dataFinal.Year - dataInicial.Year) * 12 + dataFinal.Month - dataInicial.Month + 1;
        }

        /// <summary>
        /// The earlier of two dates; a missing date gives the other one.
        /// </summary>
        public static DateTime? Min(DateTime? data1, DateTime? data2)
        {
            if (data1 == null) return data2;
            if (data2 == null) return data1;
            return data1.Value <= data2.Value ? data1 : data2;
        }

        public bool IsDiaUtil(DateTime data)
        {
            return data.DayOfWeek != DayOfWeek.Saturday && data.DayOfWeek != DayOfWeek.Sunday;
        }

        /// <summary>
        /// The last business day before the date.
        /// </summary>
        public static DateTime DiaUtilAnterior(DateTime data)
        {
            var myDate = new MyDate();
            var result = data.AddDays(-1);
            while (!myDate.IsDiaUtil(result))
                result = result.AddDays(-1);
            return result;
        }

        /// <summary>
        /// The first business day after the date.
        /// </summary>
        public static DateTime ProximoDiaUtil(DateTime data)
        {
            var myDate = new MyDate();
            var result = data.AddDays(1);
            while (!myDate.IsDiaUtil(result))
                result = result.AddDays(1);
            return result;
        }

        public static DateTime UltimoDiaUtilDoMes(int mes, int ano)
        {
            var result = UltimoDiaDoMes(mes, ano);
            return new MyDate().IsDiaUtil(result) ? result : DiaUtilAnterior(result);
        }

        /// <summary>
        /// The n-th business day of the month (dia 1 is the first business day). Counting goes on
        /// into the next month when the month has fewer business days.
        /// </summary>
        public DateTime DiaUtil(int dia, int mes, int ano)
        {
            var result = new DateTime(ano, mes, 1);
            if (!IsDiaUtil(result))
                result = ProximoDiaUtil(result);
            for (int i = 1; i < dia; i++)
                result = ProximoDiaUtil(result);
            return result;
        }

        /// <summary>
        /// Moves the date forward by the given number of business days, skipping weekends.
        /// </summary>
        public DateTime AdicionaDiasUteis(DateTime data, int dias)
        {
            var result = data;
            for (int i = 0; i < dias; i++)
                result = ProximoDiaUtil(result);
            return result;
        }

        /// <summary>
        /// The Monday of the date's week.
        /// </summary>
        public DateTime AjustaParaInicioDaSemana(DateTime data)
        {
            int diasDesdeSegunda = ((int)data.DayOfWeek + 6) % 7;
            return data.Date.AddDays(-diasDesdeSegunda);
        }

        /// <summary>
        /// The Sunday of the date's week.
        /// </summary>
        public DateTime AjustaParaFimDaSemana(DateTime data)
        {
            return AjustaParaInicioDaSemana(data).AddDays(6);
        }

        public DateTime AjustaParaInicioDaQuinzena(DateTime data)
        {
            return new DateTime(data.Year, data.Month, data.Day < 16 ? 1 : 16);
        }

        public DateTime AjustaParaFimDaQuinzena(DateTime data)
        {
            return data.Day < 16 ? new DateTime(data.Year, data.Month, 15) : UltimoDiaDoMes(data.Month, data.Year);
        }

        public DateTime AjustaParaInicioDaProximaQuinzena(DateTime data)
        {
            return data.Day < 16 ? new DateTime(data.Year, data.Month, 16) : new DateTime(data.Year, data.Month, 1).AddMonths(1);
        }

        /// <summary>
        /// Reads a date written in pt-BR form (dd/MM/yyyy); null, empty or unreadable text gives
        /// null.
        /// </summary>
        public static DateTime? FromString(string value)
        {
            DateTime result;
            if (value == null || !DateTime.TryParse(value.Trim(), ptBR, DateTimeStyles.None, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Like FromString, for any value; null or unreadable values give DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            if (value == null)
            {
                return DateTime.MinValue;
            }
            return FromString(value.ToString()) ?? DateTime.MinValue;
        }

        /// <summary>
        /// Reads a date typed by the user: plain digits (ddMMyy or ddMMyyyy) get their separators
        /// first, then the text is parsed in pt-BR form, so "010224", "01/02/24" and "01/02/2024"
        /// all give 1 February 2024. Blank text gives DateTime.MinValue (the text property of a
        /// total row or an empty cell is blank when a DTO is read back); other unreadable text
        /// throws FormatException.
        /// </summary>
        public static DateTime FormatAndParse(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return DateTime.MinValue;
            string texto = value.Trim();
            bool apenasDigitos = texto.Length > 0;
            foreach (char c in texto)
            {
                if (!char.IsDigit(c)) apenasDigitos = false;
            }
            if (apenasDigitos && (texto.Length == 6 || texto.Length == 8))
            {
                texto = texto.Substring(0, 2) + "/" + texto.Substring(2, 2) + "/" + texto.Substring(4);
            }
            return DateTime.Parse(texto, ptBR);
        }
    }
}
