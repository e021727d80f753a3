/*
 * Sends one message at a time over SMTP with network credentials. It builds the MailMessage from
 * the given addresses, subject, body and attachments, then calls Send. Send blocks until it
 * finishes and throws on failure, because nothing here catches errors.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Collections.Generic;

namespace BusinessObjects.service
{
    public class GenericEmailSender
    {
        public void Envia(String smtpHost, int smtpPort, String usuarioDeAutenticacao, String senhaDeAutenticacao, String dominio, bool isBodyHtml, String de, List<String> para, List<String> bcc, String replyTo, String assunto, String mensagem, List<Attachment> anexos)
        {
            SmtpClient smtp = new SmtpClient(smtpHost, smtpPort);
            // The timeout is in milliseconds: 600000 is ten minutes.
            smtp.Timeout = 600000;
            // SSL is turned on only when the host name contains "gmail", in any case; every other
            // host connects without it.
            if (smtpHost.ToLower().Contains("gmail"))
            {
                smtp.EnableSsl = true;
            }

            MailMessage message = new MailMessage();

            // The sender address is the authentication user name, and de is used only as its
            // display name.
            MailAddress mailFrom = new MailAddress(usuarioDeAutenticacao, de); 

            message.Sender = mailFrom;
            message.From = mailFrom;

            // para must not be null. Each recipient uses its own address as display name, and a
            // malformed address throws FormatException.
            foreach (String paraEmail in para)
            {
                MailAddress mailTo = new MailAddress(@paraEmail,@paraEmail);
                message.To.Add(mailTo);
            }

            if (bcc != null)
            {
                foreach (String bccEmail in bcc)
                {
                    MailAddress mailBcc = new MailAddress(@bccEmail, @bccEmail);
                    message.Bcc.Add(mailBcc);
                }
            }

            // A null, empty or whitespace-only replyTo leaves the reply address unset.
            if (replyTo != null && !replyTo.Trim().Equals(""))
            {
                MailAddress mailReplyTo = new MailAddress(@replyTo, @replyTo);
                message.ReplyTo = mailReplyTo;
            }

            message.Subject = assunto;
            message.Body = mensagem;
            message.IsBodyHtml = isBodyHtml;

            if (anexos != null)
            {
            foreach (Attachment anexo in anexos)
            {
                message.Attachments.Add(anexo);
            }
            }

            NetworkCredential basicAuthenticationInfo = new
            NetworkCredential(usuarioDeAutenticacao, senhaDeAutenticacao, dominio);
            smtp.Credentials = basicAuthenticationInfo;
            smtp.Send(message);
        }
    }
}
