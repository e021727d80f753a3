using System.Net.Mail;
using System.Net.Mime;
using System.IO;
using System.Text;
using Domain.dto;

namespace BusinessObjects.service
{
    /// <summary>
    /// Fábrica de Attachments para email
    /// </summary>
    public class EmailAttachmentFactory
    {
        /// <summary>
        /// Cria o attachment à partir de um
        /// <see cref="PrototipoDeArquivoDTO"/>
        /// </summary>
        /// <param name="arquivo">O arquivo fonte para criação do Attachment</param>
        /// <returns>Um attachment, pronto para uso no envio de emails</returns>
        public Attachment Create(PrototipoDeArquivoDTO arquivo)
        {
            // The stream is left open because the attachment reads from it when the mail is sent;
            // disposing the writer would close it.
            var stream = new MemoryStream();
            // Encoding.Default is the machine's ANSI code page, so the bytes depend on the
            // server's regional settings.
            var writer = new StreamWriter(stream, Encoding.Default);
            ContentType contentType = new ContentType(arquivo.Tipo);
            writer.Write(arquivo.Conteudo);
            writer.Flush();
            // Rewound so the attachment reads from the start rather than from the end of what was
            // written.
            stream.Position = 0;
            return new Attachment(stream, contentType) { ContentDisposition = { FileName = arquivo.Nome } };
        }
    }
}
