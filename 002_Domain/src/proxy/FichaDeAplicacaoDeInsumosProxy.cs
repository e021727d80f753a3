/*
 * Holds one application record's identifiers, date, author name, storage-location name and update
 * and deletion timestamps as bindable state for the front end. Each setter compares the incoming
 * value with its backing field and, only when they differ, stores it and raises PropertyChanged
 * with the property's name through OnPropertyChanged, so bound views refresh without redundant
 * notifications.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy {
    /// <summary>
    /// Transporta dados de uma ficha de aplicação para o front-end
    /// </summary>
    public class FichaDeAplicacaoDeInsumosProxy : INotifyPropertyChanged {
        /// <summary>
        /// Backing fields; the setters below are the only members that assign them, so every change
        /// made through a property is announced.
        /// </summary>
        int _id;
        string _idLocal;
        DateTime _dataDaAplicacao;
        string _nomeDoAutor;
        string _nomeDoLocalDeArmazenagem;
        DateTime? _dataAtualizacao;
        DateTime? _dataExclusao;

        /// <summary>
        /// Identificador único no sistema
        /// </summary>
        public int Id {
            get { return _id; }
            set {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }
        public string IdLocal {
            get { return _idLocal; }
            set {
                // Ordinal comparison treats "a" and "A" as different, so a case-only change still
                // notifies; two nulls compare equal and are skipped.
                if (string.Equals(_idLocal, value, StringComparison.Ordinal)) return;
                _idLocal = value;
                OnPropertyChanged("IdLocal");
            }
        }
        public DateTime DataDaAplicacao {
            get { return _dataDaAplicacao; }
            set {
                if (Equals(_dataDaAplicacao, value)) return;
                _dataDaAplicacao = value;
                OnPropertyChanged("DataDaAplicacao");
            }
        }
        public string NomeDoAutor {
            get { return _nomeDoAutor; }
            set {
                if (string.Equals(_nomeDoAutor, value, StringComparison.Ordinal)) return;
                _nomeDoAutor = value;
                OnPropertyChanged("NomeDoAutor");
            }
        }
        public string NomeDoLocalDeArmazenagem {
            get { return _nomeDoLocalDeArmazenagem; }
            set {
                if (string.Equals(_nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal)) return;
                _nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }
        public DateTime? DataAtualizacao {
            get { return _dataAtualizacao; }
            set {
                // Equals boxes both nullable dates: null to null is no change, while null to a
                // date or a date back to null is a change and notifies.
                if (Equals(_dataAtualizacao, value)) return;
                _dataAtualizacao = value;
                OnPropertyChanged("DataAtualizacao");
            }
        }
        public DateTime? DataExclusao {
            get { return _dataExclusao; }
            set {
                if (Equals(_dataExclusao, value)) return;
                _dataExclusao = value;
                OnPropertyChanged("DataExclusao");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) {
            // Copies the delegate to a local first so a handler removed on another thread between
            // the null check and the call cannot cause a null invocation; with no subscribers
            // nothing is raised.
            var changed = PropertyChanged;
            if (changed != null) {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
