/*
 * Maps one row of the ProdutoDeBeneficiamento table to LINQ to SQL attributes; the table takes the
 * class name because [Table] sets no Name. Each mapped property keeps a private backing field.
 * When a setter actually changes that field, it reports the property name through the base class's
 * OnPropertyChanged. Id is generated by the database, and TimeStamp is the row version LINQ to SQL
 * checks for optimistic concurrency. The remaining columns are plain values mapped by property
 * name.
 */
using System.CodeDom.Compiler;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class ProdutoDeBeneficiamento : BasicEntity
    {
        private int _Id;
        /// <summary>
        /// As an IsDbGenerated key, Id stays 0 on a new object until SubmitChanges inserts the row
        /// and LINQ to SQL writes the generated value back through this setter.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        private byte[] _TimeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL put this value in the WHERE clause of updates and deletes. A
        /// row changed elsewhere since it was read then raises a ChangeConflictException instead of
        /// being overwritten.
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
                // There is no equality guard here because != on byte arrays compares references,
                // so every assignment notifies, even one with the same bytes.
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private int _IdBeneficiamento;
        [Column]
        public int IdBeneficiamento
        {
            get
            {
                return this._IdBeneficiamento;
            }
            set
            {
                if (this._IdBeneficiamento != value)
                {
                    this._IdBeneficiamento = value;
                    this.OnPropertyChanged("IdBeneficiamento");
                }
            }
        }

        private int _IdItemDeEstoque;
        [Column]
        public int IdItemDeEstoque
        {
            get
            {
                return this._IdItemDeEstoque;
            }
            set
            {
                if (this._IdItemDeEstoque != value)
                {
                    this._IdItemDeEstoque = value;
                    this.OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }

        private int _IdLocalDeArmazenagem;
        [Column]
        public int IdLocalDeArmazenagem
        {
            get
            {
                return this._IdLocalDeArmazenagem;
            }
            set
            {
                if (this._IdLocalDeArmazenagem != value)
                {
                    this._IdLocalDeArmazenagem = value;
                    this.OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }
        }

        private string _NumeroDoLote;
        [Column]
        public string NumeroDoLote
        {
            get
            {
                return this._NumeroDoLote;
            }
            set
            {
                if (this._NumeroDoLote != value)
                {
                    this._NumeroDoLote = value;
                    this.OnPropertyChanged("NumeroDoLote");
                }
            }
        }

        private decimal _Quantidade;
        [Column]
        public decimal Quantidade
        {
            get
            {
                return this._Quantidade;
            }
            set
            {
                // Decimal equality ignores scale, so setting 1.00 when 1.0 is stored counts as no
                // change: the field keeps 1.0 and no notification fires.
                if (this._Quantidade != value)
                {
                    this._Quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }

        /// <summary>
        /// This is stored as its own column, and nothing in this class derives it from Quantidade.
        /// </summary>
        private decimal _QuantidadeEmUnidadesBasicas;
        [Column]
        public decimal QuantidadeEmUnidadesBasicas
        {
            get
            {
                return this._QuantidadeEmUnidadesBasicas;
            }
            set
            {
                if (this._QuantidadeEmUnidadesBasicas != value)
                {
                    this._QuantidadeEmUnidadesBasicas = value;
                    this.OnPropertyChanged("QuantidadeEmUnidadesBasicas");
                }
            }
        }

        private decimal _Rendimento;
        [Column]
        public decimal Rendimento
        {
            get
            {
                return this._Rendimento;
            }
            set
            {
                if (this._Rendimento != value)
                {
                    this._Rendimento = value;
                    this.OnPropertyChanged("Rendimento");
                }
            }
        }
    }
}
