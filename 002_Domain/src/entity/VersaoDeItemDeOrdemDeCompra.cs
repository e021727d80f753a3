/*
 * Maps a table row, keyed by a generated id, that refers by id to a purchase order, an order item,
 * a user and a unit of measure. It stores the item name, quantity, unit price, purchase value,
 * discount, gross value, a situation text, an operation text and a date and time. Setters raise
 * change notifications only when the value differs, except TimeStamp, which always raises. The
 * user name and unit-of-measure name have no Column attribute, so they are not mapped to the
 * table.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table]
	public class VersaoDeItemDeOrdemDeCompra : BasicEntity
	{
        private int id;
        private byte[] timeStamp;
        private int idOrdem;
        private int idItemOrdem;
        private int idUsuario;
        private int idUnidadeDeMedida;
        private System.DateTime dataEHora;
        private string nomeDoItem;
        private decimal quantidade;
        private decimal precoUnitario;
        private decimal valorDaCompra;
        private string situacaoDaOrdemValor;
        private string operacao;
        private decimal desconto;
        private decimal valorBruto;
        private string nomeDoUsuario;
        private string nomeDaUnidadeDeMedida;

        /// <summary>
        /// The database generates the key, so an insert fills it in.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set { if (id != value){id = value;OnPropertyChanged("Id");}}
        }

        /// <summary>
        /// LINQ to SQL checks this version column for optimistic concurrency on update. The
        /// notification fires on every assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get{return timeStamp;}
            set{timeStamp = value;OnPropertyChanged("TimeStamp");}
        }
                
		[Column]
        public int IdOrdem{
            get { return idOrdem; }
            set { if (idOrdem != value){idOrdem = value;OnPropertyChanged("IdOrdem");}}
        }

        [Column]
        public int IdItemOrdem{
            get { return idItemOrdem; }
            set { if (idItemOrdem != value){idItemOrdem = value;OnPropertyChanged("IdItemOrdem");}}
        }

        [Column]
        public int IdUsuario{
            get { return idUsuario; }
            set { if (idUsuario != value){idUsuario = value;OnPropertyChanged("IdUsuario");}}
        }

        [Column]
        public int IdUnidadeDeMedida{
            get { return idUnidadeDeMedida; }
            set { if (idUnidadeDeMedida != value){idUnidadeDeMedida = value;OnPropertyChanged("IdUnidadeDeMedida");}}
        }

        [Column] 
        public System.DateTime DataEHora
        {
            get{ return this.dataEHora;}
            // Unlike the date setters of the other entities, this one stores the value with the
            // Kind it arrives with. It is not marked as UTC.
            set{ if (!System.DateTime.Equals(this.dataEHora, value)){ this.dataEHora = value; OnPropertyChanged("DataEHora");}}
        }

        [Column]
        public string NomeDoItem
        {
            get { return nomeDoItem; }
            set { if (nomeDoItem != value){nomeDoItem = value;OnPropertyChanged("NomeDoItem");}}
        }
        
        [Column]
        public decimal Quantidade{
            get { return quantidade; }
            set { if (quantidade != value){quantidade = value;OnPropertyChanged("Quantidade");}}
        }
        
		[Column]
        public decimal PrecoUnitario{
            get { return precoUnitario; }
            set { if (precoUnitario != value){precoUnitario = value;OnPropertyChanged("PrecoUnitario");}}
        }
        
		[Column]
        public decimal ValorDaCompra{
            get { return valorDaCompra; }
            set { if (valorDaCompra != value){valorDaCompra = value;OnPropertyChanged("ValorDaCompra");}}
        }
        
        /// <summary>
        /// The property name starts lower-case and the notification uses that exact name, while the
        /// backing field carries a Valor suffix. Column without a Name maps by member name, so
        /// renaming the property changes both the mapped column and the name bound views listen
        /// for.
        /// </summary>
        [Column]
        public string situacaoDaOrdem
        {
            get { return situacaoDaOrdemValor; }
            set { if (situacaoDaOrdemValor != value){situacaoDaOrdemValor = value;OnPropertyChanged("situacaoDaOrdem");}}
        }
        
        [Column]
        public string Operacao
        {
            get { return operacao; }
            set { if (operacao != value){operacao = value;OnPropertyChanged("Operacao");}}
        }
        
		[Column]
        public decimal Desconto{
            get { return desconto; }
            set { if (desconto != value){desconto = value;OnPropertyChanged("Desconto");}}
        }
        
		[Column]
        public decimal ValorBruto{
            get { return valorBruto; }
            set { if (valorBruto != value){valorBruto = value;OnPropertyChanged("ValorBruto");}}
        }
        

        /// <summary>
        /// Not mapped to any column, so the value is neither loaded from nor saved to the table.
        /// </summary>
        public string NomeDoUsuario
        {
            get { return nomeDoUsuario; }
            set { if (nomeDoUsuario != value){nomeDoUsuario = value;OnPropertyChanged("NomeDoUsuario");}}
        }

        public string NomeDaUnidadeDeMedida
        {
            get { return nomeDaUnidadeDeMedida; }
            set { if (nomeDaUnidadeDeMedida != value){nomeDaUnidadeDeMedida = value;OnPropertyChanged("NomeDaUnidadeDeMedida");}}
        }
	}
}
