/*
 * Holds a company's state registration record with change notification and keeps two derived
 * display properties in step with their sources. The constructor subscribes the object to its own
 * PropertyChanged event. After that, setting Ativa refreshes Situacao, and setting Numero or Nome
 * refreshes NumeroENome. Valida gathers every missing-field message before throwing once. Copia
 * moves the editable fields from one instance to another.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;

namespace Domain.bo {

	public class InscricaoEstadual : BusinessObjectBase {

		private int id;
		private byte[] timeStamp;
		private String numero;
		private int idEmpresa;
		private String nomeDaEmpresa;
		private String nome;
		private Boolean ativa;
		private String situacao;
		private String numeroENome;

		public Int32 Id {
			get { return id; }
			// Each setter returns early on an equal value, so no PropertyChanged is raised and no
			// derived property is recomputed.
			set { if (id == value) return; id = value; OnPropertyChanged("Id"); }
		}

		public Byte[] TimeStamp {
			get { return timeStamp; }
			// TimeStamp has no equality check, so every assignment raises the event.
			set { timeStamp = value; OnPropertyChanged("TimeStamp"); }
		}

		public String Numero {
			get { return numero; }
			set { if (String.Equals(numero, value)) return; numero = value; OnPropertyChanged("Numero"); }
		}

		public Int32 IdEmpresa {
			get { return idEmpresa; }
			set { if (idEmpresa == value) return; idEmpresa = value; OnPropertyChanged("IdEmpresa"); }
		}

		public String NomeDaEmpresa {
			get { return nomeDaEmpresa; }
			set { if (String.Equals(nomeDaEmpresa, value)) return; nomeDaEmpresa = value; OnPropertyChanged("NomeDaEmpresa"); }
		}

		public String Nome {
			get { return nome; }
			set { if (String.Equals(nome, value)) return; nome = value; OnPropertyChanged("Nome"); }
		}

		public Boolean Ativa {
			get { return ativa; }
			set { if (ativa == value) return; ativa = value; OnPropertyChanged("Ativa"); }
		}

		public String Situacao {
			get { return situacao; }
			private set { if (String.Equals(situacao, value)) return; situacao = value; OnPropertyChanged("Situacao"); }
		}

		public String NumeroENome {
			get { return numeroENome; }
			private set { if (String.Equals(numeroENome, value)) return; numeroENome = value; OnPropertyChanged("NumeroENome"); }
		}

		public InscricaoEstadual() {
			// This runs before the handler is attached, so a new instance starts with Situacao
			// "Inativa" and NumeroENome null until Numero or Nome is assigned.
			atribuiSituacao();
			PropertyChanged += propertyChanged;
		}

		public void Valida() {
			var msg = new StringBuilder();

			if (IdEmpresa == 0)
				msg.AppendLine("Empresa/produtor não informado!");
			if (String.IsNullOrEmpty(Numero))
				msg.AppendLine("Número da inscrição não informado!");
			if (String.IsNullOrEmpty(Nome))
				msg.AppendLine("Propriedade não informada!");

			if (msg.Length > 0)
				throw new Exception(msg.ToString());
		}

		/// <summary>
		/// Situacao and NumeroENome are not copied; the destination recomputes them through its own
		/// handler whenever Ativa, Numero or Nome actually change there.
		/// </summary>
		public static void Copia(InscricaoEstadual origem, InscricaoEstadual destino) {
			destino.Ativa = origem.Ativa;
			destino.Id = origem.Id;
			destino.IdEmpresa = origem.IdEmpresa;
			destino.Nome = origem.Nome;
			destino.NomeDaEmpresa = origem.NomeDaEmpresa;
			destino.Numero = origem.Numero;
			destino.TimeStamp = origem.TimeStamp;
		}

		private void atribuiSituacao() { Situacao = (Ativa) ? "Ativa" : "Inativa"; }
		/// <summary>
		/// Yields an empty string while either part is null; for example, Numero "123" and Nome
		/// "Sede" give "123 - Sede".
		/// </summary>
		private void atribuiNumeroENome() { NumeroENome = (Numero == null || Nome == null) ? String.Empty : String.Format("{0} - {1}", Numero, Nome); }

		private void propertyChanged(Object sender, PropertyChangedEventArgs e) {
			// Only Ativa, Numero and Nome trigger recomputation; any other property name falls
			// through with no effect.
			if (e.PropertyName == this.getPropertyName<Boolean>(() => Ativa)) {
				atribuiSituacao();
				return;
			}

			if (e.PropertyName == this.getPropertyName<String>(() => Numero)) {
				atribuiNumeroENome();
				return;
			}

			if (e.PropertyName == this.getPropertyName<String>(() => Nome)) {
				atribuiNumeroENome();
				return;
			}
		}
	}
}
