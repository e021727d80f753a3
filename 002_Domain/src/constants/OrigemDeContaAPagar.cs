/*
 * Names the sources of an account payable as text codes, with one code per withheld tax, and maps
 * a tax name to its withholding code.
 */
namespace Domain.constants
{
    public class OrigemDeContaAPagar
    {
        public const string OrdemDeCompra = "OrdemDeCompra";
        public const string NotaFiscal = "NotaFiscal";
        public const string Frete = "Frete";
        public const string FreteDeCompra = "FreteDeCompra";
        public const string FreteDeGraos = "FreteDeGraos";
        public const string Servicos = "Servicos";
        public const string FolhaPgto = "Folha Pgto";

        public const string RetencaoIR = "Retenção IR";
        public const string RetencaoPIS = "Retenção PIS";
        public const string RetencaoCOFINS = "Retenção COFINS";
        public const string RetencaoCSLL = "Retenção CSLL";
        public const string RetencaoISS = "Retenção ISS";
        public const string RetencaoINSS = "Retenção INSS";

        /// <summary>
        /// Matches the tax name exactly and case-sensitively, so "IRPJ" gives "Retenção IR". Any
        /// other name, a lower-case name or null falls through the switch and returns null. This is
        /// an instance method, so callers need an object of this class.
        /// </summary>
        public string OrigemPorNomeDeImpostoRetido(string nomeDoImposto)
        {
            switch (nomeDoImposto)
            {
                    case "IRPJ": return RetencaoIR;
                    case "PIS": return RetencaoPIS;
                    case "COFINS": return RetencaoCOFINS;
                    case "CSLL": return RetencaoCSLL;
                    case "ISS": return RetencaoISS;
                    case "INSS": return RetencaoINSS;    
            }
            return null;
        }
    }    
}
