/*
 * Models a 44-digit boleto barcode held as a digit string in Codigo, and exposes each
 * fixed-position field as a computed property sliced from it. An instance comes from a raw string,
 * which is stripped and validated, or from a RepresentacaoNumericaDeBoleto, whose 47-digit line is
 * put back into barcode order. RepresentacaoNumerica goes the other way by passing this object to
 * RepresentacaoNumericaDeBoleto, so the two types convert into each other. While Codigo is null or
 * empty, the numeric fields read as zero and the free field reads as 25 zeros.
 */
using RENRAVO.Infra.TypeExtension;
using System;

namespace Domain.type
{
    public class CodigoDeBarrasDeBoleto
    {
        #region Propriedades Públicas

        /// <summary>
        /// The getters below slice these positions: bank 0-2, currency 3, check digit 4, due factor
        /// 5-8, value 9-18 and free field 19-43. Setting this directly skips the constructor
        /// checks.
        /// </summary>
        public string Codigo { get; set; }

        public int CodigoDoBancoFavorecido
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                    return Codigo.Substring(0,3).ToInt();
                return 0;
            }
        }

        public int CodigoDaMoeda
        {
            get {
                if (!string.IsNullOrEmpty(Codigo))
                    return Codigo.Substring(3, 1).ToInt();
                return 0;
            }
        }

        public int DigitoVerificador
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                    return Codigo.Substring(4, 1).ToInt();
                return 0;
            }
        }

        public int FatorDeVencimento
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                    return Codigo.Substring(5, 4).ToInt();
                return 0;
            }
        }

        public decimal Valor
        {
            get
            {
                if (string.IsNullOrEmpty(Codigo))
                    return 0;
                // The ten value digits hold cents, so "0000012345" parses to 12345 and gives
                // 123.45.
                long valorAsInteger = Codigo.Substring(9, 10).ToLong();
                return Math.Round(((decimal)valorAsInteger)/100.0M,2);
            }
        }

        public string CampoLivre
        {
            get {
                if (!string.IsNullOrEmpty(Codigo))
                    return Codigo.Substring(19, 25);
                return new string('0', 25);
            }
        }

        public string RepresentacaoNumerica
        {
            get
            {
                // Any exception while building the numeric line is swallowed and reported as null.
                try
                {
                    return new RepresentacaoNumericaDeBoleto(this).Representacao;
                }
                catch
                {
                    return null;
                }
                
            }
        }

        public DateTime DataDeVencimento
        {
            get
            {
                DateTime baseData =  new DateTime(1997, 10, 07);
                // The due factor counts days from a fixed base date, so a factor of 1000 gives the
                // day 1000 days after it. An empty code has factor 0 and returns the base date
                // itself.
                return baseData.AddDays((double)FatorDeVencimento);
            }
        }

        #endregion

        #region Construtores

        public CodigoDeBarrasDeBoleto() { }

        public CodigoDeBarrasDeBoleto(string codigo)
        {
            // Null and empty input are rejected before stripping. The length and numeric checks
            // apply to the stripped string.
            if (codigo == null)
                throw new Exception("Código de barras nulo!");
            if (codigo.Length == 0)
                throw new Exception("Código de barras vazio!");
            string codigoDeBarras = codigo.RemoveNonNumericChars();
            if (codigoDeBarras.Length != 44)
                throw new Exception("Tamanho do código de barras diferente do padrão!");
            if (!codigoDeBarras.IsNumeric())
                throw new Exception("Código de barras não numérico!");
            this.Codigo = codigoDeBarras;
        }

        public CodigoDeBarrasDeBoleto(RepresentacaoNumericaDeBoleto representacao)
        {
            if (representacao == null)
                throw new Exception("Representação numérica do código de barras nula!");

            // Positions 9, 20 and 31 are skipped because they hold the check digits of the first
            // three parts. Position 32, the general check digit, is kept and returns to barcode
            // position 4.
            var parte1 = representacao.Representacao.Substring(0, 9);
            var parte2 = representacao.Representacao.Substring(10, 10);//EXCLUINDO O DV
            var parte3 = representacao.Representacao.Substring(21, 10);//EXCLUINDO O DV
            var dvGeral = representacao.Representacao.Substring(32, 1);
            var parte4 = representacao.Representacao.Substring(33, 14);

            var codigoDoBanco = parte1.Substring(0, 3);
            var moeda = parte1.Substring(3, 1);
            var campoLivre = parte1.Substring(4, 5) + parte2 + parte3;

            var fatorVencimento = parte4.Substring(0, 4);
            var valor = parte4.Substring(4, 10);

            // The pieces are joined as bank, currency, general check digit, due factor, value and
            // the 25-digit free field, which is 44 characters when the line has 47.
            this.Codigo = codigoDoBanco + moeda + dvGeral + fatorVencimento + valor + campoLivre;
        }

        

        #endregion
    }
}
