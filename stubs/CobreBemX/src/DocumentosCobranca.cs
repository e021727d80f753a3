// Stand-in for the commercial COM component CobreBemX: only the members 006_MitaLia calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CobreBemX
{
    /// <summary>The account's boletos. Add (a property, as the COM collection has it) appends a new empty boleto and returns it.</summary>
    public class DocumentosCobranca
    {
        private readonly List<IDocumentoCobranca> documentos = new List<IDocumentoCobranca>();

        public IDocumentoCobranca Add
        {
            get
            {
                var documento = new DocumentoCobranca();
                documentos.Add(documento);
                return documento;
            }
        }

        public int Count { get { return documentos.Count; } }

        public IDocumentoCobranca this[int indice] { get { return documentos[indice]; } }
    }

    /// <summary>One boleto. After CalcularDadosBoletos, NossoNumero holds the nosso número with its check digit.</summary>
    public interface IDocumentoCobranca
    {
        string NumeroDocumento { get; set; }
        string NossoNumero { get; set; }
        string NomeSacado { get; set; }
        string CPFSacado { get; set; }
        string CNPJSacado { get; set; }
        string EnderecoSacado { get; set; }
        string BairroSacado { get; set; }
        string CidadeSacado { get; set; }
        string EstadoSacado { get; set; }
        string CepSacado { get; set; }
        string DataDocumento { get; set; }
        string DataVencimento { get; set; }
        double ValorDocumento { get; set; }
        string Aceite { get; set; }
        string TipoDocumentoCobranca { get; set; }
        PadroesBoleto PadroesBoleto { get; }
    }

    internal class DocumentoCobranca : IDocumentoCobranca
    {
        public DocumentoCobranca()
        {
            PadroesBoleto = new PadroesBoleto();
        }

        public string NumeroDocumento { get; set; }
        public string NossoNumero { get; set; }
        public string NomeSacado { get; set; }
        public string CPFSacado { get; set; }
        public string CNPJSacado { get; set; }
        public string EnderecoSacado { get; set; }
        public string BairroSacado { get; set; }
        public string CidadeSacado { get; set; }
        public string EstadoSacado { get; set; }
        public string CepSacado { get; set; }
        public string DataDocumento { get; set; }
        public string DataVencimento { get; set; }
        public double ValorDocumento { get; set; }
        public string Aceite { get; set; }
        public string TipoDocumentoCobranca { get; set; }
        public PadroesBoleto PadroesBoleto { get; private set; }

        internal bool Calculado { get; private set; }
        internal string NossoNumeroSemDigito { get; private set; }
        internal string DigitoNossoNumero { get; private set; }
        internal string CodigoDeBarras { get; private set; }
        internal string LinhaDigitavel { get; private set; }
        internal DateTime Vencimento { get; private set; }
        internal DateTime Emissao { get; private set; }
        internal long ValorEmCentavos { get; private set; }

        /// <summary>Computes the nosso número's check digit, the 44-digit bar code and the linha digitável.</summary>
        internal void Calcula(ContaCorrenteClass contaCorrente)
        {
            Banco banco = contaCorrente.Banco;
            string numero = (NossoNumero ?? string.Empty).Trim();
            if (numero.Length == 0 || !numero.All(char.IsDigit))
                throw new Exception(string.Format("Nosso número inválido no documento {0}: \"{1}\".", NumeroDocumento, NossoNumero));
            if (numero.Length > banco.TamanhoNossoNumero)
                throw new Exception(string.Format("Nosso número {0} maior que {1} dígitos.", numero, banco.TamanhoNossoNumero));

            Vencimento = LeData(DataVencimento, "vencimento");
            Emissao = string.IsNullOrEmpty(DataDocumento) ? DateTime.Today : LeData(DataDocumento, "documento");
            ValorEmCentavos = (long)Math.Round(ValorDocumento * 100, MidpointRounding.AwayFromZero);

            NossoNumeroSemDigito = numero.PadLeft(banco.TamanhoNossoNumero, '0');
            DigitoNossoNumero = Modulo.DigitoNossoNumero(NossoNumeroSemDigito);
            CodigoDeBarras = Modulo.CodigoDeBarras(banco.Codigo, Vencimento, ValorEmCentavos, CampoLivre(contaCorrente));
            LinhaDigitavel = Modulo.LinhaDigitavel(CodigoDeBarras);
            NossoNumero = Banco.NossoNumeroCompleto(NossoNumeroSemDigito, DigitoNossoNumero);
            Calculado = true;
        }

        /// <summary>Campo livre (25 digits): agência without its digit (4), nosso número (11, left-padded or cut from the left), conta corrente (10).</summary>
        private string CampoLivre(ContaCorrenteClass contaCorrente)
        {
            string agencia = Ajusta(Agencia(contaCorrente.CodigoAgencia), 4);
            string nossoNumero = Ajusta(NossoNumeroSemDigito, 11);
            string conta = Ajusta(Digitos(contaCorrente.NumeroContaCorrente), 10);
            return agencia + nossoNumero + conta;
        }

        /// <summary>The agency's digits without its check digit ("1234-5" gives "1234").</summary>
        internal static string Agencia(string codigoAgencia)
        {
            return Digitos((codigoAgencia ?? string.Empty).Split('-')[0]);
        }

        internal static string Digitos(string texto)
        {
            return new string((texto ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        internal static string Ajusta(string digitos, int tamanho)
        {
            return digitos.Length > tamanho ? digitos.Substring(digitos.Length - tamanho) : digitos.PadLeft(tamanho, '0');
        }

        private DateTime LeData(string texto, string nome)
        {
            DateTime data;
            if (!DateTime.TryParse(texto, CultureInfo.CurrentCulture, DateTimeStyles.None, out data))
                throw new Exception(string.Format("Data de {0} inválida no documento {1}: \"{2}\".", nome, NumeroDocumento, texto));
            return data.Date;
        }
    }

    /// <summary>The boleto's texts and images, for the whole account or for one boleto.</summary>
    public class PadroesBoleto
    {
        public PadroesBoleto()
        {
            PadroesBoletoEmail = new PadroesBoletoEmail();
            PadroesBoletoImpresso = new PadroesBoletoImpresso();
        }

        public string Demonstrativo { get; set; }
        public string InstrucoesCaixa { get; set; }
        public PadroesBoletoEmail PadroesBoletoEmail { get; private set; }
        public PadroesBoletoImpresso PadroesBoletoImpresso { get; private set; }
    }

    /// <summary>The HTML boleto (GeraHTMLBoleto): images are referenced by name, relative to the page.</summary>
    public class PadroesBoletoEmail
    {
        public string URLLogotipo { get; set; }
    }

    /// <summary>The printed boleto: bar images (p.gif black, b.gif white) in CaminhoImagensCodigoBarras, and the logo file.</summary>
    public class PadroesBoletoImpresso
    {
        public string CaminhoImagensCodigoBarras { get; set; }
        public string ArquivoLogotipo { get; set; }
    }

    /// <summary>One occurrence (payment, entry, write-off...) read from a retorno file.</summary>
    public interface IOcorrenciaCobranca
    {
        string NossoNumero { get; }
        string DataOcorrencia { get; }
        string DataCredito { get; }
        bool Pagamento { get; }
        double ValorAbatimento { get; }
        double ValorDesconto { get; }
        double ValorMultaPaga { get; }
        double ValorJurosPago { get; }
        double ValorOutrosAcrescimos { get; }
        double ValorPago { get; }
        string CodigoOcorrencia { get; }
    }

    internal class OcorrenciaCobranca : IOcorrenciaCobranca
    {
        public string NossoNumero { get; set; }
        public string DataOcorrencia { get; set; }
        public string DataCredito { get; set; }
        public bool Pagamento { get; set; }
        public double ValorAbatimento { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorMultaPaga { get; set; }
        public double ValorJurosPago { get; set; }
        public double ValorOutrosAcrescimos { get; set; }
        public double ValorPago { get; set; }
        public string CodigoOcorrencia { get; set; }
    }
}
