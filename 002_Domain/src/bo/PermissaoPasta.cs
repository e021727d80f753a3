/*
 * Bindable row that pairs a folder (IdPasta, NomePasta) with a user (IdUsuario, NomeUsuario), plus
 * a Selecionado flag and a byte-array time stamp. Every setter except TimeStamp returns early when
 * the new value equals the stored one. Otherwise it stores the value and raises PropertyChanged
 * with the property's name, so bound views refresh only on real changes. Unlike Pasta, it has no
 * serialization attributes and no validation.
 */
using System;
using System.ComponentModel;

namespace Domain.bo
{
    public class PermissaoPasta : INotifyPropertyChanged
    {
        int id;
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            // There is no equality check here, so assigning the same array, or null again, still
            // raises PropertyChanged.
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int idPasta;
        public int IdPasta
        {
            get { return idPasta; }
            set
            {
                if (idPasta == value) return;
                idPasta = value;
                OnPropertyChanged("IdPasta");
            }
        }

        string nomePasta;
        public string NomePasta
        {
            get { return nomePasta; }
            set
            {
                // The comparison is ordinal and case-sensitive; two nulls count as equal, so
                // setting null twice notifies only once.
                if (string.Equals(nomePasta, value, StringComparison.Ordinal)) return;
                nomePasta = value;
                OnPropertyChanged("NomePasta");
            }
        }

        int idUsuario;
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value) return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        string nomeUsuario;
        public string NomeUsuario
        {
            get { return nomeUsuario; }
            set
            {
                // Same rule as NomePasta: only a real text change, including a change of case,
                // raises the event.
                if (string.Equals(nomeUsuario, value, StringComparison.Ordinal)) return;
                nomeUsuario = value;
                OnPropertyChanged("NomeUsuario");
            }
        }

        bool selecionado;
        public bool Selecionado
        {
            get { return selecionado; }
            set
            {
                // Setting the value already held raises no event, so a handler that assigns the
                // same value back does not cause another notification.
                if (selecionado == value) return;
                selecionado = value;
                OnPropertyChanged("Selecionado");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The event is read once into a local, so the null check and the call use the same
            // subscriber list even if it changes in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
