/*
 * Maps one accounting export record to a table through LINQ to SQL attributes. Setters raise a
 * change notification when the value differs, except TimeStamp, which raises it on every
 * assignment. Only members marked Column are persisted. The company name, entries, batch type,
 * account ids, company and branch codes, user name and origins live in memory only. Date setters
 * mark values as UTC, and the start and end dates also announce CaptionDoPeriodo. Copia transfers
 * values between two instances through their setters.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class ExportacaoContabil : BasicEntity
    {
        private System.DateTime dataDeRealizacao;
        private System.DateTime dataInicial;
        private System.DateTime dataFinal;
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private string sistemaDeContabilidade;
        private int numeroDeLancamentos;
        private decimal valorTotal;
        private string nomeDaEmpresa;
        private List<string> lancamentos;
        private string tipoDeLote;
        private List<int> idsContasContabeis;
        private int codigoDaEmpresa;
        private int codigoDaFilial;
        private string nomeDoUsuario;
        private List<string> origens;

        /// <summary>
        /// The database generates the key, so an insert fills it in.
        /// </summary>
        [Column (IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set { if (id != value){id = value;OnPropertyChanged("Id");}}
        }
        /// <summary>
        /// LINQ to SQL uses this version column for optimistic concurrency checks on update. The
        /// setter raises its notification even when the same array is assigned again.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get{return timeStamp;}
            set{timeStamp = value;OnPropertyChanged("TimeStamp");}
        }
                
		[Column]
        public int IdEmpresa{
            get { return idEmpresa; }
            set { if (idEmpresa != value){idEmpresa = value;OnPropertyChanged("IdEmpresa");}}
        }
        
        [Column] 
        public System.DateTime DataDeRealizacao
        {
            get{ return this.dataDeRealizacao;}
            // The comparison uses the incoming value before UTC marking. DateTime.Equals compares
            // ticks only, so a value that differs only in Kind counts as unchanged and keeps the
            // stored Kind.
            set{ if (!System.DateTime.Equals(this.dataDeRealizacao, value)){ this.dataDeRealizacao = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); OnPropertyChanged("DataDeRealizacao");}}
        }

        [Column] 
        public System.DateTime DataInicial
        {
            get{ return this.dataInicial;}
            // Also announces CaptionDoPeriodo, because that text is built from this date;
            // DataFinal does the same.
            set{ if (!System.DateTime.Equals(this.dataInicial, value)){ this.dataInicial = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); OnPropertyChanged("CaptionDoPeriodo");OnPropertyChanged("DataInicial");}}
        }

        [Column] 
        public System.DateTime DataFinal
        {
            get{ return this.dataFinal;}
            set{ if (!System.DateTime.Equals(this.dataFinal, value)){ this.dataFinal = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); OnPropertyChanged("CaptionDoPeriodo");OnPropertyChanged("DataFinal");}}
        }
        
		[Column]
       public string SistemaDeContabilidade
       {
           get { return sistemaDeContabilidade; }
           set { if (sistemaDeContabilidade != value){sistemaDeContabilidade = value;OnPropertyChanged("SistemaDeContabilidade");}}
       }
        
		[Column]
       public int NumeroDeLancamentos
       {
           get { return numeroDeLancamentos; }
           set { if (numeroDeLancamentos != value){numeroDeLancamentos = value;OnPropertyChanged("NumeroDeLancamentos");}}
       }
        
		[Column]
        public decimal ValorTotal
        {
            get { return valorTotal; }
            set { if (valorTotal != value){valorTotal = value;OnPropertyChanged("ValorTotal");}}
        }
        

        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set { if (nomeDaEmpresa != value){nomeDaEmpresa = value;OnPropertyChanged("NomeDaEmpresa");}}
        }

        public string CaptionDoPeriodo
        {
            // Formats both dates as dd/MM/yyyy joined by " a ". The slash follows the current
            // culture's date separator.
            get { return this.DataInicial.ToString("dd/MM/yyyy") + " a " + this.DataFinal.ToString("dd/MM/yyyy"); }
        }

        public List<string> Lancamentos
        {
            get { return lancamentos; }
            // Compares references, so assigning the same list instance raises nothing. Adding to
            // or removing from the list raises no notification either.
            set { if (lancamentos != value){lancamentos = value;OnPropertyChanged("Lancamentos");}}
        }

        public string TipoDeLote
        {
            get { return tipoDeLote; }
            set { if (tipoDeLote != value){tipoDeLote = value;OnPropertyChanged("TipoDeLote");}}
        }

        public List<int> IdsContasContabeis
        {
            get { return idsContasContabeis; }
            set { if (idsContasContabeis != value){idsContasContabeis = value;OnPropertyChanged("IdsContasContabeis");}}
        }


        public int CodigoDaEmpresa
        {
            get { return codigoDaEmpresa; }
            set { if (codigoDaEmpresa != value){codigoDaEmpresa = value;OnPropertyChanged("CodigoDaEmpresa");}}
        }

        public int CodigoDaFilial
        {
            get { return codigoDaFilial; }
            set { if (codigoDaFilial != value){codigoDaFilial = value;OnPropertyChanged("CodigoDaFilial");}}
        }

        public string NomeDoUsuario
        {
            get { return nomeDoUsuario; }
            set { if (nomeDoUsuario != value){nomeDoUsuario = value;OnPropertyChanged("NomeDoUsuario");}}
        }

        public List<string> Origens
        {
            get { return origens; }
            set { if (origens != value){origens = value;OnPropertyChanged("Origens");}}
        }

        /// <summary>
        /// Goes through destino's public setters, so destino raises notifications for each value
        /// that differs and marks its dates as UTC. Lists and the TimeStamp array are shared by
        /// reference, not duplicated.
        /// </summary>
        public static void Copia(ExportacaoContabil origem, ExportacaoContabil destino)
        {
            destino.DataDeRealizacao = origem.dataDeRealizacao;
            destino.DataFinal = origem.DataFinal;
            destino.DataInicial = origem.DataInicial;
            // The key is copied too, so destino ends up identified as the same row as origem.
            destino.Id = origem.Id;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdsContasContabeis = origem.IdsContasContabeis;
            destino.NomeDaEmpresa = origem.NomeDaEmpresa;
            destino.NumeroDeLancamentos = origem.NumeroDeLancamentos;
            destino.SistemaDeContabilidade = origem.SistemaDeContabilidade;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeLote = origem.TipoDeLote;
            destino.ValorTotal = origem.ValorTotal;
            destino.Lancamentos = origem.Lancamentos;
            destino.CodigoDaEmpresa = origem.CodigoDaEmpresa;
            destino.CodigoDaFilial = origem.CodigoDaFilial;
            destino.NomeDoUsuario = origem.NomeDoUsuario;
            
        }
    }
}
