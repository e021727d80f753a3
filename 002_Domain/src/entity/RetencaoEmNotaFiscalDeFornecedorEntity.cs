/*
 * Maps one row of the RetencaoEmNotaFiscalDeFornecedor table through LINQ to SQL: a tax withheld
 * on a note identified by IdNota, with the tax name, a percentage and an amount. Its setters
 * follow the same change-notification pattern as the other entities and return early when the
 * value is unchanged.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "RetencaoEmNotaFiscalDeFornecedor")]
    public class RetencaoEmNotaFiscalDeFornecedorEntity : BasicEntity
    {
        private int _Id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;

                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] _TimeStamp;
        /// <summary>
        /// Row-version column for optimistic concurrency; its setter always notifies because it
        /// compares nothing.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        
        private int _IdNota;
        [Column]
        public int IdNota
        {
            get { return _IdNota; }
            set
            {
                if (_IdNota == value) return;

                _IdNota = value;
                OnPropertyChanged("IdNota");
            }
        }

        private string _NomeDoImposto;
        [Column]
        public string NomeDoImposto
        {
            get { return _NomeDoImposto; }
            set
            {
                // Ordinal, null-safe comparison: assigning null over null, or the same text again,
                // raises nothing.
                if (string.Equals(_NomeDoImposto, value)) return;

                _NomeDoImposto = value;
                OnPropertyChanged("NomeDoImposto");
            }
        }

        /// <summary>
        /// Nothing in this class derives Valor from Percentagem; each is stored exactly as
        /// assigned.
        /// </summary>
        private decimal _Percentagem;
        [Column]
        public decimal Percentagem
        {
            get { return _Percentagem; }
            set
            {
                if (_Percentagem == value) return;

                _Percentagem = value;
                OnPropertyChanged("Percentagem");
            }
        }

        private decimal _Valor;
        [Column]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                if (_Valor == value) return;

                _Valor = value;
                OnPropertyChanged("Valor");
            }
        }
    }
}
