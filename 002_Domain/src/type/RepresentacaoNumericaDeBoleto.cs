/*
 * Models the 47-digit numeric line printed on a boleto, held in Representacao, and slices each
 * field from its position in that line. The line has three parts, each followed by its own check
 * digit, then the general check digit and a final part with the due factor and value. When built
 * from a barcode, the barcode fields are regrouped into these parts and each part check digit
 * comes from CalculadorDeDigitoVerificador.CalculaDVModulo10. CodigoDeBarras converts back through
 * CodigoDeBarrasDeBoleto, and an empty Representacao reads as zeros.
 */
using RENRAVO.Infra.TypeExtension;
using System;
using System.Globalization;

namespace Domain.type
{
    public class RepresentacaoNumericaDeBoleto
    {
        #region Propriedades Publicas

        /// <summary>
        /// Part 1 is at 0-8 with its digit at 9, part 2 at 10-19 with its digit at 20, and part 3
        /// at 21-30 with its digit at 31. The general digit is at 32, the due factor at 33-36 and
        /// the value at 37-46.
        /// </summary>
        public string Representacao { get; set; }

        public int CodigoDoBancoFavorecido
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                    return Representacao.Substring(0, 3).ToInt();
                return 0;
            }
        }

        public int CodigoDaMoeda
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                    return Representacao.Substring(3, 1).ToInt();
                return 0;
            }
        }

        public int DigitoVerificador
        {
            get
            {
                // Position 32 holds the general check digit, not one of the part check digits.
                if (!string.IsNullOrEmpty(Representacao))
                    return Representacao.Substring(32, 1).ToInt();
                return 0;
            }
        }

        public int FatorDeVencimento
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                    return Representacao.Substring(33, 4).ToInt();
                return 0;
            }
        }

        public decimal Valor
        {
            get
            {
                if (string.IsNullOrEmpty(Representacao))
                    return 0;
                var valorAsInteger = Representacao.Substring(37, 10).ToLong();
                // Uses the same cents rule as the barcode, so the ten digits "0000012345" give
                // 123.45.
                return Math.Round(((decimal)valorAsInteger) / 100.0M, 2);
            }
        }
        
        public string CampoLivre
        {
            get
            {
                // The free field is split over the three parts, each followed by its check digit.
                if (!string.IsNullOrEmpty(Representacao))
                    return Representacao.Substring(4, 5) + Representacao.Substring(10, 10) + Representacao.Substring(21, 10);
                return new string('0', 25);                
            }
        }

        public string CodigoDeBarras
        {
            get {
                try
                {
                    // If the barcode cannot be built, for example because the line is too short to
                    // slice, the result is null.
                    return new CodigoDeBarrasDeBoleto(this).Codigo;
                }
                catch
                {
                    return null;
                }
                
            }
        }

        #endregion

        #region Construtores

        public RepresentacaoNumericaDeBoleto() { }

        public RepresentacaoNumericaDeBoleto(string representacao)
        {
            if (representacao == null)
                throw new Exception("Representação numérica do código de barras nula!");
            if (representacao.Length == 0)
                throw new Exception("Representação numérica do código de barras vazia!");
            // The length and numeric checks apply to the stripped string, not to the raw input.
            string representacaoAsString = representacao.RemoveNonNumericChars();
            if (representacaoAsString.Length != 47)
                throw new Exception("Tamanho da representação numérica do código de barras diferente do padrão!");
            if (!representacaoAsString.IsNumeric())
                throw new Exception("Representação do código de barras não numérica!");
            this.Representacao = representacaoAsString;
        }

        public RepresentacaoNumericaDeBoleto(CodigoDeBarrasDeBoleto codigoDeBarras)
        {
            if (codigoDeBarras == null)
                throw new Exception("Código de barras nulo!");
            string codigoDoBanco = codigoDeBarras.CodigoDoBancoFavorecido.ToString("000");
            string codigoDaMoeda = codigoDeBarras.CodigoDaMoeda.ToString("0");
            string codigoDoFatorVencimento = codigoDeBarras.FatorDeVencimento.ToString("0000");
            // Formats with a fixed point in the invariant culture and then drops the point: 123.45
            // becomes "00000123.45" and then the ten digits "0000012345".
            string valor = codigoDeBarras.Valor.ToString("00000000.00", CultureInfo.InvariantCulture).Replace(".", "");
            // Part 1 holds the bank, the currency and the first 5 free-field digits. Parts 2 and 3
            // each take the next 10.
            string parte1 = codigoDoBanco + codigoDaMoeda + codigoDeBarras.CampoLivre.Substring(0, 5);
            string parte2 = codigoDeBarras.CampoLivre.Substring(5, 10);
            string parte3 = codigoDeBarras.CampoLivre.Substring(15, 10);
            // The general check digit is copied from the barcode, not recomputed.
            string dVGeral = codigoDeBarras.DigitoVerificador.ToString("0");
            string parte4 = codigoDoFatorVencimento + valor;

            var calculador = new service.CalculadorDeDigitoVerificador();
            string dVParte1 = calculador.CalculaDVModulo10(parte1).ToString("0");
            string dVParte2 = calculador.CalculaDVModulo10(parte2).ToString("0");
            string dVParte3 = calculador.CalculaDVModulo10(parte3).ToString("0");

            // The lengths add up as 9+1+10+1+10+1+1+14, giving 47 characters.
            this.Representacao = parte1 + dVParte1 + parte2 + dVParte2 + parte3 + dVParte3 + dVGeral + parte4;
        }

        #endregion
    }
}
