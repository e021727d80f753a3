/*
 * Maps one row of FaixaDeCustoDeRecepcao through LINQ to SQL: a generated key, a row-version
 * stamp, a table id, and two decimals, Umidade and CustoPorTonelada. Every property except
 * TimeStamp calls OnPropertyChanged only when the new value differs, while TimeStamp calls it on
 * every assignment.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "FaixaDeCustoDeRecepcao")]
    public class FaixaDeCustoDeRecepcaoEntity : BasicEntity
    {
        private int _Id;

        private byte[] _TimeStamp;

        private int _IdTabela;

        private decimal _Umidade;

        private decimal _CustoPorTonelada;

        /// <summary>
        /// LINQ to SQL needs a parameterless constructor to build instances when it materializes
        /// query results.
        /// </summary>
        public FaixaDeCustoDeRecepcaoEntity()
        {
        }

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
        /// IsVersion makes LINQ to SQL put this stamp in the WHERE clause of updates and deletes
        /// and refresh it afterwards, so a row changed by another writer since loading raises a
        /// ChangeConflictException instead of being overwritten.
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

        [Column]
        public int IdTabela
        {
            get
            {
                return this._IdTabela;
            }
            set
            {
                if ((this._IdTabela != value))
                {
                    this._IdTabela = value;
                    this.OnPropertyChanged("IdTabela");
                }
            }
        }

        [Column]
        public decimal Umidade
        {
            get
            {
                return this._Umidade;
            }
            set
            {
                // decimal inequality compares numeric value, not scale: with 12.5 stored,
                // assigning 12.50 counts as equal, so the field keeps 12.5 and no notification is
                // raised.
                if ((this._Umidade != value))
                {
                    this._Umidade = value;
                    this.OnPropertyChanged("Umidade");
                }
            }
        }

        [Column]
        public decimal CustoPorTonelada
        {
            get
            {
                return this._CustoPorTonelada;
            }
            set
            {
                if ((this._CustoPorTonelada != value))
                {
                    this._CustoPorTonelada = value;
                    this.OnPropertyChanged("CustoPorTonelada");
                }
            }
        }
    }
}
