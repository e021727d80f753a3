/*
 * Maps a service invoice item to the ItemDeNotaFiscalDeServicos table through LINQ to SQL, with
 * the same notify-on-change setters. TimeStamp is the exception: it notifies on every assignment.
 * The mapped columns link the item to its invoice through IdNota, to an optional service and
 * contract by id, and hold the description, quantity, unit, unit price and total. IdFaturavel,
 * FormaDeCobranca and the department, unit and cost-centre names have no column and exist only in
 * memory. Valor is stored as it is set, and nothing here derives it from Quantidade and
 * ValorUnitario.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// The explicit Name maps this class to a table whose name lacks the Entity suffix.
    /// </summary>
    [Table(Name = "ItemDeNotaFiscalDeServicos")]
    public class ItemDeNotaFiscalDeServicosEntity : BasicEntity
    {
        private int _id;
        private byte[] _TimeStamp;
        private int _idNota;
        private Nullable<int> _idServico;
        private string _descricao;
        private decimal _quantidade;
        private string _unidadeDeMedida;
        private decimal _valorUnitario;
        private decimal _valor;
        private Nullable<int> _idContrato;
        private Nullable<int> _IdFaturavel;
        private string _FormaDeCobranca;
        private string _NomeDoDepartamento;
        private string _NomeDaUnidade;
        private string _NomeDoCentroDeCustos;

        /// <summary>
        /// The key is generated by the database, so a new item holds 0 until it is inserted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Version column used by LINQ to SQL for optimistic concurrency checks on update and
        /// delete.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // There is no equality check, so even reassigning the same array raises a
                // notification.
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdNota
        {
            get => _idNota;
            set
            {
                // IdNota is not nullable, so an item always carries a number here, and that number
                // is 0 until it is assigned.
                if (_idNota == value) return;
                _idNota = value;
                OnPropertyChanged("IdNota");
            }
        }

        [Column]
        public Nullable<int> IdServico
        {
            get => _idServico;
            set
            {
                // Two nulls count as equal; null against a number counts as a change and notifies.
                if (Nullable.Equals(_idServico, value)) return;
                _idServico = value;
                OnPropertyChanged("IdServico");
            }
        }

        [Column]
        public string Descricao
        {
            get => _descricao;
            set
            {
                if (string.Equals(_descricao, value, StringComparison.Ordinal)) return;
                _descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        [Column]
        public decimal Quantidade
        {
            get => _quantidade;
            set
            {
                // decimal.Equals ignores scale, so setting 2.50m over 2.5m returns early and the
                // field keeps 2.5m.
                if (decimal.Equals(_quantidade, value)) return;
                _quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        [Column]
        public string UnidadeDeMedida
        {
            get => _unidadeDeMedida;
            set
            {
                if (string.Equals(_unidadeDeMedida, value, StringComparison.Ordinal)) return;
                _unidadeDeMedida = value;
                OnPropertyChanged("UnidadeDeMedida");
            }
        }

        [Column]
        public decimal ValorUnitario
        {
            get => _valorUnitario;
            set
            {
                if (decimal.Equals(_valorUnitario, value)) return;
                _valorUnitario = value;
                OnPropertyChanged("ValorUnitario");
            }
        }

        /// <summary>
        /// Valor is independent of the other amounts: setting Quantidade to 3 and ValorUnitario to
        /// 10 leaves Valor unchanged until 30 is assigned to it directly.
        /// </summary>
        [Column]
        public decimal Valor
        {
            get => _valor;
            set
            {
                if (decimal.Equals(_valor, value)) return;
                _valor = value;
                OnPropertyChanged("Valor");
            }
        }

        [Column]
        public Nullable<int> IdContrato
        {
            get => _idContrato;
            set
            {
                if (Nullable.Equals(_idContrato, value)) return;
                _idContrato = value;
                OnPropertyChanged("IdContrato");
            }
        }

        /// <summary>
        /// From here on no property has a Column attribute, so LINQ to SQL skips these on load and
        /// save, and they stay null until set.
        /// </summary>
        public Nullable<int> IdFaturavel
        {
            get => _IdFaturavel;
            set
            {
                if (Nullable.Equals(_IdFaturavel, value)) return;
                _IdFaturavel = value;
                OnPropertyChanged("IdFaturavel");
            }
        }

        public string FormaDeCobranca
        {
            get => _FormaDeCobranca;
            set
            {
                // Ordinal comparison: a change that differs only in letter case still counts and
                // notifies.
                if (string.Equals(_FormaDeCobranca, value, StringComparison.Ordinal)) return;
                _FormaDeCobranca = value;
                OnPropertyChanged("FormaDeCobranca");
            }
        }

        public string NomeDoDepartamento
        {
            get => _NomeDoDepartamento;
            set
            {
                if (string.Equals(_NomeDoDepartamento, value, StringComparison.Ordinal)) return;
                _NomeDoDepartamento = value;
                OnPropertyChanged("NomeDoDepartamento");
            }
        }

        public string NomeDaUnidade
        {
            get => _NomeDaUnidade;
            set
            {
                if (string.Equals(_NomeDaUnidade, value, StringComparison.Ordinal)) return;
                _NomeDaUnidade = value;
                OnPropertyChanged("NomeDaUnidade");
            }
        }

        public string NomeDoCentroDeCustos
        {
            get => _NomeDoCentroDeCustos;
            set
            {
                if (string.Equals(_NomeDoCentroDeCustos, value, StringComparison.Ordinal)) return;
                _NomeDoCentroDeCustos = value;
                OnPropertyChanged("NomeDoCentroDeCustos");
            }
        }
    }
}
