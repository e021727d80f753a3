/*
 * Adapts GenericEmailSender to callers that hold a ParametrosParaEMailDTO. The mail is sent with
 * an HTML body, no blind copies, no reply-to and an empty credential domain. EnviaComAnexos turns
 * each file prototype into an attachment through EmailAttachmentFactory and then calls Envia.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using Domain.dto;

namespace BusinessObjects.service
{
    public class EmailSender : GenericEmailSender
    {
        public void Envia(ParametrosParaEMailDTO parametros, List<Attachment> anexos)
        {
            Envia(parametros.Host, parametros.Porta, parametros.NomeDoUsuario, parametros.Senha, "", true, parametros.Remetente, parametros.Destinatarios, new List<String>(), String.Empty, parametros.Assunto, parametros.Texto, anexos);
        }

        public void EnviaComAnexos(ParametrosParaEMailDTO parametros, IEnumerable<PrototipoDeArquivoDTO> arquivos)
        {
            // With no files, null is passed as the attachments, and the base sender skips the
            // attachment loop.
            if (arquivos == null || !arquivos.Any())
            {
                Envia(parametros, null);
                return;
            }

            List<Attachment> anexos = new List<Attachment>();

            foreach (PrototipoDeArquivoDTO arquivo in arquivos)
            {
                Attachment anexo = new EmailAttachmentFactory().Create(arquivo);
                anexos.Add(anexo);
            }

            Envia(parametros, anexos);
        }
    }
}
