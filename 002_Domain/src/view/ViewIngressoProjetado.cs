/*
 * Same shape as ViewDesembolsoProjetado but without payable or supplier ids. It maps
 * view_ingressoProjetado rows with a cash-flow date, company, accounts, SaldoAReceber and two
 * amounts. Only IdUnidadeDeNegocio is nullable.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_ingressoProjetado")]
	public class ViewIngressoProjetado
	{
		[Column] public DateTime DataFluxoDeCaixa { get; set; }
		[Column] public int IdEmpresa { get; set; }
		[Column] public int? IdUnidadeDeNegocio { get; set; }
		[Column] public int IdContaContabil { get; set; }
		[Column] public int IdContaMae { get; set; }
		[Column] public decimal SaldoAReceber { get; set; }
		[Column] public decimal ValorDaPartida { get; set; }
		[Column] public decimal ValorDoLancamento { get; set; }
	}
}
