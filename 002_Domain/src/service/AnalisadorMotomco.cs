/*
 * Reads the text lines of reports printed by a MOTOMCO grain analyser and pulls single readings
 * out of them. ExtraiPaginas first cuts the whole file into pages, each starting at a line that
 * contains MOTOMCO, and every other method then takes one such page. Header fields (date and time,
 * plate, lot, sample and product) are read from fixed line positions in the page. The five
 * measurements are found by the first line that contains their label. A missing line gives null,
 * except for the date, which falls back to DateTime.Now; malformed numbers or dates throw from the
 * Convert and DateTime calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Domain.service
{
    public class AnalisadorMotomco
    {
        /// <summary>
        /// Labels are matched with case-sensitive Contains, so "IMPUREZA" also matches a line
        /// reading "IMPUREZAS", and only the first matching line in a page counts.
        /// </summary>
        const string Umidade = "UMIDADE";
        const string Temperatura = "TEMPERATURA";
        const string PesoHectolitrico = "PESO HECTOLITRO";
        const string Impurezas = "IMPUREZA";
        const string Avariados = "AVARIADO";

        /// <summary>
        /// Lines before the first MOTOMCO line are dropped, and a file without one yields an empty
        /// list. For example ["x", "MOTOMCO", "a", "MOTOMCO", "b"] becomes [["MOTOMCO", "a"],
        /// ["MOTOMCO", "b"]].
        /// </summary>
        public List<List<string>> ExtraiPaginas(List<string> arquivo)
        {
            var paginasExtraidas = new List<List<string>>();

            var primeiraPagina = arquivo.FirstOrDefault(s => s.Contains("MOTOMCO"));
            if (primeiraPagina == null) { return paginasExtraidas; }

            // IndexOf returns the first equal line, which is the same line FirstOrDefault found,
            // since any earlier equal line would also have contained the marker.
            var indicePrimeiraPagina = arquivo.IndexOf(primeiraPagina);
            var indiceUltimoElemento = arquivo.Count - 1;
            var conjuntoDePaginas = new List<string>();

            for (var i = indicePrimeiraPagina; i <= indiceUltimoElemento; i++)
            {
                // The Any check stops the very first marker line from closing an empty page.
                if (arquivo[i].Contains("MOTOMCO") && conjuntoDePaginas.Any())
                {
                    // A copy is stored because the working list is cleared and reused for the next
                    // page.
                    paginasExtraidas.Add(conjuntoDePaginas.ToList());
                    conjuntoDePaginas.Clear();
                }

                conjuntoDePaginas.Add(arquivo[i]);
            }

            // The last page has no later marker to close it, so it is added here.
            if (conjuntoDePaginas.Any())
            {
                paginasExtraidas.Add(conjuntoDePaginas.ToList());
            }

            return paginasExtraidas;
        }

        /// <summary>
        /// Reads the date and time from the page line at index 4, the fifth line.
        /// </summary>
        public DateTime ExtraiDataEHora(List<string> pagina)
        {
            var data = pagina.ElementAtOrDefault(4);
            if (data == null)
            {
                return DateTime.Now;
            }

            // removendo caracteres não numericos reduz boa parte dos casos de possíveis falhas na data
            var dataSomenteNumeros = Regex.Replace(data, @"[^\d.]", "");
            // substitui . por , pois o parse função de forma diferente em maquinas com configuracoes diferentes
            dataSomenteNumeros = dataSomenteNumeros.Replace(".", ",");

            // parse da data
            int dia = Convert.ToInt32(dataSomenteNumeros.Substring(0, 2));
            int mes = Convert.ToInt32(dataSomenteNumeros.Substring(2, 2));
            int ano = Convert.ToInt32(dataSomenteNumeros.Substring(4, 4));

            //parse hora
            int hora = Convert.ToInt32(dataSomenteNumeros.Substring(8, 2));
            int minuto = Convert.ToInt32(dataSomenteNumeros.Substring(10, 2));
            int segundo = Convert.ToInt32(dataSomenteNumeros.Substring(12, 2));

            // The stripped text must begin with 14 digits laid out as ddMMyyyyHHmmss; a device
            // line printed as "dd/MM/yyyy HH:mm:ss" reduces to exactly those digits. Fewer
            // characters make Substring throw ArgumentOutOfRangeException, and impossible values
            // make the DateTime constructor throw.
            return new DateTime(ano, mes, dia, hora, minuto, segundo);
        }

        /// <summary>
        /// The plate is the page line at index 5, with the "Placa:" label removed and surrounding
        /// spaces trimmed.
        /// </summary>
        public string ExtraiPlacaDoVeiculo(List<string> pagina)
        {
            var placa = pagina.ElementAtOrDefault(5);

            if (placa != null)
            {
                return placa.Replace("Placa:", "").Trim();
            }

            return null;
        }

        /// <summary>
        /// The lot is the page line at index 6, with the "Lote:" label removed and the result
        /// trimmed.
        /// </summary>
        public string ExtraiNumeroDoLote(List<string> pagina)
        {
            var lote = pagina.ElementAtOrDefault(6);
            if (lote != null)
            {
                return lote.Replace("Lote:", "").Trim();
            }

            return null;
        }

        /// <summary>
        /// The sample is the page line at index 7. Only digits and dots are kept, and a line with
        /// neither yields null rather than zero.
        /// </summary>
        public int? ExtraiNumeroDaAmostra(List<string> pagina)
        {
            var amostra = pagina.ElementAtOrDefault(7);
            if (amostra == null)
            {
                return null;
            }

            var amostraSomenteNumeros = Regex.Replace(amostra, @"[^\d.]", "");

            if (!string.IsNullOrEmpty(amostraSomenteNumeros))
            {
                return Convert.ToInt32(amostraSomenteNumeros);
            }

            return null;
        }

        /// <summary>
        /// The product is the page line at index 8, with the upper-case "PRODUTO:" label removed
        /// and the result trimmed.
        /// </summary>
        public string ExtraiNomeDoProduto(List<string> pagina)
        {
            var produto = pagina.ElementAtOrDefault(8);
            if (produto != null)
            {
                return produto.Replace("PRODUTO:", "").Trim();
            }

            return null;
        }

        /// <summary>
        /// For example, "UMIDADE 13.5 %" keeps "13.5", becomes "13,5" and parses as 13.5 under
        /// pt-BR, where the comma is the decimal separator. A label line with no digits or dots
        /// gives null.
        /// </summary>
        public decimal? ExtraiUmidade(List<string> pagina)
        {
            var inicioLinhaUmidade = pagina.FirstOrDefault(l => l.Contains(Umidade));

            if (inicioLinhaUmidade == null)
            {
                return null;
            }
            // removendo caracteres não numericos reduz boa parte dos casos de possíveis falhas no valor
            var umidadeSomenteNumeros = Regex.Replace(inicioLinhaUmidade, @"[^\d.]", "");
            // substitui . por , pois o parse função de forma diferente em maquinas com configuracoes diferentes
            umidadeSomenteNumeros = umidadeSomenteNumeros.Replace(".", ",");

            if (!string.IsNullOrEmpty(umidadeSomenteNumeros))
            {
                return Convert.ToDecimal(umidadeSomenteNumeros, CultureInfo.GetCultureInfo("pt-BR"));
            }

            return null;
        }

        /// <summary>
        /// Takes the same strip, comma and pt-BR parse steps as ExtraiUmidade, keyed on the
        /// TEMPERATURA label.
        /// </summary>
        public decimal? ExtraiTemperatura(List<string> pagina)
        {
            var inicioLinhaTemperatura = pagina.FirstOrDefault(l => l.Contains(Temperatura));

            if (inicioLinhaTemperatura == null)
            {
                return null;
            }

            var temperaturaSomenteNumeros = Regex.Replace(inicioLinhaTemperatura, @"[^\d.]", "");
            temperaturaSomenteNumeros = temperaturaSomenteNumeros.Replace(".", ",");

            if (!string.IsNullOrEmpty(temperaturaSomenteNumeros))
            {
                return Convert.ToDecimal(temperaturaSomenteNumeros, CultureInfo.GetCultureInfo("pt-BR"));
            }

            return null;
        }

        /// <summary>
        /// Takes the same steps as ExtraiUmidade, keyed on the PESO HECTOLITRO label.
        /// </summary>
        public decimal? ExtraiPesoHectolitrico(List<string> pagina)
        {
            var inicioLinhaPesoHectolitro = pagina.FirstOrDefault(l => l.Contains(PesoHectolitrico));

            if (inicioLinhaPesoHectolitro == null)
            {
                return null;
            }

            var pesoHectolitroSomenteNumeros = Regex.Replace(inicioLinhaPesoHectolitro, @"[^\d.]", "");
            pesoHectolitroSomenteNumeros = pesoHectolitroSomenteNumeros.Replace(".", ",");

            if (!string.IsNullOrEmpty(pesoHectolitroSomenteNumeros))
            {
                return Convert.ToDecimal(pesoHectolitroSomenteNumeros, CultureInfo.GetCultureInfo("pt-BR"));
            }

            return null;
        }

        /// <summary>
        /// Takes the same steps as ExtraiUmidade, keyed on the IMPUREZA label.
        /// </summary>
        public decimal? ExtraiImpurezas(List<string> pagina)
        {
            var inicioLinhaImpurezas = pagina.FirstOrDefault(l => l.Contains(Impurezas));

            if (inicioLinhaImpurezas == null)
            {
                return null;
            }

            var impurezaSomenteNumeros = Regex.Replace(inicioLinhaImpurezas, @"[^\d.]", "");
            impurezaSomenteNumeros = impurezaSomenteNumeros.Replace(".", ",");

            if (!string.IsNullOrEmpty(impurezaSomenteNumeros))
            {
                return Convert.ToDecimal(impurezaSomenteNumeros, CultureInfo.GetCultureInfo("pt-BR"));
            }

            return null;
        }

        /// <summary>
        /// Takes the same steps as ExtraiUmidade, keyed on the AVARIADO label.
        /// </summary>
        public decimal? ExtraiAvariados(List<string> pagina)
        {
            var inicioLinhaAvariados = pagina.FirstOrDefault(l => l.Contains(Avariados));

            if (inicioLinhaAvariados == null)
            {
                return null;
            }

            var avariadoSomenteNumeros = Regex.Replace(inicioLinhaAvariados, @"[^\d.]", "");
            avariadoSomenteNumeros = avariadoSomenteNumeros.Replace(".", ",");

            if (!string.IsNullOrEmpty(avariadoSomenteNumeros))
            {
                return Convert.ToDecimal(avariadoSomenteNumeros, CultureInfo.GetCultureInfo("pt-BR"));
            }

            return null;
        }
    }
}
