/*
 * Holds an id, a version string and a date, and implements INotifyPropertyChanged itself instead
 * of inheriting a base class. Each setter raises PropertyChanged only when the new value differs.
 */
using System;
using System.ComponentModel;

namespace Domain.bo
{
    public class BoletimDeVersao : INotifyPropertyChanged
    {
        /*===========================================================
		 *  Atributos e Propriedades
		 *=========================================================*/

        private int id;
        private string versao;
        private DateTime data;

        public int Id
        {
            get { return id; }
            set
            {
                if ( id == value ) return;
                id = value;
                OnPropertyChanged( "Id" );
            }
        }

        public string Versao
        {
            get { return versao; }
            set
            {
                if ( string.Equals( versao, value, StringComparison.Ordinal ) ) return;
                versao = value;
                OnPropertyChanged( "Versao" );
            }
        }

        public DateTime Data
        {
            get { return data; }
            set
            {
                // Equality ignores Kind, and SpecifyKind relabels the value as UTC without
                // converting it, so 08:00 Local is stored as 08:00 UTC.
                if ( data == value ) return;
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged( "Data" );
            }
        }

        #region Notifica

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged( string propertyName )
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null test and the call cannot turn the call into a null invocation.
            var propertyChangedHandler = PropertyChanged;
            if ( null != propertyChangedHandler )
            {
                propertyChangedHandler( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        //itens da interface INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
