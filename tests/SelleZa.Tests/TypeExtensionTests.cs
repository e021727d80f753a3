/*
 * Unit tests that pin the results of the text, number, date, month-and-year and byte-array helpers
 * and of the PDF merger, with no database involved. Many assertions call one helper both as a
 * static method and as an extension method, which holds both forms to the same result. Number
 * formatting depends on the thread culture, so that block sets pt-BR and puts the previous culture
 * back in a finally block. The PDF test builds its input documents in memory with a private
 * helper, merges them and reads the merged bytes back to check page order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using RENRAVO.Infra.Pdf;
using RENRAVO.Infra.TypeExtension;
using Xunit;

namespace SelleZa.Tests
{
    public class TypeExtensionTests
    {
        [Fact]
        public void IntegersAreReadInBrazilianFormAndBadTextGivesZero()
        {
            // A point is read as the thousands separator, so "5.000" is five thousand, not five. A
            // negative text such as "-5" yields 0, as unreadable text does.
            Assert.Equal(5000, MyInteger.Parse("5.000"));
            Assert.Equal(0, MyInteger.Parse("-5"));
            Assert.Equal(0, MyInteger.FromString("abc"));
            // ToNulableInt tells unreadable text (null) apart from a number, and it ignores blanks
            // around the digits.
            Assert.Null(MyInteger.ToNulableInt("x"));
            Assert.Equal(12, MyInteger.ToNulableInt(" 12 "));
        }

        // Due dates of obligations and payables: month ends, capped days and business days
        // (Monday to Friday).
        [Fact]
        public void DueDatesFallOnMonthEndsAndBusinessDays()
        {
            // UltimoDiaDoMes takes the month first and the year second. 2024 is a leap year, so
            // February ends on the 29th; in 2023 it ends on the 28th.
            Assert.Equal(new DateTime(2024, 2, 29), MyDate.UltimoDiaDoMes(2, 2024));
            Assert.Equal(new DateTime(2023, 2, 28), 2.UltimoDiaDoMes(2023));
            // GetNewDate caps a day past the month's length at the month's last day, so day 31 in
            // April gives the 30th. A day that exists in the month is kept as it is.
            Assert.Equal(new DateTime(2024, 4, 30), MyDate.GetNewDate(31, 4, 2024));
            Assert.Equal(new DateTime(2024, 4, 10), MyDate.GetNewDate(10, 4, 2024));

            var myDate = new MyDate();
            // Only the weekday is tested here: a weekday gives true and both weekend days give
            // false.
            Assert.True(myDate.IsDiaUtil(new DateTime(2024, 3, 8)));   // Friday
            Assert.False(myDate.IsDiaUtil(new DateTime(2024, 3, 9)));  // Saturday
            Assert.False(myDate.IsDiaUtil(new DateTime(2024, 3, 10))); // Sunday

            // DiaUtilAnterior steps back from Sunday 10 March past Saturday to Friday 8.
            // ProximoDiaUtil steps forward from Saturday 9 past Sunday to Monday 11.
            Assert.Equal(new DateTime(2024, 3, 8), MyDate.DiaUtilAnterior(new DateTime(2024, 3, 10)));
            Assert.Equal(new DateTime(2024, 3, 11), MyDate.ProximoDiaUtil(new DateTime(2024, 3, 9)));
            Assert.Equal(new DateTime(2024, 3, 29), MyDate.UltimoDiaUtilDoMes(3, 2024)); // 31st is a Sunday

            // June 2024 starts on a Saturday: its first business day is Monday the 3rd, its fifth
            // Friday the 7th; it has 20 business days, so the 25th is Friday 5 July.
            Assert.Equal(new DateTime(2024, 6, 3), myDate.DiaUtil(1, 6, 2024));
            Assert.Equal(new DateTime(2024, 6, 7), myDate.DiaUtil(5, 6, 2024));
            Assert.Equal(new DateTime(2024, 7, 5), myDate.DiaUtil(25, 6, 2024));

            // Friday plus one business day is Monday; plus five is the next Friday.
            Assert.Equal(new DateTime(2024, 3, 11), myDate.AdicionaDiasUteis(new DateTime(2024, 3, 8), 1));
            Assert.Equal(new DateTime(2024, 3, 15), myDate.AdicionaDiasUteis(new DateTime(2024, 3, 8), 5));
            // Adding zero business days returns the start date unchanged, here a Friday.
            Assert.Equal(new DateTime(2024, 3, 8), myDate.AdicionaDiasUteis(new DateTime(2024, 3, 8), 0));
        }

        // Report columns: weeks from Monday to Sunday, fortnights 1-15 and 16-end, day and month
        // counts, and date ranges.
        [Fact]
        public void PeriodsAreCutIntoWeeksFortnightsAndCounted()
        {
            var myDate = new MyDate();
            var quarta = new DateTime(2024, 3, 6);
            // Wednesday 6 March falls in the week that starts on Monday 4 and ends on Sunday 10.
            Assert.Equal(new DateTime(2024, 3, 4), myDate.AjustaParaInicioDaSemana(quarta));
            Assert.Equal(new DateTime(2024, 3, 10), myDate.AjustaParaFimDaSemana(quarta));
            // A Sunday belongs to the week that began on the Monday before it, not to the
            // following week. A Monday maps to itself.
            Assert.Equal(new DateTime(2024, 3, 4), myDate.AjustaParaInicioDaSemana(new DateTime(2024, 3, 10))); // Sunday
            Assert.Equal(new DateTime(2024, 3, 4), myDate.AjustaParaInicioDaSemana(new DateTime(2024, 3, 4)));  // Monday

            // Day 15 still belongs to the first fortnight and day 16 starts the second. The second
            // fortnight ends with the month, on the 29th in February 2024.
            Assert.Equal(new DateTime(2024, 2, 1), myDate.AjustaParaInicioDaQuinzena(new DateTime(2024, 2, 15)));
            Assert.Equal(new DateTime(2024, 2, 16), myDate.AjustaParaInicioDaQuinzena(new DateTime(2024, 2, 16)));
            Assert.Equal(new DateTime(2024, 2, 15), myDate.AjustaParaFimDaQuinzena(new DateTime(2024, 2, 3)));
            Assert.Equal(new DateTime(2024, 2, 29), myDate.AjustaParaFimDaQuinzena(new DateTime(2024, 2, 20)));
            // After a date in the first half, the next fortnight starts on the 16th of the same
            // month. After a date in the second half, it starts on the 1st of the next month, and
            // from December it crosses into the next year.
            Assert.Equal(new DateTime(2024, 2, 16), myDate.AjustaParaInicioDaProximaQuinzena(new DateTime(2024, 2, 1)));
            Assert.Equal(new DateTime(2025, 1, 1), myDate.AjustaParaInicioDaProximaQuinzena(new DateTime(2024, 12, 20)));

            // DiferencaEmDias counts calendar days and ignores the time, so 18:00 and midnight of
            // the same day give 0. The result is signed, end minus start, so a start one day after
            // the end gives -1. February 2024 has 29 days, so 1 Feb to 1 Mar gives 29.
            Assert.Equal(0, MyDate.DiferencaEmDias(new DateTime(2024, 3, 1, 18, 0, 0), new DateTime(2024, 3, 1)));
            Assert.Equal(29, new DateTime(2024, 2, 1).DiferencaEmDias(new DateTime(2024, 3, 1)));
            Assert.Equal(-1, MyDate.DiferencaEmDias(new DateTime(2024, 3, 2), new DateTime(2024, 3, 1)));
            // Months are counted with both ends: the same month is 1, a calendar year 12.
            Assert.Equal(1, MyDate.DiferencaEmMeses(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)));
            Assert.Equal(12, new DateTime(2024, 1, 1).DiferencaEmMeses(new DateTime(2024, 12, 31)));
            // November 2023 to January 2024 touches three months (November, December and January),
            // whatever the days, so the result is 3.
            Assert.Equal(3, MyDate.DiferencaEmMeses(new DateTime(2023, 11, 20), new DateTime(2024, 1, 5)));

            // Min treats a null argument as absent and returns the other date.
            Assert.Equal(new DateTime(2024, 1, 5), MyDate.Min(new DateTime(2024, 1, 5), new DateTime(2024, 2, 1)));
            Assert.Equal(new DateTime(2024, 2, 1), MyDate.Min(null, new DateTime(2024, 2, 1)));

            // Both bounds are inclusive: the start date itself and the end date both count as
            // inside. A null bound makes the result false.
            Assert.True(new DateTime(2024, 3, 1).Between(new DateTime(2024, 3, 1), new DateTime(2024, 3, 5)));
            Assert.True(new DateTime(2024, 3, 5).Between(new DateTime(2024, 3, 1), new DateTime(2024, 3, 5, 0, 0, 0)));
            Assert.False(new DateTime(2024, 3, 6).Between(new DateTime(2024, 3, 1), new DateTime(2024, 3, 5)));
            Assert.False(new DateTime(2024, 3, 2).Between(null, new DateTime(2024, 3, 5)));

            // 1 January 2024 is a Monday, so 8 January starts week 2.
            Assert.Equal(1, new DateTime(2024, 1, 7).SemanaDoAno(DayOfWeek.Monday));
            Assert.Equal(2, new DateTime(2024, 1, 8).SemanaDoAno(DayOfWeek.Monday));
        }

        // The income statements list every month from the initial to the final "MM/yyyy".
        [Fact]
        public void MonthsAndYearsAreReadComparedAndAdvanced()
        {
            // MyMonthAndYear reads "MM/yyyy" text. The two-int constructor takes the month, then
            // the year.
            var inicial = new MyMonthAndYear("11/2023");
            var final = new MyMonthAndYear("02/2024");
            Assert.Equal(11, inicial.Month);
            Assert.Equal(2023, inicial.Year);

            var meses = new List<string>();
            // AddMonths changes the instance in place, which is why the loop keeps advancing the
            // same object. IsBefore is strict, so the loop stops on the final month, and that
            // month is added after the loop.
            while (inicial.IsBefore(final))
            {
                meses.Add(inicial.ToString());
                inicial.AddMonths(1);
            }
            meses.Add(inicial.ToString());
            Assert.Equal(new[] { "11/2023", "12/2023", "01/2024", "02/2024" }, meses);
            Assert.False(final.IsBefore(new MyMonthAndYear(2, 2024)));

            // A three-monthly obligation starting in November 2023.
            var trimestral = new MyMonthAndYear(11, 2023);
            // Adding 3 to November 2023 rolls the year over: 11 + 3 = 14, which is February 2024.
            // Subtracting 14 from February 2024 goes back one year and two months, to December
            // 2022.
            trimestral.AddMonths(3);
            Assert.Equal("02/2024", trimestral.ToString());
            trimestral.AddMonths(-14);
            Assert.Equal("12/2022", trimestral.ToString());
        }

        // Values read from parameters, preferences, NF-e XML, query strings and typed dates.
        [Fact]
        public void TextIsReadAsNumbersListsFlagsAndDates()
        {
            // ToInt returns 0 for unreadable text while ToNulableInt returns null, so only the
            // nullable form can tell zero apart from a missing value.
            Assert.Equal(202311, "202311".ToInt());
            Assert.Equal(0, "abc".ToInt());
            Assert.Null("x".ToNulableInt());
            // A 14-digit value is beyond the range of int, so it is read with ToLong.
            Assert.Equal(12345678000190L, "12345678000190".ToLong());
            // ToDecimal reads the Brazilian form, with a point for thousands and a comma for
            // decimals, and gives 0 for unreadable text.
            Assert.Equal(1234.5m, "1.234,5".ToDecimal());
            Assert.Equal(0m, "abc".ToDecimal());

            // NF-e values use a point as decimal separator.
            Assert.Equal(1234.56m, "1234.56".ConvertToDecimal());
            // ConvertToDecimal gives 0 for null rather than throwing.
            Assert.Equal(0m, ((string)null).ConvertToDecimal());

            // ToIntList splits on commas and trims blanks around each item. Null gives an empty
            // list, not null.
            Assert.Equal(new List<int> { 3, 5, 8 }, "3,5, 8".ToIntList());
            Assert.Empty(((string)null).ToIntList());
            Assert.Equal(new List<string> { "pdf", "xml" }, "pdf,xml".ToList());

            // Besides "true", the letter "S" reads as true. "False" and null read as false.
            Assert.True("true".ConvertToBoolean());
            Assert.True("S".ConvertToBoolean());
            Assert.False("False".ConvertToBoolean());
            Assert.False(((string)null).ConvertToBoolean());

            // IsNumber accepts only digits, leading zeros included, and rejects a decimal point
            // and an empty string.
            Assert.True("0042".IsNumber());
            Assert.False("12.3".IsNumber());
            Assert.False("".IsNumber());
            // IsNumeric accepts a digit string far longer than a long can hold.
            Assert.True("23790504004000000000000000000000000000000000000".IsNumeric()); // 47 digits
            // IsInt accepts a leading minus sign but not a decimal part.
            Assert.True("-12".IsInt());
            Assert.False("1.0".IsInt());

            // ToDateTime reads day/month/year, so this is 5 March, not 3 May. Empty text gives
            // DateTime.MinValue.
            Assert.Equal(new DateTime(2024, 3, 5), "05/03/2024".ToDateTime());
            Assert.Equal(DateTime.MinValue, "".ToDateTime());
            Assert.Equal(new DateTime(2024, 3, 5), MyDate.FromString("05/03/2024"));
            // FromString returns null for a day that does not exist, such as 31 February, instead
            // of rolling it over.
            Assert.Null("31/02/2024".FromString());
            Assert.Equal(new DateTime(2024, 3, 5), MyDate.ToDateTime("05/03/2024"));

            // FormatAndParse accepts ddMMyy, ddMMyyyy and dd/MM/yy, each giving 1 February 2024.
            // Text it cannot read throws FormatException instead of returning a default.
            Assert.Equal(new DateTime(2024, 2, 1), "010224".FormatAndParse());
            Assert.Equal(new DateTime(2024, 2, 1), "01022024".FormatAndParse());
            Assert.Equal(new DateTime(2024, 2, 1), MyDate.FormatAndParse("01/02/24"));
            Assert.Throws<FormatException>(() => "abc".FormatAndParse());
        }

        // Masks for documents, cut and padded texts, joined lists and numbers.
        [Fact]
        public void TextsAreMaskedCutPaddedAndJoined()
        {
            // Each '#' in the mask takes the next input character in order, and the other mask
            // characters are written between them. A null input gives an empty string.
            Assert.Equal("12.345.678/0001-90", "12345678000190".Formatted("##.###.###/####-##"));
            Assert.Equal("123.456.789-01", "12345678901".Formatted("###.###.###-##"));
            Assert.Equal("(44)99876-5432", "44998765432".Formatted("(##)#####-####"));
            Assert.Equal(string.Empty, ((string)null).Formatted("#####-###"));
            // Unformatted strips the mask characters back out, leaving only the digits.
            Assert.Equal("12345678000190", "12.345.678/0001-90".Unformatted());
            // RemoveNonNumericChars drops both the hyphen and the trailing blank.
            Assert.Equal("2379", "237-9 ".RemoveNonNumericChars());

            // Truncate and LimitLength cut text to a maximum length. Shorter text comes back whole
            // and null stays null. "Retenção" cut at 5 characters gives "Reten".
            Assert.Equal("abc", "abcdef".Truncate(3));
            Assert.Equal("ab", "ab".LimitLength(10));
            Assert.Null(((string)null).LimitLength(10));
            Assert.Equal("Reten", MyString.LimitLength("Retenção", 5));
            // Left and Right return at most the count asked for. Asking 5 characters of a
            // 1-character string returns it whole instead of throwing.
            Assert.Equal("1", "123".Left(1));
            Assert.Equal("3", "123".Right(1));
            Assert.Equal("12", "1".Left(5) + "2".Right(5));
            // RemoveRight drops the given number of characters from the end.
            Assert.Equal("123456", "1234567".RemoveRight(1));

            // Complete pads an empty string to length 6 with the fill text. Repeat with a negative
            // count gives an empty string instead of throwing.
            Assert.Equal("      ", "".Complete(6, " "));
            Assert.Equal("      ", MyString.Spaces(6));
            Assert.Equal("   ", 3.Repeat(" "));
            Assert.Equal("", MyString.Repeat(-5, " "));
            Assert.Equal("Mar", "mar".Capitalize());

            // FromList and FromArray join items with the separator given. The one-argument
            // FromList of ints uses ", ".
            Assert.Equal("a, b", new List<string> { "a", "b" }.FromList(", "));
            Assert.Equal("1, 2", MyString.FromList(new List<int> { 1, 2 }));
            Assert.Equal("7,9", MyString.FromArray(new[] { 7, 9 }, ","));
            Assert.Equal("x / y", new[] { "x", "y" }.FromArray(" / "));

            // Decimal Truncate cuts toward zero instead of rounding: 1.2379 at two places is 1.23,
            // not 1.24, and -1.2379 is -1.23.
            Assert.Equal(1.23m, 1.2379m.Truncate(2));
            Assert.Equal(-1.23m, (-1.2379m).Truncate(2));

            // Formatted uses the thread's current culture, so the culture is switched to pt-BR for
            // these assertions. The finally block restores it even when an assertion fails, so
            // later code on this thread keeps the old culture.
            var cultura = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
                // Under pt-BR, the default integer format groups thousands with a point. The
                // default decimal format shows two decimal places, while the custom '#' pattern
                // drops the trailing zero.
                Assert.Equal("5.000", 5000.Formatted());
                Assert.Equal("005", 5.Formatted("000"));
                Assert.Equal("1.234,50", 1234.5m.Formatted());
                Assert.Equal("1.234,5", 1234.5m.Formatted("###,##0.##"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
            Assert.Equal("05 de março de 2024", new DateTime(2024, 3, 5).ToStringWithMonthName());
        }

        // Cache versions come from SQL Server rowversions: later stamps give larger numbers.
        [Fact]
        public void RowVersionsGiveIncreasingNumbers()
        {
            // ConvertToInt must preserve the order of rowversion stamps: a stamp that compares
            // greater byte by byte must also give the greater number. A null array gives 0.
            var anterior = new byte[] { 0, 0, 0, 0, 0, 0, 0x07, 0xD1 };
            var posterior = new byte[] { 0, 0, 0, 0, 0, 1, 0x00, 0x02 };
            Assert.Equal(2001, anterior.ConvertToInt());
            Assert.True(posterior.ConvertToInt() > anterior.ConvertToInt());
            Assert.Equal(0, ((byte[])null).ConvertToInt());
        }

        [Fact]
        public void PdfsAreMergedPageByPageInOrder()
        {
            // Merge takes a list of PDF byte arrays and returns one PDF. The inputs have two pages
            // and one page, each with its own width, so the order of pages in the output can be
            // checked.
            var merged = new PdfMerger().Merge(new List<byte[]> { novoPdf(100, 200), novoPdf(300) });

            // The merged bytes are opened again with PdfReader so the page count and widths can be
            // read from the actual output.
            using (var documento = PdfReader.Open(new MemoryStream(merged), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(3, documento.PageCount);
                Assert.Equal(100, documento.Pages[0].Width.Point);
                Assert.Equal(200, documento.Pages[1].Width.Point);
                Assert.Equal(300, documento.Pages[2].Width.Point);
            }
        }

        /// <summary>
        /// Builds an in-memory PDF with one page for each width given, in points, so each page can
        /// be recognised after the merge.
        /// </summary>
        private static byte[] novoPdf(params int[] larguras)
        {
            using (var documento = new PdfDocument())
            {
                foreach (var largura in larguras)
                {
                    documento.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(largura);
                }
                using (var stream = new MemoryStream())
                {
                    // Saving to a MemoryStream and calling ToArray gives the whole document as
                    // bytes before the stream and the document are disposed.
                    documento.Save(stream);
                    return stream.ToArray();
                }
            }
        }
    }
}
