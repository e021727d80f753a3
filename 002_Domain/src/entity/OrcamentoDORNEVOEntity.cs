/*
 * Defines a LINQ to SQL entity whose properties mirror the columns of one table. Each property is
 * backed by a private field and reported through the inherited OnPropertyChanged when set. The key
 * and version properties override members of BasicEntity, so code working against the base type
 * reads the same Id and TimeStamp. Nothing here validates values or links the amount columns, so
 * callers must keep them consistent before submitting.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Maps to the OrcamentoDORNEVO table. Each setter raises a change notification only when the value
    /// actually differs, so reassigning the same value leaves the entity unmodified for LINQ to
    /// SQL.
    /// </summary>
    [Table(Name = "OrcamentoDORNEVO")]
    public class OrcamentoDORNEVOEntity : BasicEntity
    {
        /// <summary>
        /// The Column attributes sit on the properties rather than naming these fields as storage,
        /// so LINQ to SQL writes through the setters when it loads a row.
        /// </summary>
        private int id;
        private Byte[] timeStamp;
        private int idOrdem;
        private string cnpjDoCliente;
        private int numeroDaOS;
        private int numeroDoOrcamento;
        private string cnpjDoFornecedor;
        private Decimal valorDasPecas;
        private Decimal valorDosServicos;
        private Decimal valorTotal;
        private int sequencia;

        /// <summary>
        /// The database fills this in on insert and LINQ to SQL reads it back afterwards, so a
        /// value set by hand before an insert is not sent.
        /// </summary>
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
        /// This is the row version for optimistic concurrency: LINQ to SQL compares it on update
        /// and delete and refreshes it after submit. Unlike the other setters it has no equality
        /// check, so every assignment raises a notification, even one with an identical array.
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
        public int IdOrdem
        {
            get { return this.idOrdem; }
            set
            {
                if (this.idOrdem == value)
                    return;
                this.idOrdem = value;
                this.OnPropertyChanged("IdOrdem");
            }
        }

        [Column]
        public string CnpjDoCliente
        {
            get { return this.cnpjDoCliente; }
            set
            {
                // The ordinal comparison is case-sensitive and treats two nulls as equal, so going
                // from null to null is silent while going from null to an empty string raises a
                // notification.
                if (String.Equals(this.cnpjDoCliente, value, StringComparison.Ordinal))
                    return;
                this.cnpjDoCliente = value;
                this.OnPropertyChanged("CnpjDoCliente");
            }
        }

        [Column]
        public int NumeroDaOS
        {
            get { return this.numeroDaOS; }
            set
            {
                if (this.numeroDaOS == value)
                    return;
                this.numeroDaOS = value;
                this.OnPropertyChanged("NumeroDaOS");
            }
        }

        [Column]
        public int NumeroDoOrcamento
        {
            get { return this.numeroDoOrcamento; }
            set
            {
                if (this.numeroDoOrcamento == value)
                    return;
                this.numeroDoOrcamento = value;
                this.OnPropertyChanged("NumeroDoOrcamento");
            }
        }

        [Column]
        public string CnpjDoFornecedor
        {
            get { return this.cnpjDoFornecedor; }
            set
            {
                if (String.Equals(this.cnpjDoFornecedor, value, StringComparison.Ordinal))
                    return;
                this.cnpjDoFornecedor = value;
                this.OnPropertyChanged("CnpjDoFornecedor");
            }
        }

        [Column]
        public Decimal ValorDasPecas
        {
            get { return this.valorDasPecas; }
            set
            {
                // Decimal.Equals ignores scale, so changing 10.5 to 10.50 returns early and the
                // field keeps its old scale.
                if (Decimal.Equals(this.valorDasPecas, value))
                    return;
                this.valorDasPecas = value;
                this.OnPropertyChanged("ValorDasPecas");
            }
        }

        [Column]
        public Decimal ValorDosServicos
        {
            get { return this.valorDosServicos; }
            set
            {
                if (Decimal.Equals(this.valorDosServicos, value))
                    return;
                this.valorDosServicos = value;
                this.OnPropertyChanged("ValorDosServicos");
            }
        }

        /// <summary>
        /// This is stored as its own column. Nothing in this class derives it from ValorDasPecas
        /// and ValorDosServicos, so setting those to 100 and 50 leaves ValorTotal at whatever was
        /// last assigned.
        /// </summary>
        [Column]
        public Decimal ValorTotal
        {
            get { return this.valorTotal; }
            set
            {
                if (Decimal.Equals(this.valorTotal, value))
                    return;
                this.valorTotal = value;
                this.OnPropertyChanged("ValorTotal");
            }
        }

        [Column]
        public int Sequencia
        {
            get { return this.sequencia; }
            set
            {
                if (this.sequencia == value)
                    return;
                this.sequencia = value;
                this.OnPropertyChanged("Sequencia");
            }
        }
    }
}
