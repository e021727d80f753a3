/*
 * Carries one record of ingredient consumption in feed production as a data contract, covering
 * batch, product, order, farm, ingredient and quantities. Unlike the DTOBase-derived contracts, it
 * implements INotifyPropertyChanged itself with its own event and raiser. Every setter returns
 * early on an equal value, so notifications fire only on change. The two date setters also relabel
 * the stored value as UTC.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Domain.dto
{
    /// <summary>
    /// Properties carry DataMember, so deserialization goes through the setters. Incoming dates
    /// therefore also pass through SpecifyKind.
    /// </summary>
    [DataContract( Name = "DC022" )]
    public class ConsumoDeIngredienteDeRacaoDTO : INotifyPropertyChanged
    {
        private DateTime dataDeProducao;
        private DateTime dataDeEmissaoDoPedido;
        private int numeroDaBatelada;
        private int idProduto;
        private int numeroDoPedido;
        private int idGranja;
        private int idIngrediente;
        private int quantidadeProduzida;
        private int quantidadeDestinada;
        private int quantidadePedida;
        private decimal quantidadeDeIngredienteUtilizada;

        [DataMember( Name = "A" )]
        public DateTime DataDeProducao
        {
            get { return dataDeProducao; }
            set { 
                if( dataDeProducao == value ) return;
                // SpecifyKind changes only the Kind label and never shifts the clock value: local
                // 08:00 becomes 08:00 UTC. The equality check ignores Kind, so re-setting the same
                // ticks with Local kind returns early and leaves the stored value as it was.
                dataDeProducao = DateTime.SpecifyKind( value, DateTimeKind.Utc );
                OnPropertyChanged( "DataDeProducao" );
            }
        }

        [DataMember( Name = "B" )]
        public int NumeroDaBatelada
        {
            get { return numeroDaBatelada; }
            set { 
                if( numeroDaBatelada == value ) return;
                numeroDaBatelada = value;
                OnPropertyChanged( "NumeroDaBatelada" );
            }
        }

        [DataMember( Name = "C" )]
        public int IdProduto
        {
            get { return idProduto; }
            set { 
                if( idProduto == value ) return;
                idProduto = value;
                OnPropertyChanged( "IdProduto" );
            }
        }

        [DataMember( Name = "D" )]
        public int NumeroDoPedido
        {
            get { return numeroDoPedido; }
            set { 
                if( numeroDoPedido == value ) return;
                numeroDoPedido = value;
                OnPropertyChanged( "NumeroDoPedido" );
            }
        }

        [DataMember( Name = "E" )]
        public DateTime DataDeEmissaoDoPedido
        {
            get { return dataDeEmissaoDoPedido; }
            set { 
                if( dataDeEmissaoDoPedido == value ) return;
                // Relabels as UTC in the same way as DataDeProducao, with the same equality
                // caveat.
                dataDeEmissaoDoPedido = DateTime.SpecifyKind( value, DateTimeKind.Utc );
                OnPropertyChanged( "DataDeEmissaoDoPedido" );
            }
        }

        [DataMember( Name = "F" )]
        public int IdGranja
        {
            get { return idGranja; }
            set { 
                if( idGranja == value ) return;
                idGranja = value;
                OnPropertyChanged( "IdGranja" );
            }
        }

        [DataMember( Name = "G" )]
        public int IdIngrediente
        {
            get { return idIngrediente; }
            set { 
                if( idIngrediente == value ) return;
                idIngrediente = value;
                OnPropertyChanged( "IdIngrediente" );
            }
        }

        [DataMember( Name = "H" )]
        public int QuantidadeProduzida
        {
            get { return quantidadeProduzida; }
            set { 
                if( quantidadeProduzida == value ) return;
                quantidadeProduzida = value;
                OnPropertyChanged( "QuantidadeProduzida" );
            }
        }

        [DataMember( Name = "I" )]
        public int QuantidadeDestinada
        {
            get { return quantidadeDestinada; }
            set { 
                if( quantidadeDestinada == value ) return;
                quantidadeDestinada = value;
                OnPropertyChanged( "QuantidadeDestinada" );
            }
        }

        [DataMember( Name = "J" )]
        public int QuantidadePedida
        {
            get { return quantidadePedida; }
            set { 
                if( quantidadePedida == value ) return;
                quantidadePedida = value;
                OnPropertyChanged( "QuantidadePedida" );
            }
        }

        [DataMember( Name = "K" )]
        public decimal QuantidadeDeIngredienteUtilizada
        {
            get { return quantidadeDeIngredienteUtilizada; }
            set { 
                if( quantidadeDeIngredienteUtilizada == value ) return;
                quantidadeDeIngredienteUtilizada = value;
                OnPropertyChanged( "QuantidadeDeIngredienteUtilizada" );
            }
        }

		/// <summary>
		/// The event is raised synchronously on the thread that runs the setter.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged( string propertyName )
		{
            // With no subscribers the event is null and nothing is raised. The method is virtual,
            // so a subclass can intercept every notification.
            if( PropertyChanged != null ) PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
    }
}
