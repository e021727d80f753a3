/*
 * Gathers what is needed to send one e-mail: sender, recipients, subject, body, server host and
 * port, and login details.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class ParametrosParaEMailDTO
    {
        public ParametrosParaEMailDTO()
        {
            // Starts with an empty list so callers can Add recipients at once. Assigning null
            // later is still allowed.
            Destinatarios = new List<string>();
        }
        
        public string Remetente { get; set; }
        public List<string> Destinatarios { get; set; }
        public string Assunto { get; set; }
        public string Texto { get; set; }
        public string Host { get; set; }
        public int Porta { get; set; }
        public string NomeDoUsuario { get; set; }
        public string Senha { get; set; }
        public string Dominio { get; set; }
    }
}
