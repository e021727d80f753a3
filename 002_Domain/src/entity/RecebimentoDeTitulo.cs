/*
 * Records one receipt against a receivable (IdContaAReceber) for LINQ to SQL: the receipt date,
 * optional account and financial-movement ids, the amount components, the amount received and a
 * cheque number. ValorParaRecebimento is derived from six of those components, and each of their
 * setters also raises "ValorParaRecebimento" so bound totals refresh. IsRecebidoPorAdiantamento is
 * derived from IdMovimentacaoFinanceira in the same way. The properties without Column, including
 * the client, due date, account description and the attached Titulo, are not loaded from or saved
 * to the table.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Runtime.Serialization;
using RENRAVO.Infra;

namespace Domain.entity
{
    [Table]
    public class RecebimentoDeTitulo : BasicEntity
    {
        /// <summary>
        /// The database assigns this key on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (this.id == value) return;
                id = value; OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Row version used by LINQ to SQL to detect concurrent updates; it is set without an
        /// equality check, so each assignment raises the event.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// This is a non-nullable int, so a receipt not yet linked to a receivable holds zero
        /// rather than null.
        /// </summary>
        [Column]
        public int IdContaAReceber
        {
            get
            { return this.identificadorDaContaAReceber; }
            set
            {
                if (this.identificadorDaContaAReceber == value) return;
                this.identificadorDaContaAReceber = value;
                OnPropertyChanged("IdContaAReceber");
            }
        }
        [Column]
        public DateTime DataRecebimento
        {
            get { return dataRecebimento; }
            set
            {
                // DateTime.Equals ignores Kind, so a value equal in ticks is dropped even if its
                // Kind differs. A changed value is relabelled UTC without shifting its clock time,
                // so 08:00 Local is stored as 08:00 UTC.
                if (DateTime.Equals(dataRecebimento, value)) return;
                this.dataRecebimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataRecebimento");

            }
        }
        [Column]
        public int? IdContaCorrente
        {
            get { return this.identificadorDaContaCorrente; }
            set
            {
                // The lifted == on int? treats two nulls as equal and treats null against any
                // number as different, so clearing a set account raises the event once.
                if (this.identificadorDaContaCorrente == value) return;
                this.identificadorDaContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

        [Column]
        public int? IdMovimentacaoFinanceira
        {
            get { return idMovimentacaoFinanceira; }
            set
            {
                // This uses the same lifted comparison; the setter also raises
                // IsRecebidoPorAdiantamento because that flag is computed from whether this id is
                // null.
                if (idMovimentacaoFinanceira == value) return;
                this.idMovimentacaoFinanceira = value;
                this.OnPropertyChanged("IsRecebidoPorAdiantamento");
                OnPropertyChanged("IdMovimentacaoFinanceira");
            }
        }


        [Column]
        public decimal ValorPrincipal
        {
            get { return this.valorDoPrincipal; }
            set
            {
                if (valorDoPrincipal == value) return;
                this.valorDoPrincipal = value;
                // Each amount component that enters ValorParaRecebimento announces the total
                // before its own name, so a view showing the total refreshes whenever any part
                // changes.
                OnPropertyChanged("ValorParaRecebimento");
                OnPropertyChanged("ValorPrincipal");
            }
        }
        [Column]
        public decimal ValorDosJuros
        {
            get { return valorDosJuros; }
            set
            {
                if (valorDosJuros == value) return;
                this.valorDosJuros = value;
                OnPropertyChanged("ValorParaRecebimento");
                OnPropertyChanged("ValorDosJuros");
            }
        }

        [Column]
        public decimal ValorDaMulta
        {
            get { return valorDaMulta; }
            set
            {
                if (valorDaMulta == value) return;
                this.valorDaMulta = value;
                OnPropertyChanged("ValorParaRecebimento");
                OnPropertyChanged("ValorDaMulta");
            }
        }

        [Column]
        public decimal ValorDeOutrosAcrescimos
        {
            get { return this.valorDeOutrosAcrescimos; }
            set
            {
                if (valorDeOutrosAcrescimos == value) return;
                this.valorDeOutrosAcrescimos = value;
                OnPropertyChanged("ValorParaRecebimento");
                OnPropertyChanged("ValorDeOutrosAcrescimos");
            }
        }

        [Column]
        public decimal ValorDaVariacaoCambial
        {
            get { return this.valorDaVariacaoCambial; }
            set
            {
                if (this.valorDaVariacaoCambial == value) return;
                this.valorDaVariacaoCambial = value;
                OnPropertyChanged("ValorParaRecebimento");
                OnPropertyChanged("ValorDaVariacaoCambial");
            }
        }

        [Column]
        public decimal ValorDosDescontos
        {
            get { return this.valorDosDescontos; }
            set
            {
                if (this.valorDosDescontos == value) return;
                this.valorDosDescontos = value;
                this.OnPropertyChanged("ValorParaRecebimento");
                OnPropertyChanged("ValorDosDescontos");
            }
        }

        [Column]
        public decimal ValorRecebido
        {
            get { return this.valorRecebido; }
            set
            {
                // ValorRecebido is not part of ValorParaRecebimento and does not raise it, so the
                // two can differ; nothing here reconciles them.
                if (this.valorRecebido == value) return;
                this.valorRecebido = value;
                OnPropertyChanged("ValorRecebido");
            }
        }
        public decimal ValorParaRecebimento
        {
            // ValorPrincipal minus ValorDosDescontos, plus ValorDaMulta, ValorDosJuros,
            // ValorDeOutrosAcrescimos and ValorDaVariacaoCambial. For example, 1000 − 50 + 20 + 10
            // + 0 + 5 gives 985. It is not stored, it is recomputed on each read, and it goes
            // negative if the discounts exceed the rest.
            get { return this.ValorPrincipal - this.ValorDosDescontos + this.ValorDaMulta + this.ValorDosJuros + this.ValorDeOutrosAcrescimos + this.ValorDaVariacaoCambial; }
        }

        [Column]
        public string NumeroDoCheque
        {
            get { return this.numeroDoCheque; }
            set
            {
                if (this.numeroDoCheque == value) return;
                this.numeroDoCheque = value;
                OnPropertyChanged("NumeroDoCheque");
            }
        }

        /// <summary>
        /// From here down the properties have no Column, so LINQ to SQL neither loads nor saves
        /// them.
        /// </summary>
        public int IdCliente
        {
            get { return this.identificadorDoCliente; }
            set
            {
                if (identificadorDoCliente == value) return;
                this.identificadorDoCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        public int IdAnoAgricola
        {
            get { return this.identificadorDoAnoAgricola; }
            set
            {
                if (this.identificadorDoAnoAgricola == value) return;
                this.identificadorDoAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        public string NomeDoCliente
        {
            get { return this.nomeDoCliente; }
            set
            {
                if (this.nomeDoCliente == value) return;
                this.nomeDoCliente = value;
                this.OnPropertyChanged("NomeDoCliente");
            }
        }
        public DateTime DataVencimento
        {
            get { return this.dataVencimento; }
            set
            {
                // Unlike DataRecebimento, this date keeps whatever Kind it is given.
                if (DateTime.Equals(dataVencimento, value)) return;
                this.dataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        public string NumeroDocumento
        {
            get { return this.numeroDocumento; }
            set
            {
                if (this.numeroDocumento == value) return;
                this.numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public string NumeroParcela
        {
            get { return this.numeroParcela; }
            set
            {
                if (this.numeroParcela == value) return;
                this.numeroParcela = value;
                OnPropertyChanged("NumeroParcela");
            }
        }

        public bool IsTotal
        {
            get { return this.isTotal; }
            set
            {
                if (isTotal == value) return;
                this.isTotal = value;
                OnPropertyChanged("IsTotal");
            }
        }

        public bool IsRecebidoPorAdiantamento
        {
            // True while IdMovimentacaoFinanceira is null, and false once any id is set, including
            // zero.
            get { return !this.IdMovimentacaoFinanceira.HasValue; }
        }

        public string DescricaoDaContaCorrente
        {
            get { return descricaoDaContaCorrente; }
            set
            {
                if (this.descricaoDaContaCorrente == value) return;
                this.descricaoDaContaCorrente = value;
                this.OnPropertyChanged("DescricaoDaContaCorrente");
            }
        }

        public string SituacaoDaMovimentacaoFinanceira
        {
            get { return situacaoDaMovimentacaoFinanceira; }
            set
            {
                if (this.situacaoDaMovimentacaoFinanceira == value) return;
                this.situacaoDaMovimentacaoFinanceira = value;
                this.OnPropertyChanged("SituacaoDaMovimentacaoFinanceira");
            }
        }

        private DateTime dataRecebimento;
        private int id;
        private byte[] timeStamp;
        private int identificadorDaContaAReceber;
        private int? identificadorDaContaCorrente;
        private int? idMovimentacaoFinanceira;
        private decimal valorDoPrincipal;
        private decimal valorDosJuros;
        private decimal valorDaMulta;
        private decimal valorDeOutrosAcrescimos;
        private decimal valorDaVariacaoCambial;
        private decimal valorDosDescontos;
        private decimal valorRecebido;
        private string numeroDoCheque;
        private int identificadorDoCliente;
        private int identificadorDoAnoAgricola;
        private string nomeDoCliente;
        private DateTime dataVencimento;
        private string numeroDocumento;
        private string numeroParcela;
        private bool isTotal;
        private string descricaoDaContaCorrente;
        private string situacaoDaMovimentacaoFinanceira;
        /// <summary>
        /// Backing field for Titulo; the IgnoreDataMember attribute on the property leaves it out
        /// of data-contract serialization, and the lack of a Column keeps it out of the table.
        /// </summary>
        ContaAReceber titulo;

        //não persistidas
        [IgnoreDataMember]
        public ContaAReceber Titulo
        {
            get
            {
                return this.titulo;
            }
            set
            {
                // Casting both sides to object forces a reference comparison, so any == overload
                // on ContaAReceber is bypassed, and only assigning a different instance or null
                // raises the event.
                if ((object)this.titulo == (object)value) return;
                this.titulo = value;
                this.OnPropertyChanged("Titulo");
            }
        }
    }
}
