/*
 * Carries one record's values for binding through INotifyPropertyChanged: an int Id, an emission
 * DateTime, a client name, an optional invoice id and date, and three decimal amounts. Each setter
 * ignores an assignment equal to the current value and otherwise stores it and raises
 * PropertyChanged with the property's name. Unlike the other proxies, it has no data contract
 * attributes. Its three amounts are independent fields, and nothing here computes
 * ValorTotalLiquido from ValorTotal or ValorDoDesconto.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    public class ReciboDeServicosProxy : INotifyPropertyChanged
    {
        public int Id
        {
            get { return id; }
            set
            {
                if ( id == value )
                {
                    return;
                }

                id = value;
                OnPropertyChanged( "Id" );
            }
        }

        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind counts as no change, so the old Kind is kept and
                // no event is raised.
                if ( DateTime.Equals( dataDeEmissao, value ) == true )
                {
                    return;
                }

                dataDeEmissao = value;
                OnPropertyChanged( "DataDeEmissao" );
            }
        }

        public decimal ValorDoDesconto
        {
            get { return valorDoDesconto; }
            set
            {
                // decimal equality ignores scale: with 10.0 stored, assigning 10.00 counts as
                // equal. The stored 10.0 stays, and a later ToString still shows "10.0".
                if ( decimal.Equals( valorDoDesconto, value ) == true )
                {
                    return;
                }

                valorDoDesconto = value;
                OnPropertyChanged( "ValorDoDesconto" );
            }
        }

        public string NomeDoCliente
        {
            get { return nomeDoCliente; }
            set
            {
                if ( string.Equals( nomeDoCliente, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDoCliente = value;
                OnPropertyChanged( "NomeDoCliente" );
            }
        }

        public int? IdFatura
        {
            get { return idFatura; }
            set
            {
                // Two nulls compare equal, so setting IdFatura to null again raises nothing, while
                // clearing a set value does raise the event.
                if ( Nullable.Equals( idFatura, value ) == true )
                {
                    return;
                }

                idFatura = value;
                OnPropertyChanged( "IdFatura" );
            }
        }

        public DateTime? DataDaFatura
        {
            get { return dataDaFatura; }
            set
            {
                if ( Nullable.Equals( dataDaFatura, value ) == true )
                {
                    return;
                }

                dataDaFatura = value;
                OnPropertyChanged( "DataDaFatura" );
            }
        }

        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                if ( decimal.Equals( valorTotal, value ) == true )
                {
                    return;
                }

                valorTotal = value;
                OnPropertyChanged( "ValorTotal" );
            }
        }

        public decimal ValorTotalLiquido
        {
            get { return valorTotalLiquido; }
            set
            {
                if ( decimal.Equals( valorTotalLiquido, value ) == true )
                {
                    return;
                }

                valorTotalLiquido = value;
                OnPropertyChanged( "ValorTotalLiquido" );
            }
        }

        private int id;
        private DateTime dataDeEmissao;
        private decimal valorDoDesconto;
        private string nomeDoCliente;
        private int? idFatura;
        private DateTime? dataDaFatura;
        private decimal valorTotal;
        private decimal valorTotalLiquido;

        #region Notificacao de mudanca de propriedade

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged( string propertyName )
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from turning the
            // checked handler into null before the call.
            var handler = PropertyChanged;
            if ( handler != null ) handler( this, new PropertyChangedEventArgs( propertyName ) );
        }

        #endregion Notificacao de mudanca de propriedade
    }
}
