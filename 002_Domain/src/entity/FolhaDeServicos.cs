/*
 * Models a services sheet row mapped with LINQ to SQL attributes. The [Column] properties are
 * persisted, and the rest hold values that the mapping ignores. Every setter does nothing when the
 * new value equals the current one; otherwise it stores the value and calls OnPropertyChanged with
 * the property name, and date setters also relabel the value as UTC. Clone builds an independent
 * copy through those setters and clones each child item. CalculaVencimento derives a due date from
 * the reference period end, or from the opening month, plus DiaDeVencimento.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data.Linq;
using System.Data.SqlTypes;
using RENRAVO.Infra.TypeExtension;

namespace Domain.entity
{
    /// <summary>
    /// [Table] with no Name maps the class to a table named after it, and only members marked
    /// [Column] take part in loads, inserts and updates.
    /// </summary>
    [Table]
    public class FolhaDeServicos : BasicEntity
    {
        #region private fields
        DateTime dataDeAbertura;
        private int id;
        private DateTime? dataDeReferenciaInicial;
        private DateTime? dataDeReferenciaFinal;
        private DateTime? dataDeVencimento;
        private byte[] time;
        private int idEmpresa;
        private int? idCliente;
        private int? idItemDeContrato;
        private int? idUnidade;
        private string profissional;
        private string descricaoDosServicos;
        private decimal valorUnitario;
        private string situacao;
        private string nomeDaEmpresa;
        private string nomeDoCliente;
        private int? idSacado;
        private string captionDoContrato;
        private string nomeDaUnidade;
        private decimal valorTotal;
        private string descricaoParaNF;
        private int diaDeVencimento;
        /// <summary>
        /// Child lines are not a mapped association, so this stays null until code assigns it, and
        /// Clone requires it to be non-null.
        /// </summary>
        private BindingList<ItemDeFolhaDeServicos> itens;
        #endregion
        /// <summary>
        /// The database assigns Id on insert, and the equality guard means assigning the current Id
        /// raises no notification.
        /// </summary>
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
        /// IsVersion makes this the row-version column that LINQ to SQL checks for optimistic
        /// concurrency on update and delete. There is no equality guard, so every assignment, even
        /// of the same array, calls OnPropertyChanged.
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
        [Column]
        public DateTime DataDeAbertura
        {
            get { return dataDeAbertura; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // clock time but another Kind is dropped here and the stored Kind stays as it was.
                if (DateTime.Equals(dataDeAbertura, value)) return;
                // SpecifyKind only relabels the value as UTC and does not shift it, so 10:00 local
                // is stored as 10:00 UTC.
                dataDeAbertura = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeAbertura");
            }
        }
        [Column]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (this.idEmpresa == value) return;
                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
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
        public string Profissional
        {
            get { return profissional; }
            set
            {
                // The comparison is ordinal and case-sensitive, so a change in letter case alone
                // still counts as a change and notifies.
                if (string.Equals(this.profissional, value, StringComparison.Ordinal)) return;
                this.profissional = value;
                this.OnPropertyChanged("Profissional");
            }
        }
        [Column]
        public DateTime? DataDeReferenciaInicial
        {
            get { return dataDeReferenciaInicial; }
            set
            {
                // Nullable == is false when only one side is null and otherwise compares ticks, so
                // changing null to a date, or a date to null, both get past this guard.
                if (this.dataDeReferenciaInicial == value) return;
                // Null stays null, and any other value is relabelled as UTC without shifting its
                // time.
                this.dataDeReferenciaInicial = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataDeReferenciaInicial");
            }
        }
        [Column]
        public DateTime? DataDeReferenciaFinal
        {
            get { return dataDeReferenciaFinal; }
            set
            {
                if (this.dataDeReferenciaFinal == value) return;
                this.dataDeReferenciaFinal = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataDeReferenciaFinal");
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

        /// <summary>
        /// This property and every one below it has no [Column], so the attribute mapping neither
        /// loads nor saves them; they hold only what code assigns.
        /// </summary>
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
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if (string.Equals(this.nomeDaEmpresa, value, StringComparison.Ordinal)) return;
                this.nomeDaEmpresa = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }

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
        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                if (decimal.Equals(this.valorTotal, value)) return;
                this.valorTotal = value;
                this.OnPropertyChanged("ValorTotal");
            }
        }

        public string DescricaoParaNF
        {
            get { return descricaoParaNF; }
            set
            {
                if (string.Equals(this.descricaoParaNF, value, StringComparison.Ordinal)) return;
                this.descricaoParaNF = value;
                this.OnPropertyChanged("DescricaoParaNF");
            }
        }
        public DateTime? DataDeVencimento
        {
            get { return dataDeVencimento; }
            set
            {
                if (this.dataDeVencimento == value) return;
                this.dataDeVencimento = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataDeVencimento");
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
        /// <summary>
        /// The guard compares references, so assigning another list instance notifies, while adding
        /// or removing items in the same list never reaches this setter.
        /// </summary>
        public BindingList<ItemDeFolhaDeServicos> Itens
        {
            get { return itens; }
            set
            {
                if (this.itens == value) return;
                this.itens = value;
                this.OnPropertyChanged("Itens");
            }
        }
        
      
        /// <summary>
        /// The copy is built property by property through the public setters, so it calls
        /// OnPropertyChanged for each value that differs from its default.
        /// </summary>
        public FolhaDeServicos Clone()
        {
            var o = new FolhaDeServicos();
            o.Id = this.Id;
            // The version array is assigned by reference, so the original and the copy share the
            // same byte array.
            o.TimeStamp = this.TimeStamp;      
            o.DiaDeVencimento = this.DiaDeVencimento;
            // State comes from BasicEntity and is copied as it is.
            o.State = this.State;
            o.DataDeAbertura = this.DataDeAbertura;
            o.IdEmpresa = this.IdEmpresa;
            o.IdCliente =this.IdCliente;
            o.IdSacado = this.IdSacado;
            o.IdItemDeContrato = this.IdItemDeContrato;
            o.IdUnidade = this.IdUnidade;
            o.Profissional = this.Profissional;
            o.DataDeReferenciaInicial = this.DataDeReferenciaInicial;
            o.DataDeReferenciaFinal = this.DataDeReferenciaFinal;
            o.DescricaoDosServicos = this.DescricaoDosServicos;
            o.ValorUnitario = this.ValorUnitario;
            o.Situacao = this.Situacao;
            o.NomeDaEmpresa = this.NomeDaEmpresa;
            o.NomeDoCliente = this.NomeDoCliente;
            o.CaptionDoContrato = this.CaptionDoContrato;
            o.NomeDaUnidade = this.NomeDaUnidade;
            o.DescricaoParaNF = this.DescricaoParaNF;
            o.DataDeVencimento = this.DataDeVencimento;
            // A new list receives a Clone of each item, so edits to the copy's items leave the
            // originals untouched; if this.Itens is null, the foreach below throws
            // NullReferenceException.
            o.Itens = new BindingList<ItemDeFolhaDeServicos>();
            foreach (var i in this.Itens)
                o.Itens.Add(i.Clone());
            // ValorTotal is copied as it is and is not recomputed from the cloned items.
            o.ValorTotal = this.ValorTotal;
            return o;
        }

        /// <summary>
        /// The due date is day DiaDeVencimento of the reference month, moved one month later if
        /// that falls before the reference. For example, a reference on day 20 with DiaDeVencimento
        /// 10 gives day 10 of the same month, which is earlier, so the result is day 10 of the next
        /// month; with DiaDeVencimento 25 it gives day 25 of the same month.
        /// </summary>
        public DateTime CalculaVencimento()
        {
            // The reference is DataDeReferenciaFinal when it is set, and otherwise whatever
            // MyDate.UltimoDiaDoMes returns for the month and year of DataDeAbertura.
            DateTime referencia = this.DataDeReferenciaFinal != null ? DataDeReferenciaFinal.Value : MyDate.UltimoDiaDoMes(this.DataDeAbertura.Month, this.DataDeAbertura.Year);
            // MyDate.GetNewDate builds the candidate from the due day and the reference month and
            // year.
            DateTime vencimento = MyDate.GetNewDate(DiaDeVencimento, referencia.Month, referencia.Year);
            // The comparison includes the time of day and ignores Kind.
            if (vencimento < referencia)
                vencimento = vencimento.AddMonths(1);
            return vencimento;

        }
    }
}
