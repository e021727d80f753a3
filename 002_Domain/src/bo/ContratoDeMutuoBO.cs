/*
 * Holds the data of a loan contract between a ceding party and a beneficiary: its date, the ledger
 * account on each side, whether payments are allowed, and an optional current account for them.
 * Every property raises a change notification under its own name, and all except TimeStamp skip
 * the notification when the value is unchanged. The type has no logic of its own beyond these
 * notifying setters.
 */
using System;

namespace Domain.bo
{
    public class ContratoDeMutuoBO : BusinessObjectBase
    {
        #region public properties

        public int Id
        {
            get { return id; }
            set
            {
                if(id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// There is no equality check here, so assigning a value always notifies, even the same
        /// array reference.
        /// </summary>
        public Byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if(ativo == value) return;
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        public DateTime Data
        {
            get { return data; }
            set
            {
                if(data == value) return;
                data = value;
                OnPropertyChanged("Data");
            }
        }

        public int IdCedente
        {
            get { return idCedente; }
            set
            {
                if(idCedente == value) return;
                idCedente = value;
                OnPropertyChanged("IdCedente");
            }
        }

        public int IdFavorecido
        {
            get { return idFavorecido; }
            set
            {
                if(idFavorecido == value) return;
                idFavorecido = value;
                OnPropertyChanged("IdFavorecido");
            }
        }

        public int IdContaContabilCedente
        {
            get { return idContaContabilCedente; }
            set
            {
                if(idContaContabilCedente == value) return;
                idContaContabilCedente = value;
                OnPropertyChanged("IdContaContabilCedente");
            }
        }

        public int IdContaContabilFavorecido
        {
            get { return idContaContabilFavorecido; }
            set
            {
                if(idContaContabilFavorecido == value) return;
                idContaContabilFavorecido = value;
                OnPropertyChanged("IdContaContabilFavorecido");
            }
        }

        public bool PermitePagamentos
        {
            get { return permitePagamentos; }
            set
            {
                if(permitePagamentos == value) return;
                permitePagamentos = value;
                OnPropertyChanged("PermitePagamentos");
            }
        }

        /// <summary>
        /// Backed by idContaCorrente; null means no current account is set for payments.
        /// </summary>
        public int? IdContaCorrentePagamentos
        {
            get { return idContaCorrente; }
            set
            {
                if(idContaCorrente == value) return;
                idContaCorrente = value;
                OnPropertyChanged("IdContaCorrentePagamentos");
            }
        }
        #endregion

        #region fields

        private int id;
        /// <summary>
        /// Byte array paired with the TimeStamp property; it is stored as given, not copied.
        /// </summary>
        private byte[] timeStamp;
        private bool ativo;
        private DateTime data;
        private int idCedente;
        private int idFavorecido;
        private int idContaContabilCedente;
        private int idContaContabilFavorecido;
        private bool permitePagamentos;
        /// <summary>
        /// The only nullable id among the fields, exposed through IdContaCorrentePagamentos.
        /// </summary>
        private int? idContaCorrente;
        #endregion
    }
}
