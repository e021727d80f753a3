/*
 * Maps a row of the EnderecoDeEstoque table through LINQ to SQL, storing the IdLocal and IdItem
 * numbers together with Secao and Prateleira text. Two further properties hold the names of the
 * location and the item; having no Column attribute, they live only in memory. Each setter except
 * TimeStamp skips equal values, so OnPropertyChanged fires only on a change.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class EnderecoDeEstoque : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;
        private int _idLocal;
        private int _idItem;
        private string _secao;
        private string _prateleira;
        private string _nomeDoLocalDeArmazenagem;
        private string _nomeDoItemDeEstoque;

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

        /// <summary>
        /// IdLocal and IdItem are plain int columns with no declared association, so nothing here
        /// checks that the numbers match existing rows; an unset value stays 0.
        /// </summary>
        [Column]
        public int IdLocal
        {
            get
            {
                return _idLocal;
            }
            set
            {
                if (_idLocal == value) return;
                _idLocal = value;
                OnPropertyChanged("IdLocal");
            }
        }

        [Column]
        public int IdItem
        {
            get
            {
                return _idItem;
            }
            set
            {
                if (_idItem == value) return;
                _idItem = value;
                OnPropertyChanged("IdItem");
            }
        }

        [Column]
        public string Secao
        {
            get
            {
                return _secao;
            }
            set
            {
                // Ordinal comparison: changing Secao from "A" to "a" is a change and raises the
                // event, while null to null is not.
                if (string.Equals(_secao, value, StringComparison.Ordinal)) return;
                _secao = value;
                OnPropertyChanged("Secao");
            }
        }

        [Column]
        public string Prateleira
        {
            get
            {
                return _prateleira;
            }
            set
            {
                if (string.Equals(_prateleira, value, StringComparison.Ordinal)) return;
                _prateleira = value;
                OnPropertyChanged("Prateleira");
            }
        }

        /// <summary>
        /// Not mapped, so LINQ to SQL neither fills this from a query nor writes it back; it and
        /// NomeDoItemDeEstoque start null and hold only what code assigns.
        /// </summary>
        public string NomeDoLocalDeArmazenagem
        {
            get
            {
                return _nomeDoLocalDeArmazenagem;
            }
            set
            {
                if (string.Equals(_nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal)) return;
                _nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }

        public string NomeDoItemDeEstoque
        {
            get
            {
                return _nomeDoItemDeEstoque;
            }
            set
            {
                if (string.Equals(_nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return;
                _nomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }
    }
}
