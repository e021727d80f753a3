/*
 * Exercises the document-sharing web endpoints over plain HTTP, against the host shared by the
 * "Host" collection. Each test first creates its own folder, document type and files through the
 * administration WCF client. It then calls the HTTP paths that list, send, zip or merge them, and
 * checks the status, content type and body. Chama is the single request path: a null form means a
 * GET, a form string means a url-encoded POST, and error statuses come back as a Resposta rather
 * than as an exception. Every construction runs PreparaSystemWeb before any request is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Domain.bo;
using Domain.entity;
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// The REST jobs of ICompartilhamentoDeDocumentosService (WebHttpBinding), called over HTTP as the browser does;
    /// the folders and files they show are made through IAdministracaoService.
    /// </summary>
    [Collection("Host")]
    public class CompartilhamentoDeDocumentosTests
    {
        /// <summary>
        /// ISO-8859-1 maps each byte to one character, so Texto never fails on binary bodies. The
        /// same static instance is also the lock object of PreparaSystemWeb.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        private readonly HostFixture host;
        private readonly IAdministracaoService administracao;

        public CompartilhamentoDeDocumentosTests(HostFixture host)
        {
            this.host = host;
            administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // Runs for every test instance. The lock keeps two constructions from reading and
            // writing the configuration field at the same time.
            PreparaSystemWeb();
        }

        /// <summary>
        /// The form bodies are parsed with System.Web's HttpUtility. Under Mono, its first use in an AppDomain that is not
        /// the process's default one (the test runner's) swaps the configuration system for System.Web's, which does not
        /// read this domain's config file, and the services lose their connection setting. The start (Host.exe) runs in
        /// the default domain, where this does not happen. So System.Web is brought up once here and the configuration
        /// system put back.
        /// </summary>
        private static void PreparaSystemWeb()
        {
            lock (Latin1)
            {
                var campo = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                // Read before the call on the next line, because that call is what replaces it.
                object configuracao = campo.GetValue(null);
                // Passing true makes GetType throw if System.Web cannot be loaded, so the
                // constructor fails at once instead of a later service call.
                // ParseQueryString("a=1") is only a cheap first use.
                Type.GetType("System.Web.HttpUtility, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true).GetMethod("ParseQueryString", new[] { typeof(string) }).Invoke(null, new object[] { "a=1" });
                // Must come after the HttpUtility call, or System.Web's configuration system would
                // stay in place.
                campo.SetValue(null, configuracao);
            }
        }

        private static string Unico(string prefixo)
        {
            // For example, "PASTA 3F2A9C1B": the prefix, a space, and the first 8 hex digits of a
            // new GUID in upper case. This keeps each test's rows apart from earlier runs in the
            // same database.
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        private string Url(string caminho)
        {
            // caminho may carry its own query string, as in "Imagem?nome=folder.png".
            return "http://127.0.0.1:" + host.Port + "/CompartilhamentoDeDocumentosService.svc/" + caminho;
        }

        /// <summary>
        /// A fully read HTTP answer, so tests can check status, headers and body after the response
        /// has been closed.
        /// </summary>
        private class Resposta
        {
            public HttpStatusCode Situacao;
            public string Tipo;
            public string Disposicao;
            public byte[] Corpo;
            /// <summary>
            /// Decoded as Latin-1, which suits ASCII markers and HTML checks. Tests that look for
            /// accented UTF-8 text decode Corpo themselves.
            /// </summary>
            public string Texto { get { return Latin1.GetString(Corpo); } }
        }

        private Resposta Chama(string caminho, string formulario)
        {
            var request = (HttpWebRequest)WebRequest.Create(Url(caminho));
            if (formulario != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // The form is sent as UTF-8 and is written before GetResponse, which is what sends
                // the request.
                byte[] corpo = Encoding.UTF8.GetBytes(formulario);
                using (var saida = request.GetRequestStream())
                {
                    saida.Write(corpo, 0, corpo.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // Non-2xx statuses raise WebException but still carry a response. That response is
                // used like a success so tests can assert on a refusal. Only failures with no
                // response at all, such as a refused connection, are rethrown.
                response = (HttpWebResponse)e.Response;
                if (response == null) throw;
            }
            using (response)
            using (var memoria = new MemoryStream())
            {
                // The body is copied to memory before the using block disposes the response.
                response.GetResponseStream().CopyTo(memoria);
                return new Resposta { Situacao = response.StatusCode, Tipo = response.ContentType, Disposicao = response.Headers["Content-Disposition"], Corpo = memoria.ToArray() };
            }
        }

        private static string Campo(string nome, object valor)
        {
            // EscapeDataString keeps "&", "=" or spaces in a value from splitting the form.
            // Callers join the fields with "&"; a repeated name, as with several "checkbox"
            // fields, stays repeated.
            return nome + "=" + Uri.EscapeDataString(valor.ToString());
        }

        private Pasta NovaPasta()
        {
            return administracao.SalvaPasta(host.SessionId, new Pasta { Nome = Unico("PASTA") });
        }

        private int NovoArquivo(Pasta pasta, TipoDeDocumento tipo, string nome, string extensao, byte[] dados)
        {
            // The file belongs to user 1 and is dated today. Tamanho is the byte count, for
            // example 2 for { 1, 2 }. Only the id the service assigned is returned.
            return administracao.SalvaArquivo(host.SessionId, new Arquivo { Nome = nome, Extensao = extensao, IdPasta = pasta.Id, IdTipoDeDocumento = tipo.Id, IdUsuario = 1, ArquivadoEm = DateTime.Today, Dados = dados, Tamanho = dados.Length }).Id;
        }

        private TipoDeDocumento NovoTipo()
        {
            return administracao.SalvaTipoDeDocumento(host.SessionId, new TipoDeDocumento { Tipo = Unico("TIPO") });
        }

        private static byte[] Pdf(int paginas)
        {
            var documento = new PdfDocument();
            for (int i = 0; i < paginas; i++) documento.AddPage();
            using (var memoria = new MemoryStream())
            {
                // false leaves the MemoryStream open so ToArray can still read it. Pdf(2) gives a
                // blank two-page document.
                documento.Save(memoria, false);
                return memoria.ToArray();
            }
        }

        [Fact]
        public void LoginPageAndItsAssetsAreServed()
        {
            // The database name alone is the login page's path. The page must contain a logo link
            // with that name and no unreplaced placeholder.
            var pagina = Chama(HostFixture.Banco, null);
            Assert.StartsWith("text/html", pagina.Tipo);
            Assert.Contains("Logotipo?nomeDoBancoDeDados=" + HostFixture.Banco, pagina.Texto);
            Assert.DoesNotContain("{nomeDoBancoDeDados}", pagina.Texto);

            var css = Chama("w3.css", null);
            Assert.StartsWith("text/css", css.Tipo);
            Assert.Contains(".w3-", css.Texto);

            var imagem = Chama("Imagem?nome=folder.png", null);
            Assert.Equal(HttpStatusCode.OK, imagem.Situacao);
            // Only the first four bytes are compared.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, imagem.Corpo.Take(4));

            var logotipo = Chama("Logotipo?nomeDoBancoDeDados=" + HostFixture.Banco, null);
            Assert.Equal(HttpStatusCode.OK, logotipo.Situacao);
            Assert.NotEmpty(logotipo.Corpo);
        }

        [Fact]
        public void WebLoginIsRefusedByTheLicenceCheck()
        {
            // The same credentials a client would send. The test expects the licence check to
            // refuse them, and reads the body as UTF-8 because the message is accented.
            var resposta = Chama("Login", string.Join("&", Campo("nomeDoBancoDeDados", HostFixture.Banco), Campo("nomeDoUsuario", "ADMIN"), Campo("senha", "admin")));
            Assert.NotEqual(HttpStatusCode.OK, resposta.Situacao);
            Assert.Contains("Operação não permitida!", Encoding.UTF8.GetString(resposta.Corpo));
        }

        [Fact]
        public void SharedFoldersAndFilesAreListed()
        {
            var pasta = NovaPasta();
            var subpasta = administracao.SalvaPasta(host.SessionId, new Pasta { Nome = Unico("SUB"), IdPasta = pasta.Id });
            var tipo = NovoTipo();
            string nome = Unico("RELATORIO");
            NovoArquivo(pasta, tipo, nome, ".txt", new byte[] { 1, 2 });

            // A folder's list must show both its files and its direct subfolders by name.
            var lista = Chama("Lista", string.Join("&", Campo("sessionId", host.SessionId), Campo("idPasta", pasta.Id)));
            Assert.Equal(HttpStatusCode.OK, lista.Situacao);
            Assert.StartsWith("text/html", lista.Tipo);
            Assert.Contains(nome, lista.Texto);
            Assert.Contains(subpasta.Nome, lista.Texto);

            // An unknown session id must not get an OK answer.
            var invalida = Chama("Lista", string.Join("&", Campo("sessionId", "nao-existe"), Campo("idPasta", pasta.Id)));
            Assert.NotEqual(HttpStatusCode.OK, invalida.Situacao);
        }

        [Fact]
        public void SharedDocumentsAreDownloadedZippedAndMerged()
        {
            var pasta = NovaPasta();
            var tipo = NovoTipo();
            int texto = NovoArquivo(pasta, tipo, "notas", ".csv", Encoding.ASCII.GetBytes("conteudo"));
            int pdf1 = NovoArquivo(pasta, tipo, "um", ".pdf", Pdf(1));
            int pdf2 = NovoArquivo(pasta, tipo, "dois", ".pdf", Pdf(2));

            var arquivo = Chama("Consulta", string.Join("&", Campo("sessionId", host.SessionId), Campo("idArquivo", texto)));
            // The file comes back byte for byte, and its content type follows the ".csv"
            // extension.
            Assert.Equal("conteudo", Encoding.ASCII.GetString(arquivo.Corpo));
            Assert.StartsWith("text/csv", arquivo.Tipo);

            // Two "checkbox" fields select two files. Entries are named Nome plus Extensao; the
            // names are sorted before comparing because entry order is not part of the check.
            var zip = Chama("Compacta", string.Join("&", Campo("sessionId", host.SessionId), Campo("checkbox", texto), Campo("checkbox", pdf1)));
            Assert.Contains("Documentos.zip", zip.Disposicao);
            using (var entrada = new ZipInputStream(new MemoryStream(zip.Corpo)))
            {
                var nomes = new List<string>();
                ZipEntry entrada1;
                while ((entrada1 = entrada.GetNextEntry()) != null) nomes.Add(entrada1.Name);
                Assert.Equal(new[] { "notas.csv", "um.pdf" }, nomes.OrderBy(n => n));
            }

            var consolidado = Chama("Consolida", string.Join("&", Campo("sessionId", host.SessionId), Campo("checkbox", pdf1), Campo("checkbox", pdf2)));
            Assert.StartsWith("application/pdf", consolidado.Tipo);
            // One page from pdf1 plus two from pdf2 gives 3 pages in the merged document.
            Assert.Equal(3, PdfReader.Open(new MemoryStream(consolidado.Corpo), PdfDocumentOpenMode.Import).PageCount);
        }
    }
}
