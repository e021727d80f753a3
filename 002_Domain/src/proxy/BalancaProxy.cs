/*
 * Holds a scale's data in eight properties and tells listeners through PropertyChanged whenever a
 * setter stores a value different from the current one. Every setter follows one pattern: compare,
 * assign, then call OnPropertyChanged with the property's own name.
 */
using System.ComponentModel;
using System;

namespace Domain.proxy {
	public class BalancaProxy : INotifyPropertyChanged {
		private int _id;
		private string _nome;
		private string _prefixo;
		private string _comunicacao;
		private string _nomeDoUsuarioBloqueador;
		private DateTime? _dataEHoraDoBloqueio;
		private string _situacao;
		private int? _idBalancaAuxiliar;

		public int Id {
			get {
				return _id;
			}
			set {
				if (_id != value) {
					_id = value;
					// The string passed must match the property name exactly, or listeners keyed
					// on the name will miss the update.
					this.OnPropertyChanged("Id");
				}
			}
		}
		public string Nome {
			get {
				return _nome;
			}
			set {
				// For strings, != compares contents, so assigning an equal string or null over
				// null raises no event.
				if (((_nome) != (value))) {
					_nome = value;
					this.OnPropertyChanged("Nome");
				}
			}
		}
		public string Prefixo {
			get {
				return _prefixo;
			}
			set {
				if (((_prefixo) != (value))) {
					_prefixo = value;
					this.OnPropertyChanged("Prefixo");
				}
			}
		}
		public string Comunicacao {
			get {
				return _comunicacao;
			}
			set {
				if (((_comunicacao) != (value))) {
					_comunicacao = value;
					this.OnPropertyChanged("Comunicacao");
				}
			}
		}
		public string NomeDoUsuarioBloqueador {
			get {
				return _nomeDoUsuarioBloqueador;
			}
			set {
				if (((_nomeDoUsuarioBloqueador) != (value))) {
					_nomeDoUsuarioBloqueador = value;
					this.OnPropertyChanged("NomeDoUsuarioBloqueador");
				}
			}
		}
		public DateTime? DataEHoraDoBloqueio {
			get {
				return _dataEHoraDoBloqueio;
			}
			set {
				// Lifted nullable comparison: null against a date counts as a change, while two
				// nulls are equal and raise nothing.
				if (((_dataEHoraDoBloqueio) != (value))) {
					_dataEHoraDoBloqueio = value;
					this.OnPropertyChanged("DataEHoraDoBloqueio");
				}
			}
		}
		public string Situacao {
			get {
				return _situacao;
			}
			set {
				if (((_situacao) != (value))) {
					_situacao = value;
					this.OnPropertyChanged("Situacao");
				}
			}
		}
		public int? IdBalancaAuxiliar {
			get {
				return _idBalancaAuxiliar;
			}
			set {
				if (((_idBalancaAuxiliar) != (value))) {
					_idBalancaAuxiliar = value;
					this.OnPropertyChanged("IdBalancaAuxiliar");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual, so subclasses can hook every change notification.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			// The local copy makes the null check and the call use the same delegate even if
			// subscribers change between them.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
