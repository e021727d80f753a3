/*
 * Maps view_romaneio rows for read-only LINQ to SQL queries. Each row flattens a record with its
 * harvest year, stock item, origin and destination locations, document numbers, invoices, net
 * weights and vehicle plate. It also carries the plot, crop, variety and the two intact-soy
 * fields. Property names must equal the view's column names because no [Column] sets Name.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
	[Table(Name="view_romaneio")]
	public class ViewRomaneio
	{
		[Column] public int Id { get; set; }
		[Column] public int IdAnoAgricola { get; set; }
        [Column] public string Safra { get; set; }
		[Column] public int IdItemDeEstoque { get; set; }
		/// <summary>
		/// IdProdutor, the origin and destination ids and numbers, IdFatura,
		/// IdDeterminacaoDeUmidade and IdTalhao are nullable. The two dates and the four net
		/// weights are not nullable and must be present in every row.
		/// </summary>
		[Column] public int? IdProdutor { get; set; }
		[Column] public int? IdLocalOrigem { get; set; }
		[Column] public int? IdLocalDestino { get; set; }
		[Column] public int? NumeroRomaneioOrigem { get; set; }
		[Column] public int? NumeroRomaneioDestino { get; set; }
		[Column] public string NumeroDoContrato { get; set; }
		[Column] public string NumeroDoContratoDoCliente { get; set; }
        [Column] public DateTime DataDaEntrada { get; set; }
        [Column] public DateTime DataDaSaida { get; set; }
		[Column] public string Finalidade { get; set; }
		[Column] public int? IdFatura { get; set; }
		[Column] public int? IdDeterminacaoDeUmidade { get; set; }
		[Column] public string NomeDoCliente { get; set; }
		[Column] public string NomeDoLocalDeDestino { get; set; }
		[Column] public string NomeDoProdutor  { get; set; }
		[Column] public string NumeroNotaFiscalOrigem { get; set; }
		[Column] public string NumeroNotaFiscalDestino { get; set; }
		[Column] public int PesoLiquidoOrigem { get; set; }
		[Column] public int PesoLiquidoDestino { get; set; }
		[Column] public int PesoLiquidoFinalOrigem { get; set; }
		[Column] public int PesoLiquidoFinalDestino { get; set; }
		[Column] public string PlacaDoVeiculo1 { get; set; }
		[Column] public string TipoDeOrigem { get; set; }
		[Column] public string NomeDoLocalDeOrigem { get; set; }
		[Column] public int? IdTalhao { get; set; }
		[Column] public string CodigoDoTalhao { get; set; }
		[Column] public string NomeDoTalhao { get; set; }
		[Column] public string NomeDaCultura { get; set; }
		[Column] public string NomeDaVariedade { get; set; }
		/// <summary>
		/// The database column is smallint, and the DbType tells LINQ to SQL to convert it to this
		/// bool on read rather than expect a bit column; TesteSojaIntactaPositivo below works the
		/// same way.
		/// </summary>
		[Column(DbType = "smallint")] public bool DeclarouSojaIntacta { get; set; }
		[Column] public string NumeroTesteSojaIntacta { get; set; }
		[Column(DbType = "smallint")] public bool TesteSojaIntactaPositivo { get; set; }
	}
}
