/*
 * Holds obligation-notification settings for one Tipo: an enabled flag, an e-mail account id, and
 * subject and body text. Each setter compares with the current value and only then stores it and
 * calls the inherited OnPropertyChanged.
 */
namespace Domain.dto
{
    public class ParametrosDeNotificacaoDeObrigacoesDTO : DTOBase
    {
        /// <summary>
        /// Two fixed Tipo strings; the Tipo setter accepts any string and does not restrict it to
        /// these.
        /// </summary>
        public const string ParametrosDeClientes = "ParametrosDeClientes";
        public const string ParametrosDeUsuarios = "ParametrosDeUsuarios";

        private string tipo;
        public string Tipo
        {
            get { return this.tipo; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing only the case of Tipo, Assunto
                // or Texto still counts as a change and raises a notification.
                if (!string.Equals(tipo, value, System.StringComparison.Ordinal))
                {
                    tipo = value;
                    OnPropertyChanged("Tipo");
                }
            }
        }

        private bool notificacaoHabilitada;
        public bool NotificacaoHabilitada
        {
            get { return this.notificacaoHabilitada; }
            set
            {
                if (notificacaoHabilitada != value)
                {
                    notificacaoHabilitada = value;
                    OnPropertyChanged("NotificacaoHabilitada");
                }
            }
        }

        private int idContaDeEmail;
        public int IdContaDeEmail
        {
            get { return this.idContaDeEmail; }
            set
            {
                // Zero, the int default, is what an unset e-mail account id reads as.
                if (idContaDeEmail != value)
                {
                    idContaDeEmail = value;
                    OnPropertyChanged("IdContaDeEmail");
                }
            }
        }

        private string assunto;
        public string Assunto
        {
            get { return this.assunto; }
            set
            {
                if (!string.Equals(assunto, value, System.StringComparison.Ordinal))
                {
                    assunto = value;
                    OnPropertyChanged("Assunto");
                }
            }
        }

        private string texto;
        public string Texto
        {
            get { return this.texto; }
            set
            {
                if (!string.Equals(texto, value, System.StringComparison.Ordinal))
                {
                    texto = value;
                    OnPropertyChanged("Texto");
                }
            }
        }
    }
}
