/*
 * Maps the FaixaDePrazoDePagamento table with LINQ to SQL. Each row holds only a generated key, a
 * version stamp and one decimal ValorLimite, which notifies through OnPropertyChanged when
 * changed.
 */
using RENRAVO.Infra;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class FaixaDePrazoDePagamento : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private decimal _ValorLimite;

        #endregion Atributos

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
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

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._TimeStamp; }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// decimal equality ignores scale, so setting 10.00 over 10.0 counts as no change: the
        /// stored value keeps the scale of 10.0 and no notification is raised.
        /// </summary>
        [Column()]
        public decimal ValorLimite
        {
            get { return this._ValorLimite; }
            set
            {
                if (this._ValorLimite != value)
                {
                    this._ValorLimite = value;
                    this.OnPropertyChanged("ValorLimite");
                }
            }
        }
    }
}
