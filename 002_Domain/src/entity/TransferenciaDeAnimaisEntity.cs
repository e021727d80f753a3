/*
 * Maps the TransferenciaDeAnimais table through LINQ to SQL, pairing two integer movement keys
 * with the generated Id and the row-version TimeStamp. Each setter except TimeStamp stores the
 * value and calls OnPropertyChanged only when the value changes. Nothing in this class checks that
 * origin and destination differ or that both are set, and an unset key stays 0.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "TransferenciaDeAnimais")]
    public class TransferenciaDeAnimaisEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdMovimentoDeOrigem;
        private int _IdMovimentoDeDestino;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Version column that LINQ to SQL checks on update, so a stale copy of the row fails to
        /// save with a change conflict.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Held as a bare int column with no association attribute, so the linked row has to be
        /// fetched separately by this key.
        /// </summary>
        [Column]
        public int IdMovimentoDeOrigem
        {
            get
            {
                return this._IdMovimentoDeOrigem;
            }
            set
            {
                if ((this._IdMovimentoDeOrigem != value))
                {
                    this._IdMovimentoDeOrigem = value;
                    this.OnPropertyChanged("IdMovimentoDeOrigem");
                }
            }
        }

        [Column]
        public int IdMovimentoDeDestino
        {
            get
            {
                return this._IdMovimentoDeDestino;
            }
            set
            {
                if ((this._IdMovimentoDeDestino != value))
                {
                    this._IdMovimentoDeDestino = value;
                    this.OnPropertyChanged("IdMovimentoDeDestino");
                }
            }
        }
    }
}
