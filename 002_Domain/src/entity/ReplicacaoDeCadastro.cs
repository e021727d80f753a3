/*
 * Maps a row of the ReplicacaoDeCadastro table through LINQ to SQL, holding a table name, a date
 * and time, and an occurrence text, with the same generated key and row version as the other
 * entities. Setters other than TimeStamp return early on an unchanged value and call
 * OnPropertyChanged otherwise.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class ReplicacaoDeCadastro : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;
        private string _nomeDaTabela;
        private DateTime _dataEHora;
        private string _ocorrencia;

        /// <summary>
        /// The key is filled in by the database on insert; before that it stays 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string NomeDaTabela
        {
            get
            {
                return _nomeDaTabela;
            }
            set
            {
                if (string.Equals(_nomeDaTabela, value, StringComparison.Ordinal)) return;
                _nomeDaTabela = value;
                OnPropertyChanged("NomeDaTabela");
            }
        }

        [Column]
        public DateTime DataEHora
        {
            get
            {
                return _dataEHora;
            }
            set
            {
                // DateTime.Equals compares ticks only, so changing just the Kind, say from Local
                // to Utc with the same clock value, counts as no change and the old Kind is kept.
                if (DateTime.Equals(_dataEHora, value)) return;
                _dataEHora = value;
                OnPropertyChanged("DataEHora");
            }
        }

        [Column]
        public string Ocorrencia
        {
            get
            {
                return _ocorrencia;
            }
            set
            {
                if (string.Equals(_ocorrencia, value, StringComparison.Ordinal)) return;
                _ocorrencia = value;
                OnPropertyChanged("Ocorrencia");
            }
        }
    }
}
