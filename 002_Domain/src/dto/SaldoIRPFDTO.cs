/*
 * Holds one account's debit and credit balance for a company at a reference date. Each setter
 * returns early when the new value equals the stored one, so OnPropertyChanged from DTOBase fires
 * only on a real change.
 */
using System;

namespace Domain.dto {
	public class SaldoIRPFDTO : DTOBase
	{
		int idEmpresa;
		public int IdEmpresa
		{
			get { return idEmpresa; }
			set
			{
				if (idEmpresa == value) return;
				idEmpresa = value;
				OnPropertyChanged("IdEmpresa");
			}
		}
		DateTime dataDeReferencia;
		public DateTime DataDeReferencia
		{
			get { return dataDeReferencia; }
			set
			{
				if (DateTime.Equals(dataDeReferencia, value)) return;
				dataDeReferencia = value;
				OnPropertyChanged("DataDeReferencia");
			}
		}
		int idConta;
		public int IdConta
		{
			get { return idConta; }
			set
			{
				if (idConta == value) return;
				idConta = value;
				OnPropertyChanged("IdConta");
			}
		}
		/// <summary>
		/// Null is kept distinct from zero. Nullable.Equals treats two nulls as equal, so setting
		/// null over null raises no notification.
		/// </summary>
		decimal? valorDebito;
		public decimal? ValorDebito
		{
			get { return valorDebito; }
			set
			{
				if (Nullable.Equals(valorDebito, value)) return;
				valorDebito = value;
				OnPropertyChanged("ValorDebito");
			}
		}
		decimal? valorCredito;
		public decimal? ValorCredito
		{
			get { return valorCredito; }
			set
			{
				if (Nullable.Equals(valorCredito, value)) return;
				valorCredito = value;
				OnPropertyChanged("ValorCredito");
			}
		}
	}
}
