/*
 * Maps the LicencaCobranca table through LINQ to SQL, pairing an IdContaCorrente reference with a
 * Licenca text under each generated key. A setter calls OnPropertyChanged only when its value
 * actually changes, except TimeStamp, which notifies on every assignment.
 */
using RENRAVO.Infra;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class LicencaCobranca : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private int _IdContaCorrente;

        private string _Licenca;

        #endregion Atributos

        /// <summary>
        /// The database generates this key on insert, and it is copied back after SubmitChanges.
        /// </summary>
        [Column(IsPrimaryKey=true, IsDbGenerated=true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion=true)]
        public override byte[] TimeStamp
        {
            get { return this._TimeStamp; }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column()]
        public int IdContaCorrente
        {
            get { return this._IdContaCorrente; }
            set
            {
                if (this._IdContaCorrente != value)
                {
                    this._IdContaCorrente = value;
                    this.OnPropertyChanged("IdContaCorrente");
                }
            }
        }

        [Column()]
        public string Licenca
        {
            get { return this._Licenca; }
            set
            {
                // String.Equals with Ordinal compares characters exactly and accepts null on
                // either side. Clearing a value to null notifies once, and a repeated null does
                // not.
                if (!String.Equals(this._Licenca, value, StringComparison.Ordinal))
                {
                    this._Licenca = value;
                    this.OnPropertyChanged("Licenca");
                }
            }
        }
    }
}
