using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// E-mail telling of the exceptions met while importing service orders: Destinatarios holds
    /// the addresses separated by ';', Texto the HTML body.
    /// </summary>
    [DataContract]
    public class NotificacaoDeExcecaoJMKBO : BusinessObjectBase
    {
        private string _destinatarios;
        [DataMember]
        public string Destinatarios
        {
            get { return _destinatarios; }
            set { if (_destinatarios == value) return; _destinatarios = value; OnPropertyChanged("Destinatarios"); }
        }

        private string _assunto;
        [DataMember]
        public string Assunto
        {
            get { return _assunto; }
            set { if (_assunto == value) return; _assunto = value; OnPropertyChanged("Assunto"); }
        }

        private string _texto;
        [DataMember]
        public string Texto
        {
            get { return _texto; }
            set { if (_texto == value) return; _texto = value; OnPropertyChanged("Texto"); }
        }
    }
}
