/*
 * Models one line of a services sheet, mapped with LINQ to SQL attributes, where IdFolhaDeServicos
 * holds the id of its parent sheet. Properties with [Column] are persisted, and the others carry
 * values the mapping ignores. Each setter skips equal values; otherwise it stores the value,
 * relabels dates as UTC and calls OnPropertyChanged with the property name. FolhaDeServicos.Clone
 * uses Clone here to copy each line. CalculaVencimento works out a due date from dates the caller
 * passes in and from this line's own DiaDeVencimento.
 */
using System;
using System.Linq;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Data.Linq;
using System.Data.SqlTypes;
using RENRAVO.Infra.TypeExtension;

namespace Domain.entity
{
    /// <summary>
    /// Mapped to its own table, and only [Column] members are loaded and saved.
    /// </summary>
    [Table]
    public class ItemDeFolhaDeServicos : BasicEntity
    {
        #region private fields
        DateTime dataDeExecucao;
        private int id;
        private DateTime? dataHoraDeExecucaoInicial;
        private DateTime? dataHoraDeExecucaoFinal;
        private byte[] time;
        private int idFolhaDeServicos;
        private int? idCliente;
        private int? idItemDeContrato;
        private string descricaoDosServicos;
        private decimal quantidade;
        private int? idUnidade;
        private decimal valorUnitario;
        private decimal valor;
        private string nomeDoCliente;
        private int? idSacado;
        private string captionDoContrato;
        private string nomeDaUnidade;
        private string numeroDaNotaOuRPS;
        private string descricaoParaNF;
        private int diaDeVencimento;
        private Boolean isTotal;
        private string situacao;
        #endregion
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (this.id == value) return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// This is the row-version column LINQ to SQL uses for optimistic concurrency, and it has
        /// no equality guard, so each assignment notifies.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return time; }
            set
            {
                time = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }
        /// <summary>
        /// This holds only the parent sheet's id; the class keeps no reference to the parent
        /// object.
        /// </summary>
        [Column]
        public int IdFolhaDeServicos
        {
            get { return idFolhaDeServicos; }
            set
            {
                if (this.idFolhaDeServicos == value) return;
                this.idFolhaDeServicos = value;
                this.OnPropertyChanged("IdFolhaDeServicos");
            }
        }
        [Column]
        public DateTime DataDeExecucao
        {
            get { return dataDeExecucao; }
            set
            {
                // As with the sheet's dates, equality ignores Kind, and a changed value is
                // relabelled as UTC without shifting its clock time.
                if (DateTime.Equals(dataDeExecucao, value)) return;
                dataDeExecucao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeExecucao");
            }
        }
        [Column]
        public int? IdCliente
        {
            get { return idCliente; }
            set
            {
                if (this.idCliente == value) return;
                this.idCliente = value;
                this.OnPropertyChanged("IdCliente");
            }
        }
        [Column]
        public int? IdItemDeContrato
        {
            get { return idItemDeContrato; }
            set
            {
                if (this.idItemDeContrato == value) return;
                this.idItemDeContrato = value;
                this.OnPropertyChanged("IdItemDeContrato");
            }
        }
        [Column]
        public string DescricaoDosServicos
        {
            get { return descricaoDosServicos; }
            set
            {
                if (string.Equals(this.descricaoDosServicos, value, StringComparison.Ordinal)) return;
                this.descricaoDosServicos = value;
                this.OnPropertyChanged("DescricaoDosServicos");
            }
        }
        [Column]
        public DateTime? DataHoraDeExecucaoInicial
        {
            get { return dataHoraDeExecucaoInicial; }
            set
            {
                // Nullable comparison lets null-to-value and value-to-null changes through, and
                // non-null values are relabelled as UTC.
                if (this.dataHoraDeExecucaoInicial == value) return;
                this.dataHoraDeExecucaoInicial = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataHoraDeExecucaoInicial");
            }
        }
        [Column]
        public DateTime? DataHoraDeExecucaoFinal
        {
            get { return dataHoraDeExecucaoFinal; }
            set
            {
                if (this.dataHoraDeExecucaoFinal == value) return;
                this.dataHoraDeExecucaoFinal = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataHoraDeExecucaoFinal");
            }
        }
        /// <summary>
        /// Quantidade, ValorUnitario and Valor are stored independently, and no setter here
        /// computes Valor from the other two.
        /// </summary>
        [Column]
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                if (decimal.Equals(this.quantidade, value)) return;
                this.quantidade = value;
                this.OnPropertyChanged("Quantidade");
            }
        }
        [Column]
        public int? IdUnidade
        {
            get { return idUnidade; }
            set
            {
                if (this.idUnidade == value) return;
                this.idUnidade = value;
                this.OnPropertyChanged("IdUnidade");
            }
        }
        [Column]
        public decimal ValorUnitario
        {
            get { return valorUnitario; }
            set
            {
                if (decimal.Equals(this.valorUnitario, value)) return;
                this.valorUnitario = value;
                this.OnPropertyChanged("ValorUnitario");
            }
        }
        [Column]
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (decimal.Equals(this.valor, value)) return;
                this.valor = value;
                this.OnPropertyChanged("Valor");
            }
        }

        /// <summary>
        /// From here down no property has [Column], so the mapping never reads these values from
        /// the table or writes them to it.
        /// </summary>
        public string NomeDoCliente
        {
            get { return nomeDoCliente; }
            set
            {
                if (string.Equals(this.nomeDoCliente, value, StringComparison.Ordinal)) return;
                this.nomeDoCliente = value;
                this.OnPropertyChanged("NomeDoCliente");
            }
        }
        public int? IdSacado
        {
            get { return idSacado; }
            set
            {
                if (this.idSacado == value) return;
                this.idSacado = value;
                this.OnPropertyChanged("IdSacado");
            }
        }

        public string CaptionDoContrato
        {
            get { return captionDoContrato; }
            set
            {
                if (string.Equals(this.captionDoContrato, value, StringComparison.Ordinal)) return;
                this.captionDoContrato = value;
                this.OnPropertyChanged("CaptionDoContrato");
            }
        }
        public string NomeDaUnidade
        {
            get { return nomeDaUnidade; }
            set
            {
                if (string.Equals(this.nomeDaUnidade, value, StringComparison.Ordinal)) return;
                this.nomeDaUnidade = value;
                this.OnPropertyChanged("NomeDaUnidade");
            }
        }

        public string NumeroDaNotaOuRPS
        {
            get { return numeroDaNotaOuRPS; }
            set
            {
                if (string.Equals(this.numeroDaNotaOuRPS, value, StringComparison.Ordinal)) return;
                this.numeroDaNotaOuRPS = value;
                this.OnPropertyChanged("NumeroDaNotaOuRPS");
            }
        }
        public string DescricaoParaNF
        {
            get { return this.descricaoParaNF; }
            set
            {
                if (string.Equals(this.descricaoParaNF, value, StringComparison.Ordinal)) return;
                this.descricaoParaNF = value;
                this.OnPropertyChanged("DescricaoParaNF");
            }
        }
        public int DiaDeVencimento
        {
            get { return diaDeVencimento; }
            set
            {
                if (this.diaDeVencimento == value) return;
                this.diaDeVencimento = value;
                this.OnPropertyChanged("DiaDeVencimento");
            }
        }
        public Boolean IsTotal
        {
            get { return isTotal; }
            set
            {
                if (this.isTotal == value) return;
                this.isTotal = value;
                this.OnPropertyChanged("IsTotal");
            }
        }
        public string Situacao
        {
            get { return situacao; }
            set
            {
                if (string.Equals(this.situacao, value, StringComparison.Ordinal)) return;
                this.situacao = value;
                this.OnPropertyChanged("Situacao");
            }
        }
        
        /// <summary>
        /// The object initializer runs each setter on the new instance, and TimeStamp shares the
        /// same byte array with the original.
        /// </summary>
        public ItemDeFolhaDeServicos Clone()
        {
            return new ItemDeFolhaDeServicos()
            {
                Id= this.Id,
                TimeStamp = this.TimeStamp,
                IdItemDeContrato = this.IdItemDeContrato,
                CaptionDoContrato = this.CaptionDoContrato,
                IdFolhaDeServicos = this.IdFolhaDeServicos,
                DataDeExecucao = this.DataDeExecucao,
                IdCliente = this.IdCliente,
                IdSacado = this.IdSacado,
                NomeDoCliente = this.NomeDoCliente,
                DescricaoDosServicos = this.DescricaoDosServicos,
                DataHoraDeExecucaoInicial = this.DataHoraDeExecucaoInicial,
                DataHoraDeExecucaoFinal = this.DataHoraDeExecucaoFinal,
                Quantidade = this.Quantidade,
                IdUnidade = this.IdUnidade,
                NomeDaUnidade = this.NomeDaUnidade,
                ValorUnitario = this.ValorUnitario,
                Valor = this.Valor,
                NumeroDaNotaOuRPS = this.NumeroDaNotaOuRPS,

            };
        }
        /// <summary>
        /// This follows the same rule as FolhaDeServicos.CalculaVencimento, but the reference dates
        /// come in as arguments and the due day is this line's DiaDeVencimento, which is clamped
        /// here rather than passed to MyDate.GetNewDate.
        /// </summary>
        public DateTime CalculaVencimento(DateTime? dataDeReferenciaFinal,DateTime dataDeAbertura)
        {
            // When no final reference date is given, this falls back to whatever
            // MyDate.UltimoDiaDoMes returns for the opening month and year.
            DateTime referencia = dataDeReferenciaFinal != null ? dataDeReferenciaFinal.Value : MyDate.UltimoDiaDoMes(dataDeAbertura.Month, dataDeAbertura.Year);
            // The day is capped at the month's length, so due day 31 gives day 30 in a 30-day
            // month and day 28 in a non-leap February. The result is at midnight with Unspecified
            // Kind. A DiaDeVencimento of 0 or less makes the constructor throw
            // ArgumentOutOfRangeException.
            DateTime vencimento = new DateTime(referencia.Year, referencia.Month, Math.Min(DiaDeVencimento, DateTime.DaysInMonth(referencia.Year, referencia.Month)));
            // The check includes the time of day: with a reference at 15:00 on day 10 and due day
            // 10, the midnight candidate is earlier, so it moves to day 10 of the next month.
            if (vencimento < referencia)
                vencimento = vencimento.AddMonths(1);
            return vencimento;

        }
        
    }
}
