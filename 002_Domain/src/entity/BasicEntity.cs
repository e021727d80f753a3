/*
 * Abstract base for entities that keeps an id, a timestamp, a State, an error flag and a caption,
 * each announcing its changes through PropertyChanged. The constructor starts every entity at
 * State.UNCHANGED. Subscribing and unsubscribing use a lock-free compare-and-swap loop over one
 * delegate field, so concurrent subscribers are not lost. notify and OnPropertyChanged raise the
 * event the same way, each reading the delegate once into a local first.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Data.Linq;
using System.Threading;
using Domain.type;

namespace Domain.entity {
	public abstract class BasicEntity : INotifyPropertyChanged {

		#region Properties

		private Int32 id;
		private Byte[] timeStamp;
		private State state;
		private Boolean hasErrors;
		private String caption;

		#endregion

		#region Constructor

		protected BasicEntity() {
			// State is virtual, so an override in a derived class runs here, before the derived
			// constructor's body.
			State = State.UNCHANGED;
		}

		#endregion

		#region Public Fields

		public virtual Int32 Id {
			get {
				return id;
			}
			set {
				if ( id == value )
					return;
				id = value;
				OnPropertyChanged( "Id" );
			}
		}

		public virtual Byte[] TimeStamp {
			get {
				return timeStamp;
			}
			set {
				// No equality check: every assignment, even the same array, raises "TimeStamp".
				timeStamp = value;
				OnPropertyChanged( "TimeStamp" );
			}
		}

		public virtual State State {
			get {
				return state;
			}
			set {
				if ( state == value )
					return;
				state = value;
				OnPropertyChanged( "State" );
			}
		}

		public virtual Boolean HasErrors {
			get {
				return hasErrors;
			}
			set {
				if ( hasErrors == value )
					return;
				hasErrors = value;
				OnPropertyChanged( "HasErrors" );
			}
		}

		public virtual String Caption {
			get {
				return caption;
			}
			set {
				if ( String.Equals( caption, value ) )
					return;
				caption = value;
				OnPropertyChanged( "Caption" );
			}
		}

		#endregion

		#region PropertyChanged implementation

		private PropertyChangedEventHandler propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged {
			// Reads the current delegate, combines it with value, and swaps it in only if the
			// field still holds what was read; if another thread changed it meanwhile,
			// CompareExchange returns that newer delegate and the loop retries. With two threads
			// adding at once, one swap fails and retries with the other's result, so both handlers
			// stay.
			add {
				PropertyChangedEventHandler handler = propertyChanged;
				PropertyChangedEventHandler expected;
				do {
					expected = handler;
					PropertyChangedEventHandler desired = ( PropertyChangedEventHandler )Delegate.Combine( expected, value );
					handler = Interlocked.CompareExchange( ref propertyChanged, desired, expected );
				} while ( handler != expected );
			}
			// The same retry loop as add, using Delegate.Remove; removing a handler that was never
			// added leaves the delegate unchanged.
			remove {
				PropertyChangedEventHandler handler = propertyChanged;
				PropertyChangedEventHandler expected;
				do {
					expected = handler;
					PropertyChangedEventHandler desired = ( PropertyChangedEventHandler )Delegate.Remove( expected, value );
					handler = Interlocked.CompareExchange( ref propertyChanged, desired, expected );
				} while ( handler != expected );
			}
		}

		protected virtual void notify( String propertyName ) {
			// Copying the field into a local means a concurrent unsubscribe cannot null it between
			// the check and the call.
			var handler = this.propertyChanged;
			if ( handler == null ) return;
			handler( this, new PropertyChangedEventArgs( propertyName ) );
		}

		public virtual void OnPropertyChanged( String propertyName ) {
			var handler = this.propertyChanged;
			if ( handler != null ) {
				handler( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
		#endregion
	}
}
