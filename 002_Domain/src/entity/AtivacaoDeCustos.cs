/*
 * Maps one row of the AtivacaoDeCustos table through LINQ to SQL: a database-generated key, a
 * version column and three int references. IdEmpresa, IdAnoAgricola and IdCultura are stored and
 * announced through OnPropertyChanged only when the new value differs from the current one.
 */
using RENRAVO.Infra;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class AtivacaoDeCustos : BasicEntity
    {
        #region Atributos

        private int _Id;

        private byte[] _TimeStamp;

        private int _IdEmpresa;

        private int _IdAnoAgricola;

        private int _IdCultura;

        #endregion Atributos

        /// <summary>
        /// The key is left for the database to create on insert and is read back into this property
        /// afterwards.
        /// </summary>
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

        /// <summary>
        /// Always notifies, since the byte array is replaced rather than compared; LINQ to SQL uses
        /// this version value to detect conflicting updates.
        /// </summary>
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

        [Column()]
        public int IdEmpresa
        {
            get { return this._IdEmpresa; }
            set
            {
                if (this._IdEmpresa != value)
                {
                    this._IdEmpresa = value;
                    this.OnPropertyChanged("IdEmpresa");
                }
            }
        }

        [Column()]
        public int IdAnoAgricola
        {
            get { return this._IdAnoAgricola; }
            set
            {
                if (this._IdAnoAgricola != value)
                {
                    this._IdAnoAgricola = value;
                    this.OnPropertyChanged("IdAnoAgricola");
                }
            }
        }

        /// <summary>
        /// Being a non-nullable int, an IdCultura that is never assigned stays 0 and is written as
        /// 0 rather than NULL.
        /// </summary>
        [Column()]
        public int IdCultura
        {
            get { return this._IdCultura; }
            set
            {
                if (this._IdCultura != value)
                {
                    this._IdCultura = value;
                    this.OnPropertyChanged("IdCultura");
                }
            }
        }

    }
}
