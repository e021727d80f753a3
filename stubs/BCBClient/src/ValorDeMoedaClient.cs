// STAND-IN: the real BCBClient queries the Banco Central do Brasil web service, which cannot be
// reached here. This replacement reads the quotes from a source on this machine instead.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;

namespace BCBClient
{
    /// <summary>
    /// Reads the dollar quotes from the file or the URL (e.g. http://127.0.0.1:...) named by the
    /// appSettings key "BCBClient.CotacoesDoDolar". The source is plain text, one quote per
    /// line: "yyyy-MM-dd;compra;venda" with a point as decimal separator, e.g.
    /// "2024-03-05;4.9521;4.9527". Blank lines and lines starting with '#' are skipped.
    /// </summary>
    public class ValorDeMoedaClient
    {
        public const string ChaveDaFonte = "BCBClient.CotacoesDoDolar";

        /// <summary>
        /// The quote with the latest date, or null when no source is set, the file does not
        /// exist or it holds no quote. A source that cannot be read or a malformed line throws.
        /// </summary>
        public ValorDeMoedaDTO UltimaCotacaoDolar()
        {
            string fonte = ConfigurationManager.AppSettings[ChaveDaFonte];
            if (string.IsNullOrWhiteSpace(fonte))
            {
                return null;
            }

            string conteudo = leFonte(fonte.Trim());
            if (conteudo == null)
            {
                return null;
            }

            ValorDeMoedaDTO ultima = null;
            foreach (string linha in conteudo.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string texto = linha.Trim();
                if (texto.Length == 0 || texto.StartsWith("#"))
                {
                    continue;
                }
                string[] campos = texto.Split(';');
                var cotacao = new ValorDeMoedaDTO
                {
                    Data = DateTime.ParseExact(campos[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    ValorCompra = decimal.Parse(campos[1].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture),
                    ValorVenda = decimal.Parse(campos[2].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture)
                };
                if (ultima == null || cotacao.Data >= ultima.Data)
                {
                    ultima = cotacao;
                }
            }
            return ultima;
        }

        private static string leFonte(string fonte)
        {
            if (fonte.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || fonte.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using (var client = new WebClient())
                {
                    return client.DownloadString(fonte);
                }
            }
            return File.Exists(fonte) ? File.ReadAllText(fonte) : null;
        }
    }
}
