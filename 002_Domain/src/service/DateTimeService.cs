/*
 * Moves a date forward by one period given by name, using either whole-month steps or fixed day
 * counts.
 */
using System;

namespace Domain.service
{
    public class DateTimeService
    {
        public DateTime Incrementa(DateTime data, string frequencia)
        {
            switch (frequencia)
            {
                case "Diária":
                    return data.AddDays(1);
                case "Semanal":
                    return data.AddDays(7);
                case "Quinzenal":
                    return data.AddDays(15);
                case "Mensal":
                    // AddMonths stops at the month's last day, so 31 January moves to the end of
                    // February, while MensalTrintaDias always adds exactly 30 days.
                    return data.AddMonths(1);
                case "MensalTrintaDias":
                    return data.AddDays(30);
                case "Bimestral":
                    return data.AddMonths(2);
                case "Trimestral":
                    return data.AddMonths(3);
                case "Semestral":
                    return data.AddMonths(6);
                case "Anual":
                    return data.AddMonths(12);
                default:
                    // Any other name, null included, gives the same day with its time of day
                    // dropped.
                    return new DateTime(data.Year, data.Month, data.Day);
            }
        }
    }
}
