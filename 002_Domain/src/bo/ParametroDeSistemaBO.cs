/*
 * Holds one named system setting whose raw value is text in Valor and is exposed through read-only
 * typed views (int, nullable int, decimal, dates, bool, int list), each recomputed from Valor on
 * every read. Most setters call OnPropertyChanged only when the new value differs, and a change to
 * Valor also announces every typed view so bound consumers refresh them together. Copy and Clone
 * duplicate the object field by field for edit-control collections. BasicEntity_PropertyChanged
 * keeps Id and TimeStamp in step with a BasicEntity whose change events are routed to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;
using Domain.entity;

namespace Domain.bo
{
	public class ParametroDeSistemaBO : BusinessObjectBase
	{
		// PROPERTIES
		private int _Id;
		public int Id
		{
			get { return _Id; }
			set { if (_Id != value) { _Id = value; OnPropertyChanged("Id"); } }
		}
		private byte[] _TimeStamp;
		public byte[] TimeStamp
		{
			get { return _TimeStamp; }
			// Unlike the other setters there is no equality check, so every assignment raises the
			// notification, even when the same array is assigned again.
			set { _TimeStamp = value; OnPropertyChanged("TimeStamp"); }
		}
		private string _Nome;
		public string Nome
		{
			get { return _Nome; }
			set { if (String.CompareOrdinal(_Nome, value) != 0) { _Nome = value; OnPropertyChanged("Nome"); } }
		}
		private string _Valor;
		public string Valor
		{
			get { return _Valor; }
			set 
			{ 
				if (String.CompareOrdinal(_Valor, value) != 0)
				{
					_Valor = value;
					// The typed views are announced before Valor itself, and ValorAsBool is
					// included although its parsing is done here rather than by an extension
					// method.
					OnPropertyChanged("ValorAsInt");
					OnPropertyChanged("ValorAsNulableInt");
					OnPropertyChanged("ValorAsDecimal");
					OnPropertyChanged("ValorAsDateTime");
					OnPropertyChanged("ValorAsNullableDateTime");
					OnPropertyChanged("ValorAsBool");
					OnPropertyChanged("ValorAsIntList");
					OnPropertyChanged("Valor");
				}
			}
		}
		private string _Descricao;
		public string Descricao
		{
			get { return _Descricao; }
			set { if (String.CompareOrdinal(_Descricao, value) != 0) { _Descricao = value; OnPropertyChanged("Descricao"); } }
		}
		private bool _Protegido;
		public bool Protegido
		{
			get { return _Protegido; }
			set { if (_Protegido != value) { _Protegido = value; OnPropertyChanged("Protegido"); } }
		}


		public int ValorAsInt
		{
			get { return this.Valor.ToInt(); }
		}

		public int? ValorAsNulableInt
		{
			get { return this.Valor.ToNulableInt(); }
		}

		public decimal ValorAsDecimal
		{
			get { return this.Valor.ToDecimal(); }
		}

		public DateTime ValorAsDateTime
		{
			get { return this.Valor.ToDateTime(); }
		}

		public DateTime? ValorAsNullableDateTime
		{
			get { return Valor.FromString(); }
		}

		public bool ValorAsBool
		{
			get 
			{
				if (Valor == null) return false;
				// ToUpper is culture-sensitive, so "não" becomes "NÃO" and still matches below;
				// for example " sim " trims and uppercases to "SIM" and yields true.
				string valor = this.Valor.Trim().ToUpper();
				if (valor.Length == 0) return false;
				if (valor == "0") return false;
				if (valor == "1") return true;
				if (valor == "NÃO" || valor == "NAO" || valor == "N") return false;
				if (valor == "SIM" || valor == "S") return true;
				// Any other text, such as "2" or "TRUE", falls through to false.
				return false;
			}
		}

		/// <summary>
		/// Excluded from data-contract serialization, unlike the other typed views.
		/// </summary>
		[IgnoreDataMember]
		public List<int> ValorAsIntList
		{
			get
			{
				return Valor.ToIntList();
			}
		}

		/// <summary>
		/// Método que copia os valores de um objeto para outro.
		/// Deverá ser criado um método similar para cada entidade
		/// que seja usada em uma coleção para controle de edição.
		/// </summary>
		public static void Copy(ParametroDeSistemaBO parametro1, ParametroDeSistemaBO parametro2)
		{
			// Each assignment goes through the target's setter, so notifications fire only for
			// changed fields, except TimeStamp, which always fires; the array reference is shared,
			// not duplicated. A null argument throws NullReferenceException.
			parametro2.Descricao = parametro1.Descricao;
			parametro2.Id = parametro1.Id;
			parametro2.Nome = parametro1.Nome;
			parametro2.Protegido = parametro1.Protegido;
			parametro2.TimeStamp = parametro1.TimeStamp;
			parametro2.Valor = parametro1.Valor;
		}

		/// <summary>
		/// Método que retorna um novo objeto contendo os valores do objeto local.
		/// Deverá ser criado um método similar para cada entidade
		/// que seja usada em uma coleção para controle de edição.
		/// </summary>
		public ParametroDeSistemaBO Clone()
		{
			ParametroDeSistemaBO retorno = new ParametroDeSistemaBO();
			Copy(this, retorno);
			return retorno;
		}

		public void BasicEntity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// If sender is not a BasicEntity, the as-cast gives null and these two cases throw
				// NullReferenceException; all other property names are ignored.
				case "Id": this.Id = (sender as BasicEntity).Id;
					break;
				case "TimeStamp": this.TimeStamp = (sender as BasicEntity).TimeStamp;
					break;
			}
		}
	}
}
