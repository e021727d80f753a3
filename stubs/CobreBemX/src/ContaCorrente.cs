// Stand-in for the commercial COM component CobreBemX: only the members 006_MitaLia calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CobreBemX
{
    /// <summary>The component's account interface (COM coclass pattern: ContaCorrenteClass implements it).</summary>
    public interface ContaCorrente
    {
        DocumentosCobranca DocumentosCobranca { get; }
    }

    /// <summary>One collection account: its bank rules, its boletos, its remessa and retorno files.</summary>
    public class ContaCorrenteClass : ContaCorrente
    {
        private string arquivoLicencaTexto;
        private Banco banco = Banco.Identifica(null);
        private readonly DocumentosCobranca documentosCobranca = new DocumentosCobranca();
        private readonly List<IOcorrenciaCobranca> ocorrenciasCobranca = new List<IOcorrenciaCobranca>();

        public ContaCorrenteClass()
        {
            PadroesBoleto = new PadroesBoleto();
            ArquivoRemessa = new ArquivoRemessa();
            ArquivoRetorno = new ArquivoRetorno();
            GeraHTMLBoleto = new HTMLBoletos(this);
        }

        /// <summary>
        /// The licence text. It names the bank it was issued for (a line "Banco=237"), which picks the bank's
        /// rules; the licence itself is never accepted: UltimaMensagemErro always reports it as not valid.
        /// </summary>
        public string ArquivoLicencaTexto
        {
            get { return arquivoLicencaTexto; }
            set
            {
                arquivoLicencaTexto = value;
                banco = Banco.Identifica(value);
                UltimaMensagemErro = "Licença de uso do CobreBemX inválida: o texto da licença não pôde ser validado.";
            }
        }

        /// <summary>The last error the component met; null while there is none.</summary>
        public string UltimaMensagemErro { get; private set; }

        public string CodigoAgencia { get; set; }
        public string NumeroContaCorrente { get; set; }
        public string CodigoCedente { get; set; }

        public PadroesBoleto PadroesBoleto { get; private set; }
        public DocumentosCobranca DocumentosCobranca { get { return documentosCobranca; } }
        public ArquivoRemessa ArquivoRemessa { get; private set; }
        public ArquivoRetorno ArquivoRetorno { get; private set; }
        public IEnumerable<IOcorrenciaCobranca> OcorrenciasCobranca { get { return ocorrenciasCobranca; } }

        public LayoutsArquivo LayoutsArquivoRemessa { get { return new LayoutsArquivo(Cnab400.Layouts); } }
        public LayoutsArquivo LayoutsArquivoRetorno { get { return new LayoutsArquivo(Cnab400.Layouts); } }

        /// <summary>Masks of the bank ('0' = a digit); null where the bank sets none.</summary>
        public string MascaraNossoNumero { get { return banco.MascaraNossoNumero; } }
        public string MascaraCodigoAgencia { get { return banco.MascaraCodigoAgencia; } }
        public string MascaraContaCorrente { get { return banco.MascaraContaCorrente; } }
        public string MascaraCodigoCedente { get { return banco.MascaraCodigoCedente; } }

        /// <summary>GeraHTMLBoleto[i]: the HTML of boleto i.</summary>
        public HTMLBoletos GeraHTMLBoleto { get; private set; }

        internal Banco Banco { get { return banco; } }

        /// <summary>Computes each boleto's data: the nosso número with its check digit, the bar code and the linha digitável.</summary>
        public void CalcularDadosBoletos()
        {
            for (int i = 0; i < documentosCobranca.Count; i++)
                Calcula((DocumentoCobranca)documentosCobranca[i]);
        }

        internal DocumentoCobranca Calcula(DocumentoCobranca documento)
        {
            if (!documento.Calculado)
                documento.Calcula(this);
            return documento;
        }

        /// <summary>Prints every boleto without a preview on the default printer (stand-in: a file in the printer folder).</summary>
        public void ImprimeBoletosSemPreview()
        {
            var html = new StringBuilder();
            for (int i = 0; i < documentosCobranca.Count; i++)
                html.Append(BoletoHtml.Gera(this, Calcula((DocumentoCobranca)documentosCobranca[i]), true));
            Impressora.Imprime(html.ToString());
        }

        /// <summary>Writes the remessa file ArquivoRemessa.Diretorio/Arquivo in ArquivoRemessa.Layout.</summary>
        public void GravaArquivoRemessa()
        {
            var documentos = new List<DocumentoCobranca>();
            for (int i = 0; i < documentosCobranca.Count; i++)
                documentos.Add(Calcula((DocumentoCobranca)documentosCobranca[i]));
            Cnab400.GravaRemessa(this, documentos);
        }

        /// <summary>Reads the retorno file ArquivoRetorno.Diretorio/Arquivo in ArquivoRetorno.Layout into OcorrenciasCobranca.</summary>
        public void CarregaArquivosRetorno()
        {
            ocorrenciasCobranca.Clear();
            ocorrenciasCobranca.AddRange(Cnab400.CarregaRetorno(this));
        }
    }

    /// <summary>GeraHTMLBoleto[i] of ContaCorrenteClass.</summary>
    public class HTMLBoletos
    {
        private readonly ContaCorrenteClass contaCorrente;

        internal HTMLBoletos(ContaCorrenteClass contaCorrente)
        {
            this.contaCorrente = contaCorrente;
        }

        public string this[int indice]
        {
            get { return BoletoHtml.Gera(contaCorrente, contaCorrente.Calcula((DocumentoCobranca)contaCorrente.DocumentosCobranca[indice]), false); }
        }
    }

    /// <summary>The layouts a file can be written or read in.</summary>
    public class LayoutsArquivo
    {
        private readonly string[] layouts;

        internal LayoutsArquivo(string[] layouts)
        {
            this.layouts = layouts;
        }

        public int Count { get { return layouts.Length; } }

        public string this[int indice] { get { return layouts[indice]; } }
    }

    /// <summary>Where and in which layout the remessa file is written.</summary>
    public class ArquivoRemessa
    {
        public string Diretorio { get; set; }
        public string Arquivo { get; set; }
        public string Layout { get; set; }
    }

    /// <summary>Where and in which layout the retorno file is read; Sequencia and DataGravacao come from its header.</summary>
    public class ArquivoRetorno
    {
        public string Diretorio { get; set; }
        public string Arquivo { get; set; }
        public string Layout { get; set; }
        public int Sequencia { get; internal set; }
        public string DataGravacao { get; internal set; }
    }

    /// <summary>The default printer's stand-in: each print job becomes an HTML file in a folder of the temp directory.</summary>
    internal static class Impressora
    {
        internal static string Imprime(string html)
        {
            string pasta = Path.Combine(Path.GetTempPath(), "CobreBemX", "Impressora");
            Directory.CreateDirectory(pasta);
            string arquivo = Path.Combine(pasta, "boletos-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff", CultureInfo.InvariantCulture) + ".html");
            File.WriteAllText(arquivo, "<html><body>" + html + "</body></html>", Encoding.UTF8);
            return arquivo;
        }
    }
}
