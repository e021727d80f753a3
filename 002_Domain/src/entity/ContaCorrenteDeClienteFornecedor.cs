/*
 * Maps a LINQ to SQL table row for a bank account linked by id to a client or supplier and to a
 * bank, with agency code and name, account number and account type held as text. Each setter
 * ignores an unchanged value and otherwise stores it and calls OnPropertyChanged with its own
 * name. TimeStamp is the exception: it notifies on every assignment. No member computes anything
 * from another, so the properties can be set in any order.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Domain.entity
{
    [Table]
    public class ContaCorrenteDeClienteFornecedor : BasicEntity
    {
        int id;
        /// <summary>
        /// The database fills this key on insert; until then it stays 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// LINQ to SQL uses this column as the row version in update conflict checks.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int idClienteFornecedor;
        [Column]
        public int IdClienteFornecedor
        {
            get { return idClienteFornecedor; }
            set
            {
                if (idClienteFornecedor == value)
                    return;

                idClienteFornecedor = value;
                OnPropertyChanged("IdClienteFornecedor");
            }
        }
        int idBanco;
        [Column]
        public int IdBanco
        {
            get { return idBanco; }
            set
            {
                if (idBanco == value)
                    return;

                idBanco = value;
                OnPropertyChanged("IdBanco");
            }
        }
        string codigoAgencia;
        [Column]
        public string CodigoAgencia
        {
            get { return codigoAgencia; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing only the letter case of a
                // value still counts as a change and raises a notification.
                if (String.Equals(codigoAgencia, value, StringComparison.Ordinal))
                    return;

                codigoAgencia = value;
                OnPropertyChanged("CodigoAgencia");
            }
        }

        string nomeAgencia;
        [Column]
        public string NomeAgencia
        {
            get { return nomeAgencia; }
            set
            {
                if (String.Equals(nomeAgencia, value, StringComparison.Ordinal))
                    return;

                nomeAgencia = value;
                OnPropertyChanged("NomeAgencia");
            }
        }

        string numero;
        [Column]
        public string Numero
        {
            get { return numero; }
            set
            {
                if (String.Equals(numero, value, StringComparison.Ordinal))
                    return;

                numero = value;
                OnPropertyChanged("Numero");
            }
        }

        string tipoDeConta;
        [Column]
        public string TipoDeConta
        {
            get { return tipoDeConta; }
            set
            {
                if (String.Equals(tipoDeConta, value, StringComparison.Ordinal))
                    return;

                tipoDeConta = value;
                OnPropertyChanged("TipoDeConta");
            }
        }

    }
}
