/*
 * Holds a name and value pair for one IdUsuario, both stored as strings, with a row timestamp,
 * serialized under contract DC007 with member names A to D. The string setters compare ordinally,
 * and TimeStamp notifies on every assignment.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// Changing DC007 or the letter member names changes the serialized form and breaks exchange
    /// with peers that use the current names.
    /// </summary>
    [DataContract(Name = "DC007")]
    public class PreferenciaDeUsuarioBO : BusinessObjectBase
    {
        private byte[] _timeStamp;
        private int _idUsuario;
        private string _nomeDaVariavel;
        private string _valorDaVariavel;

        [DataMember(Name = "A")]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [DataMember(Name = "B")]
        public int IdUsuario
        {
            get { return _idUsuario; }
            set
            {
                if (_idUsuario == value)
                    return;

                _idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        [DataMember(Name = "C")]
        public string NomeDaVariavel
        {
            get { return _nomeDaVariavel; }
            set
            {
                if (string.Equals(_nomeDaVariavel, value, StringComparison.Ordinal))
                    return;

                _nomeDaVariavel = value;
                OnPropertyChanged("NomeDaVariavel");
            }
        }

        [DataMember(Name = "D")]
        public string ValorDaVariavel
        {
            get { return _valorDaVariavel; }
            set
            {
                // A null and an empty string count as different, so switching between them raises
                // a notification.
                if (string.Equals(_valorDaVariavel, value, StringComparison.Ordinal))
                    return;

                _valorDaVariavel = value;
                OnPropertyChanged("ValorDaVariavel");
            }
        }
    }
}
