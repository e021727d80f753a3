using System;

namespace RENRAVO.Infra.TypeExtension
{
    /// <summary>
    /// A month of a year, written as MM/yyyy. AddMonths changes this instance.
    /// </summary>
    public class MyMonthAndYear
    {
        public int Month { get; private set; }
        public int Year { get; private set; }

        public MyMonthAndYear(int month, int year)
        {
            Month = month;
            Year = year;
        }

        /// <summary>
        /// Reads "MM/yyyy" (a full "dd/MM/yyyy" date also works: its last two parts are taken).
        /// </summary>
        public MyMonthAndYear(string monthAndYear)
        {
            string[] partes = monthAndYear.Trim().Split('/');
            Month = int.Parse(partes[partes.Length - 2].Trim());
            Year = int.Parse(partes[partes.Length - 1].Trim());
        }

        public void AddMonths(int months)
        {
            int total = Year * 12 + (Month - 1) + months;
            Year = total / 12;
            Month = total % 12 + 1;
        }

        public bool IsBefore(MyMonthAndYear other)
        {
            return Year < other.Year || (Year == other.Year && Month < other.Month);
        }

        public override string ToString()
        {
            return Month.ToString("00") + "/" + Year.ToString("0000");
        }
    }
}
