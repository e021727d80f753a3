/*
 * Holds a date range, set through the properties or the two-date constructor, and gives it as
 * day/month/year text.
 */
using System;

namespace Domain.dto
{
    /// <summary>
    /// Date range. Descricao gives it as text, for example "01/01/2024 a 31/12/2024".
    /// </summary>
    public class PeriodoDTO
    {
        public PeriodoDTO()
        {
        }

        public PeriodoDTO(DateTime dataInicial, DateTime dataFinal)
        {
            DataInicial = dataInicial;
            DataFinal = dataFinal;
        }

        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }

        public string Descricao
        {
            // The "/" in each pattern becomes the current culture's date separator, and the time
            // of day is left out.
            get { return string.Format("{0:dd/MM/yyyy} a {1:dd/MM/yyyy}", DataInicial, DataFinal); }
        }
    }
}
