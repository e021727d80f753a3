/*
 * Holds one transfer between two accounts: the transfer type, the origin and destination accounts,
 * the date, a description and an amount, plus origin and destination company ids that are kept out
 * of data-contract serialization. Each setter except TimeStamp's returns early when the new value
 * equals the stored one, and otherwise stores it and calls DTOBase's OnPropertyChanged with the
 * property's own name. The Data setter also marks the date as UTC before storing it.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.dto {
    public class TransferenciaEntreContasDTO : DTOBase {
        /// <summary>
        /// The date's backing field is declared apart from the others; until Data is set it holds
        /// default(DateTime), whose Kind is Unspecified rather than Utc.
        /// </summary>
        private DateTime data;
        #region Propriedades

        public int Id {
            get { 
                return id; 
            }
            set {
                // The equality guard keeps OnPropertyChanged from firing on no-op assignments, so
                // listeners only see real changes.
                if(id == value) {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public byte[] TimeStamp {
            get { return timeStamp; }
            // TimeStamp has no equality guard, so every assignment raises a notification, even
            // when the same array is assigned again.
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public DateTime Data {
            get { 
                return data; 
            }
            set {
                // DateTime equality compares ticks only and ignores Kind, so a value with the same
                // ticks but a Local or Unspecified Kind counts as unchanged and is not relabeled
                // as UTC.
                if(Equals(data, value)) {
                    return;
                }
                // SpecifyKind only changes the Kind flag and does not shift the clock time, so a
                // local 10:00 is stored as 10:00 UTC.
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        public int IdTipoDeTransferencia {
            get { 
                return idTipoDeTransferencia; 
            }
            set {
                if(idTipoDeTransferencia == value) {
                    return;
                }
                idTipoDeTransferencia = value;
                OnPropertyChanged("IdTipoDeTransferencia");
            }
        }

        public int IdContaDeOrigem {
            get { 
                return idContaDeOrigem; 
            }
            set {
                if(idContaDeOrigem == value) {
                    return;
                }
                idContaDeOrigem = value;
                OnPropertyChanged("IdContaDeOrigem");
            }
        }

        public int IdContaDeDestino {
            get { 
                return idContaDeDestino; 
            }
            set {
                if(idContaDeDestino == value) {
                    return;
                }
                idContaDeDestino = value;
                OnPropertyChanged("IdContaDeDestino");
            }
        }

        public string Descricao {
            get { 
                return descricao; 
            }
            set {
                // String equality is by content, and two nulls count as equal, so assigning null
                // over null raises nothing.
                if(Equals(descricao, value)) {
                    return;
                }
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        public decimal Valor {
            get { 
                return valor; 
            }
            set {
                // Decimal equality ignores scale: 1.0m and 1.00m compare equal, so a change of
                // scale alone neither updates the field nor notifies.
                if(Equals(valor, value)) {
                    return;
                }
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

        /// <summary>
        /// IgnoreDataMember excludes this property from data-contract serialization, so a
        /// deserialized copy holds 0 here unless something sets it afterwards.
        /// </summary>
        [IgnoreDataMember]
        public int IdEmpresaDeOrigem {
            get { 
                return idEmpresaDeOrigem; 
            }
            set {
                if(idEmpresaDeOrigem == value) {
                    return;
                }
                idEmpresaDeOrigem = value;
                OnPropertyChanged("IdEmpresaDeOrigem");
            }
        }

        [IgnoreDataMember]
        public int IdEmpresaDeDestino {
            get { 
                return idEmpresaDeDestino; 
            }
            set {
                if(idEmpresaDeDestino == value) {
                    return;
                }
                idEmpresaDeDestino = value;
                OnPropertyChanged("IdEmpresaDeDestino");
            }
        }

        #endregion //Propriedades

        /// <summary>
        /// The int fields start at 0 and the string and array fields start as null until a setter
        /// runs.
        /// </summary>
        private int id;
        private byte[] timeStamp;
        private int idTipoDeTransferencia;

        private int idContaDeOrigem;

        private int idContaDeDestino;

        private string descricao;

        private decimal valor;
        private int idEmpresaDeOrigem;
        private int idEmpresaDeDestino;
    }
}
