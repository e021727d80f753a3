/*
 * Maps rows of the LINQ to SQL table ConsumoDeRacao using the change-notifying pattern shared by
 * the other entities. A setter returns early on an equal value; otherwise it stores the value and
 * calls OnPropertyChanged with the property's name. Most columns are integer ids, a reference date
 * and an integer quantity. NumeroDeAnimais and ConsumoPorAnimal are nullable, so a row can carry a
 * quantity without either figure. The three values are stored as given, and setting one never
 * recomputes another.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ConsumoDeRacao")]
    public class ConsumoDeRacaoEntity : BasicEntity
    {
        int _Id;
        /// <summary>
        /// The database assigns the key on insert. Until then it is 0, the default for int.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value)
                    return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        byte[] _TimeStamp;

        /// <summary>
        /// LINQ to SQL uses this version column for optimistic concurrency. The setter notifies on
        /// every assignment because it makes no comparison.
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
        int _IdCentroDeCusto;

        [Column]
        public int IdCentroDeCusto
        {
            get { return _IdCentroDeCusto; }
            set
            {
                if (_IdCentroDeCusto == value)
                    return;
                _IdCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }
        int _IdAnoAgricola;

        [Column]
        public int IdAnoAgricola
        {
            get { return _IdAnoAgricola; }
            set
            {
                if (_IdAnoAgricola == value)
                    return;
                _IdAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
        DateTime _DataDeReferencia;

        [Column]
        public DateTime DataDeReferencia
        {
            get { return _DataDeReferencia; }
            set
            {
                // DateTime.Equals compares ticks and ignores Kind, so assigning the same instant
                // with a different Kind sends no notification.
                if (DateTime.Equals(_DataDeReferencia, value))
                    return;
                _DataDeReferencia = value;
                OnPropertyChanged("DataDeReferencia");
            }
        }
        int _IdItemDeEstoque;

        [Column]
        public int IdItemDeEstoque
        {
            get { return _IdItemDeEstoque; }
            set
            {
                if (_IdItemDeEstoque == value)
                    return;
                _IdItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }
        int _IdLocalDeArmazenagem;

        [Column]
        public int IdLocalDeArmazenagem
        {
            get { return _IdLocalDeArmazenagem; }
            set
            {
                if (_IdLocalDeArmazenagem == value)
                    return;
                _IdLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }
        int _Quantidade;

        [Column]
        public int Quantidade
        {
            get { return _Quantidade; }
            set
            {
                // There is no range check, so zero and negative quantities are stored and notified
                // like any other value.
                if (_Quantidade == value)
                    return;
                _Quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }
        int? _NumeroDeAnimais;

        [Column]
        public int? NumeroDeAnimais
        {
            get { return _NumeroDeAnimais; }
            set
            {
                // Two nulls compare equal, while null against 0 differs. Setting the count from
                // null to 0 therefore notifies.
                if (Nullable.Equals(_NumeroDeAnimais, value))
                    return;
                _NumeroDeAnimais = value;
                OnPropertyChanged("NumeroDeAnimais");
            }
        }
        decimal? _ConsumoPorAnimal;

        [Column]
        public decimal? ConsumoPorAnimal
        {
            get { return _ConsumoPorAnimal; }
            set
            {
                // Nullable.Equals compares the decimals by value, not scale. Replacing 2.5 with
                // 2.50 counts as unchanged and sends nothing.
                if (Nullable.Equals(_ConsumoPorAnimal, value))
                    return;
                _ConsumoPorAnimal = value;
                OnPropertyChanged("ConsumoPorAnimal");
            }
        }

        public ConsumoDeRacaoEntity() : base() { }
    }
}
