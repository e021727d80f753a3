/*
 * Holds filter criteria as plain get/set pairs: single values for Tela, NomeUsuario and Transacao,
 * a start and end date, and three ArrayList collections for filters with several values. No member
 * validates, combines or depends on any other.
 */
using System;
using System.Collections;

namespace Domain.dto
{
	public class FiltroTransacaoRealizadaDTO
	{
		private String tela;
		public String Tela {
			get {
				return tela;
			}
			set {
				tela = value;
			}
		}

		private String nomeUsuario;
		public String NomeUsuario {
			get {
				return nomeUsuario;
			}
			set {
				nomeUsuario = value;
			}
		}

		private String transacao;
		public String Transacao {
			get {
				return transacao;
			}
			set {
				transacao = value;
			}
		}

		private DateTime dataInicial;
		public DateTime DataInicial {
			get {
				return dataInicial;
			}
			set {
				dataInicial = value;
			}
		}

		private DateTime dataFinal;
		public DateTime DataFinal {
			get {
				return dataFinal;
			}
			set {
				dataFinal = value;
			}
		}

		/// <summary>
		/// DataInicial is a non-nullable DateTime that defaults to DateTime.MinValue, so this flag,
		/// not the date itself, tells whether a start date was given; HasDataFinal plays the same
		/// role for DataFinal.
		/// </summary>
		private bool hasDataInicial;
		public bool HasDataInicial {
			get {
				return hasDataInicial;
			}
			set {
				hasDataInicial = value;
			}
		}

		private bool hasDataFinal;
		public bool HasDataFinal {
			get {
				return hasDataFinal;
			}
			set {
				hasDataFinal = value;
			}
		}

		/// <summary>
		/// Starts as an empty untyped ArrayList, so readers need no null check until someone
		/// assigns null through the setter; Transacoes and Usuarios follow the same pattern.
		/// </summary>
		private ArrayList telas = new ArrayList();
		public ArrayList Telas {
			get {
				return telas;
			}
			set {
				telas = value;
			}
		}

		private ArrayList transacoes = new ArrayList();
		public ArrayList Transacoes {
			get {
				return transacoes;
			}
			set {
				transacoes = value;
			}
		}

		private ArrayList usuarios = new ArrayList();
		public ArrayList Usuarios {
			get {
				return usuarios;
			}
			set {
				usuarios = value;
			}
		}		
	}
}
