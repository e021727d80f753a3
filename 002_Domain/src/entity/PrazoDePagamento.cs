/*
 * Defines a LINQ to SQL entity holding, for a group identified by IdFaixa, an installment number,
 * a decimal percentage and a day count. Each setter raises a change notification, and all but
 * TimeStamp return early when the new value equals the current one.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// With no Name given, LINQ to SQL takes the table name from the class name, PrazoDePagamento.
    /// </summary>
    [Table]
    public class PrazoDePagamento : BasicEntity
    {
        private int id;
        private Byte[] timeStamp;
        private int idFaixa;
        private int numeroDaParcela;
        private decimal percentagem;
        private int diasDePrazo;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (this.id == value)
                    return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// This setter has no equality check, so each load or refresh of the version raises a
        /// notification.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdFaixa
        {
            get { return this.idFaixa; }
            set
            {
                if (this.idFaixa == value)
                    return;
                this.idFaixa = value;
                this.OnPropertyChanged("IdFaixa");
            }
        }

        [Column]
        public int NumeroDaParcela
        {
            get { return this.numeroDaParcela; }
            set
            {
                if (this.numeroDaParcela == value)
                    return;
                this.numeroDaParcela = value;
                this.OnPropertyChanged("NumeroDaParcela");
            }
        }

        /// <summary>
        /// The database column is float while the property is decimal, so LINQ to SQL converts
        /// between the two on every read and write. The equality check below compares the converted
        /// decimal values.
        /// </summary>
        [Column(DbType = "float")]
        public decimal Percentagem
        {
            get { return this.percentagem; }
            set
            {
                if (decimal.Equals(this.percentagem, value))
                    return;
                this.percentagem = value;
                this.OnPropertyChanged("Percentagem");
            }
        }

        [Column]
        public int DiasDePrazo
        {
            get { return this.diasDePrazo; }
            set
            {
                if (this.diasDePrazo == value)
                    return;
                this.diasDePrazo = value;
                this.OnPropertyChanged("DiasDePrazo");
            }
        }
    }
}
