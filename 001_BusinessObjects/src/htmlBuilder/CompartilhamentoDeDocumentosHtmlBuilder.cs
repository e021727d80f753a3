/*
 * Renders the document-sharing page. It loads the embedded HTML template from the resources and
 * fills its fixed placeholders. It then expands three templates kept inside HTML comments: one for
 * the extension filter, one for the document-type filter and one for the table rows. Folders come
 * from PastaRepository and files from ArquivoRepository, and the two filters list only the
 * extensions and types found in the current folder's files. Each comment template is found by
 * extraiTemplate, turned into one fragment per item, and swapped back in place of the whole
 * comment, one template at a time in document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BusinessObjects.builder;
using Domain.bo;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;
using BusinessObjects.Properties;

namespace BusinessObjects.htmlBuilder
{
    public class CompartilhamentoDeDocumentosHtmlBuilder : BuilderBase
    {
        /// <summary>
        /// Folder, file, extension and type names are HTML-encoded before they are inserted; ids,
        /// sizes and dates are formatted directly.
        /// </summary>
        public string Build(string sessionId, int idUsuario, int? idPasta,
                            IEnumerable<string> extensoes, IEnumerable<int> idsTipos)
        {
            var pastas = new PastaRepository().Lista(idUsuario, idPasta);
            // With no folder requested and exactly one folder listed, that folder becomes the
            // current one and the listing is fetched again for its Id, so the page opens inside
            // it.
            if (!idPasta.HasValue && pastas.Count == 1)
            {
                idPasta = pastas.First().Id;
                pastas = new PastaRepository().Lista(idUsuario, idPasta);
            }
            // Without a current folder no files are fetched, so both filters come out empty and
            // both header styles below resolve to none.
            var arquivos = !idPasta.HasValue ? new List<Arquivo>() 
                                             : new ArquivoRepository().ListaArquivos(idPasta.Value, extensoes, idsTipos);
            var html = Resources.HtmlCompartilhamentoDeDocumentos;
            html = html.Replace("{sessionId}", sessionId);
            html = html.Replace("{url}", "Lista");
            html = html.Replace("{logotipo}", String.Format("Logotipo?nomeDoBancoDeDados={0}", Db.Connection.Database));
            html = html.Replace("{idPastaAtual}", !idPasta.HasValue ? "" : idPasta.ToString());
            // These two placeholders have no braces; when files exist the headers are set to
            // normal and inline.
            html = html.Replace("headerDisplay", arquivos.Any() ? "normal" : "none");
            html = html.Replace("header0Display", arquivos.Any() ? "inline" : "none");
            html = html.Replace("{downArrow}", String.Format("Imagem?nome={0}", "down_arrow.png"));

            // Each template must be replaced before the next is extracted, because extraiTemplate
            // ends a template at the first "-->" in the whole page. The generated fragments have
            // their "-->" removed, so after each replacement the next template's closer becomes
            // the first one.
            var templateDeFiltroDeExtensoes = extraiTemplate(html, "<!-- template filtro de extensões");
            var templateDeHtmlDeExtensoes = templateDeFiltroDeExtensoes.Replace("<!-- template filtro de extensões", "")
                                                                       .Replace("-->", "");
            // Each extension appears once, sorted with the default string comparer. For example,
            // files with pdf, doc and pdf give the options doc, then pdf.
            var extensoesDosArquivos = (from a in arquivos
                                       select a.Extensao)
                                         .Distinct()
                                         .OrderBy(e => e)
                                         .ToList();
            var conteudoDoDropDown = new StringBuilder();
            foreach (var extensao in extensoesDosArquivos)
            {
                var trilhaInstance = templateDeHtmlDeExtensoes;
                trilhaInstance = trilhaInstance.Replace("{extensao}", System.Net.WebUtility.HtmlEncode(extensao));
                conteudoDoDropDown.AppendLine(trilhaInstance);
            }
            html = html.Replace(templateDeFiltroDeExtensoes, conteudoDoDropDown.ToString());

            var templateDeFiltroDeTipos = extraiTemplate(html, "<!-- template filtro de tipos");
            var templateDeHtmlDeTipos = templateDeFiltroDeTipos.Replace("<!-- template filtro de tipos", "")
                                                               .Replace("-->", "");
            // Distinct relies on Tipo comparing by Id. If two files share a type Id but carry
            // different names, the first name seen is kept. The list is then sorted by name.
            var tipos = (from a in arquivos
                        select new Tipo() {Id = a.IdTipoDeDocumento, Nome = a.NomeTipoDeDocumento})
                            .Distinct()
                            .OrderBy(t => t.Nome)
                            .ToList();
            conteudoDoDropDown = new StringBuilder();
            foreach (var tipo in tipos)
            {
                var trilhaInstance = templateDeHtmlDeTipos;
                trilhaInstance = trilhaInstance.Replace("{idTipo}", tipo.Id.ToString());
                trilhaInstance = trilhaInstance.Replace("{nomeDoTipo}", System.Net.WebUtility.HtmlEncode(tipo.Nome));
                conteudoDoDropDown.AppendLine(trilhaInstance);
            }
            html = html.Replace(templateDeFiltroDeTipos, conteudoDoDropDown.ToString());

            var templateDeLinha = extraiTemplate(html, "<!-- template linha");
            var templateDeHtmlDeLinha = templateDeLinha.Replace("<!-- template linha", "")
                                                       .Replace("-->", "");
            var conteudoAInserirNoTemplateDeLinhas = new StringBuilder();
            // Folders are written before files. Folder rows get a non-breaking space instead of a
            // checkbox, and blank extension, type, size and date cells.
            foreach (var pasta in pastas)
            {
                var trilha = templateDeHtmlDeLinha;
                trilha = trilha.Replace("{classe}", "Pasta");
                trilha = trilha.Replace("{id}", pasta.Id.ToString());
                trilha = trilha.Replace("{checkbox}", "&nbsp;");
                trilha = trilha.Replace("{image}", String.Format("Imagem?nome={0}", "folder.png"));
                trilha = trilha.Replace("{nome}", System.Net.WebUtility.HtmlEncode(pasta.Nome));
                trilha = trilha.Replace("{extensao}", "");
                trilha = trilha.Replace("{tipo}", "");
                trilha = trilha.Replace("{tamanho}", "");
                trilha = trilha.Replace("{data}", "");
                conteudoAInserirNoTemplateDeLinhas.AppendLine(trilha);
            }
            foreach (var arquivo in arquivos)
            {
                var trilha = templateDeHtmlDeLinha;
                trilha = trilha.Replace("{classe}", "Arquivo");
                trilha = trilha.Replace("{id}", arquivo.Id.ToString());
                // Only file rows get a checkbox. Its value is the file Id and its data-extensao
                // attribute holds the encoded extension.
                trilha = trilha.Replace("{checkbox}", String.Format("<input style='margin-top: 7px; margin-left: 8px' type='checkbox' name='checkbox' value='{0}' data-extensao='{1}'>", arquivo.Id, System.Net.WebUtility.HtmlEncode(arquivo.Extensao)));
                trilha = trilha.Replace("{image}", String.Format("Imagem?nome={0}", "page_white_text.png"));
                trilha = trilha.Replace("{nome}", System.Net.WebUtility.HtmlEncode(arquivo.Nome));
                trilha = trilha.Replace("{extensao}", System.Net.WebUtility.HtmlEncode(arquivo.Extensao));
                trilha = trilha.Replace("{tipo}", System.Net.WebUtility.HtmlEncode(arquivo.NomeTipoDeDocumento));
                // Size uses a grouped whole-number pattern with the current culture's group
                // separator; for example, 1234567 gives 1,234,567 Kb under an English culture.
                trilha = trilha.Replace("{tamanho}", arquivo.Tamanho.ToString("#,##0 Kb"));
                trilha = trilha.Replace("{data}", arquivo.ArquivadoEm.ToString("dd/MM/yyyy HH:mm"));
                conteudoAInserirNoTemplateDeLinhas.AppendLine(trilha);
            }
            html = html.Replace(templateDeLinha, conteudoAInserirNoTemplateDeLinhas.ToString());

            return html;
        }

        /// <summary>
        /// Returns the text from the first occurrence of chave through the first "--&gt;" in the
        /// document. For example, a key at index 100 and "--&gt;" at 180 give a length of 83,
        /// ending just after the arrow. A missing key makes inicio -1, and Substring then throws
        /// ArgumentOutOfRangeException; a "--&gt;" that comes before the key gives a negative
        /// length and also throws.
        /// </summary>
        private string extraiTemplate(string documento, string chave)
        {
            var inicio = documento.IndexOf(chave);
            var fim = documento.IndexOf("-->");
            var length = (fim + 3) - inicio;
            return documento.Substring(inicio, length);
        }

        /// <summary>
        /// Key for the type filter. Equality and hash code use only Id, which is what lets Distinct
        /// above collapse files by type Id.
        /// </summary>
        private class Tipo
        {
            public int Id { get; set; }
            public string Nome { get; set; }
            
            public override bool Equals(object obj) 	{ 
                return ((Tipo)(obj)).Id == Id; 
            }
            public override int GetHashCode() 	{ 
                return Id.GetHashCode(); 
            }
        }
    }
}
