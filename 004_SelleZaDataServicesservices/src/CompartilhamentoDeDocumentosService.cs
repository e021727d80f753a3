/*
 * Serves a browser-facing document-sharing front end: a login form, a logo, images and a
 * stylesheet, then session-checked folder listings, single-file downloads, ZIP bundles and merged
 * PDFs. Form-posted operations read the raw request body, parse it as a query string, validate the
 * sessionId, open a WorkingUnit for that session and call FinalizeWork in finally. The login form
 * and the logo open a unit by database name instead, and images and CSS use no WorkingUnit at all.
 * HTML and CSS go out as ISO-8859-1 bytes, with the content type set on the current WCF response.
 * A successful login renders the root listing directly through GeraListaDePastasEArquivos.
 */
using System;
using System.Text;
using Domain.bo;
using Domain.dto;
using Domain.factory;
using Domain.vo;
using BusinessObjects.cache;
using BusinessObjects.dataContext;
using BusinessObjects.htmlBuilder;
using BusinessObjects.repository;
using BusinessObjects.service;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using RENRAVO.Infra.Pdf;
using RENRAVO.Infra.TypeExtension;
using System.Web;
using System.ServiceModel.Web;

namespace SelleZaDataServices.services {
	public class CompartilhamentoDeDocumentosService : ICompartilhamentoDeDocumentosService {

		public Stream GeraFormularioDeLogin(string nomeDoBancoDeDados) {
			try {
				// The unit of work is opened by database name only, because the caller has no
				// session at this point.
				WorkingUnit.InitWithoutSession(nomeDoBancoDeDados);
				string html = new LoginHtmlBuilder().Build(nomeDoBancoDeDados);
				WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
				// ISO-8859-1 cannot hold every character, so any character outside that charset is
				// replaced when the HTML is encoded.
				return new MemoryStream(Encoding.GetEncoding("ISO-8859-1").GetBytes(html));
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}
		}

		public Stream RecuperaLogotipo(string nomeDoBancoDeDados) {
			try {
				WorkingUnit.InitWithoutSession(nomeDoBancoDeDados);
				var empresa = new EmpresaRepository().ListaEmpresas().FirstOrDefault();
				// Only the first company returned is used; if there is no company, or it has no
				// logo, a one-byte array is streamed instead.
				var arquivo = empresa == null || empresa.Logotipo == null ? new byte[1] : empresa.Logotipo;
				return new MemoryStream(arquivo);
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();
			}
		}

		public Stream RecuperaImagem(string nomeDaImagem) {
			try {
				return new MemoryStream(new BusinessObjects.service.ImageLoader().Load(nomeDaImagem));
			}
			catch (Exception) {
				throw;
			}
		}

		public Stream RecuperaW3CSS() {
			try {
				// The stylesheet comes from the assembly's embedded resources under the key W3CSS,
				// so this needs neither a database nor a session.
				string  css = SelleZaDataServices.Properties.Resources.ResourceManager.GetString("W3CSS");
				var bytesDoCss = Encoding.GetEncoding("ISO-8859-1").GetBytes(css);
				WebOperationContext.Current.OutgoingResponse.ContentType = "text/css";
				return new MemoryStream(bytesDoCss);
			}
			catch (Exception) {
				throw;
			}
		}
	
		public Stream ExecutaLogin(Stream queryString) {
			try {
				var sr = new StreamReader(queryString);
				var arguments = sr.ReadToEnd();
				NameValueCollection coll = HttpUtility.ParseQueryString(arguments);
				var banco = coll["nomeDoBancoDeDados"];
                var nomeDoUsuario = coll["nomeDoUsuario"];
                var senha = coll["senha"];
				var credenciais = new CredenciaisDeUsuarioFactory().Cria(banco, nomeDoUsuario, senha);
                // The password is replaced by its MD5 hash before authentication, so
                // AutenticacaoService receives the hash and not the typed text.
                credenciais.SenhaDoUsuario = CryptografyProvider.asMD5(credenciais.SenhaDoUsuario);
				
				var session = new AutenticacaoService().Autentica(credenciais, false);
				// A null folder id renders the top-level listing for the session that was just
				// created.
				var html = GeraListaDePastasEArquivos(session.SessionId, session.Usuario.Id, null);
				WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
				return new MemoryStream(Encoding.GetEncoding("ISO-8859-1").GetBytes(html));
			}
			catch (Exception) {
				throw;
			}
		}

		public string GeraListaDePastasEArquivos(string sessionId, int idUsuario, int? idPasta) {
			// Validation runs before the try block, so an invalid session throws without a
			// WorkingUnit being opened or finalized.
			SessionController.ValidateSession(sessionId);
			try {
				WorkingUnit.Init(sessionId);
				return new CompartilhamentoDeDocumentosHtmlBuilder().Build(sessionId, idUsuario, idPasta, null, null);	
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}
		}

		public Stream GeraListaDePastasEArquivos(Stream queryString) {
			try {
				var sr = new StreamReader(queryString);
				var arguments = sr.ReadToEnd();
				NameValueCollection coll = HttpUtility.ParseQueryString(arguments);
				var sessionId = coll["sessionId"];
				// idPasta is used when present, otherwise idPastaAtual; Convert.ToInt32 turns a
				// missing value into 0, so idPasta="" with idPastaAtual="7" gives 7, and both
				// absent gives 0.
				var idPasta = (String.IsNullOrEmpty(coll["idPasta"])) ? Convert.ToInt32(coll["idPastaAtual"]) : Convert.ToInt32(coll["idPasta"]);
				// NameValueCollection joins repeated keys with commas, so
				// extensao=pdf&extensao=doc reaches the list conversion as "pdf,doc".
				var extensoes = coll["extensao"].ToList();
				var tiposDocumentos = coll["idTipo"].ToIntList();
				SessionController.ValidateSession(sessionId);
				WorkingUnit.Init(sessionId);
				// The user id comes from the stored session, not from the request body.
				int idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
				string lista = new CompartilhamentoDeDocumentosHtmlBuilder().Build(sessionId, idUsuario, idPasta, extensoes, tiposDocumentos);
				WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
				return new MemoryStream(Encoding.GetEncoding("ISO-8859-1").GetBytes(lista));
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}
		}

		public Stream ConsultaArquivo(Stream queryString) {
			try {
				var sr = new StreamReader(queryString);
				var arguments = sr.ReadToEnd();
				NameValueCollection coll = HttpUtility.ParseQueryString(arguments);
				var sessionId = coll["sessionId"];
				var idArquivo = Convert.ToInt32(coll["idArquivo"]);
				SessionController.ValidateSession(sessionId);
				WorkingUnit.Init(sessionId);
				Arquivo arquivo = new ArquivoRepository().ConsultaArquivo(idArquivo);
				// The extension is normalized for the MIME lookup, so " .PDF" becomes "pdf"; a
				// missing extension or an unknown type falls back to application/octet-stream.
				string extensao = (string.IsNullOrEmpty(arquivo.Extensao)) ? null : arquivo.Extensao.Replace(".", "").Trim().ToLower();
				var mimeType = ((string.IsNullOrEmpty(extensao))) ? null : MimeTypeVO.Consulta(extensao);
				WebOperationContext.Current.OutgoingResponse.ContentType = (mimeType == null) ? "application/octet-stream" : mimeType.Tipo;
				return new MemoryStream(arquivo.Dados);
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();	
			}
		}
	
		public Stream CompactaArquivos(Stream queryString) {
			try {
				var sr = new StreamReader(queryString);
				var arguments = sr.ReadToEnd();
				NameValueCollection coll = HttpUtility.ParseQueryString(arguments);
				var sessionId = coll["sessionId"];
				// checkbox carries the ids of the selected files, joined with commas when the key
				// repeats.
				var idArquivos = coll["checkbox"].ToIntList();
				SessionController.ValidateSession(sessionId);
				WorkingUnit.Init(sessionId);
				var arquivos = new ArquivoRepository().ListaArquivos(idArquivos);
				MemoryStream outputMemStream = new MemoryStream();
				var zipStream = new ZipOutputStream(outputMemStream);
				// SharpZipLib compression levels run from 0 to 9, and 6 sits in the middle of that
				// range.
				zipStream.SetLevel(6);
				foreach(var arquivo in arquivos) {
					// Each entry is named after the file's name and extension and is stamped with
					// its archive date; the file's bytes are copied in through a 4096-byte buffer.
					ZipEntry entry = new ZipEntry(arquivo.NomeEExtensao);
					entry.DateTime = arquivo.ArquivadoEm; 
					zipStream.PutNextEntry(entry);
					MemoryStream origStream = new MemoryStream(arquivo.Dados);
					ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(origStream, zipStream, new byte[4096]);
					zipStream.CloseEntry();
					// Clearing IsStreamOwner keeps outputMemStream open when zipStream is closed,
					// so the memory stream can still be rewound and returned.
					zipStream.IsStreamOwner = false;
				}
				// Closing the ZIP stream writes the archive's central directory, and a ZIP archive
				// cannot be read without it.
				zipStream.Close();
				// The position is rewound so the response is read from the first byte of the
				// archive.
				outputMemStream.Position = 0;
				WebOperationContext.Current.OutgoingResponse.Headers["Content-Disposition"] = "attachment; filename=Documentos.zip";
				return outputMemStream;
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();
			}
		}

		public Stream ConsolidaArquivosPdf(Stream queryString) {
			try {
				var sr = new StreamReader(queryString);
				var arguments = sr.ReadToEnd();
				NameValueCollection coll = HttpUtility.ParseQueryString(arguments);
				var sessionId = coll["sessionId"];
				var idArquivos = coll["checkbox"].ToIntList();
				SessionController.ValidateSession(sessionId);
				WorkingUnit.Init(sessionId);
				var arquivos = new ArquivoRepository().ListaArquivos(idArquivos);
				var bytesPdf = arquivos.Select(a => a.Dados).ToList();
				// The PDFs are merged in the order in which ListaArquivos returns them.
				var consolidateBytes = new PdfMerger().Merge(bytesPdf);
				WebOperationContext.Current.OutgoingResponse.ContentType = MimeTypeVO.pdf.Tipo;
				return new MemoryStream(consolidateBytes);
			}
			catch (Exception) {
				throw;
			}
			finally {
				WorkingUnit.FinalizeWork();
			}
		}
	}
}
