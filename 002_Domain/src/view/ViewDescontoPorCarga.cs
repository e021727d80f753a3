/*
 * Maps one row of view_descontoPorCarga per load: identification data (year, product, invoices,
 * vehicle, origin warehouse, field, client, destination), then grain quality readings and weights
 * recorded at origin and at destination. Each quality measure appears four times: a decimal
 * reading and an int Desconto column, each with an Origem and a Destino variant. The class
 * computes nothing, and any derived figure arrives already in its column. No column is marked
 * IsPrimaryKey, so LINQ to SQL allows queries but no inserts or updates through this type.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_descontoPorCarga")]
   public class ViewDescontoPorCarga {
      [Column]
      public int IdCarga {get; set;}

      [Column]
      public int IdAnoAgricola {get; set;}

      [Column]
      public string AnoAgricola {get; set;}

      [Column]
      public string Safra {get; set;}

      [Column]
      public int IdProduto {get; set;}

      [Column]
      public string Produto {get; set;}

      [Column]
      public string Finalidade {get; set;}

      /// <summary>
      /// Nullable, so a NULL here still materializes as null; a NULL in any non-nullable int,
      /// decimal or DateTime property of this class makes LINQ to SQL throw while reading the row.
      /// </summary>
      [Column]
      public int? NumeroRomaneioOrigem {get; set;}

      [Column]
      public string NumeroNotaFiscalOrigem {get; set;}

      [Column]
      public string NumeroNotaFiscalDestino {get; set;}

      [Column]
      public DateTime DataDaSaida {get; set;}

      [Column]
      public string PlacaDoVeiculo1 {get; set;}

      [Column]
      public string ArmazemDeOrigem {get; set;}

      [Column]
      public string Fazenda {get; set;}

      [Column]
      public string Talhao {get; set;}

      /// <summary>
      /// The only nullable decimal in the class; code that sums or divides by it must handle null.
      /// </summary>
      [Column]
      public decimal? AreaDePlantio {get; set;}

      [Column]
      public string Variedade {get; set;}

      [Column]
      public string Cliente {get; set;}

      [Column]
      public string Destino {get; set;}

      /// <summary>
      /// From here through DescontoInteirosDestino every measure follows the same shape: decimal
      /// reading, then its int discount, first for Origem and then for Destino. A new measure
      /// should keep both the pairing and the types.
      /// </summary>
      [Column]
      public decimal UmidadeOrigem {get; set;}

      [Column]
      public int DescontoUmidadeOrigem {get; set;}

      [Column]
      public decimal UmidadeDestino {get; set;}

      [Column]
      public int DescontoUmidadeDestino {get; set;}

      [Column]
      public decimal ImpurezasOrigem {get; set;}

      [Column]
      public int DescontoImpurezasOrigem {get; set;}

      [Column]
      public decimal ImpurezasDestino {get; set;}

      [Column]
      public int DescontoImpurezasDestino {get; set;}

      [Column]
      public decimal AvariadosOrigem {get; set;}

      [Column]
      public int DescontoAvariadosOrigem {get; set;}

      [Column]
      public decimal AvariadosDestino {get; set;}

      [Column]
      public int DescontoAvariadosDestino {get; set;}

      [Column]
      public decimal ArdidosEAvariadosOrigem {get; set;}

      [Column]
      public int DescontoArdidosEAvariadosOrigem {get; set;}

      [Column]
      public decimal ArdidosEAvariadosDestino {get; set;}

      [Column]
      public int DescontoArdidosEAvariadosDestino {get; set;}

      [Column]
      public decimal EsverdeadosOrigem {get; set;}

      [Column]
      public int DescontoEsverdeadosOrigem {get; set;}

      [Column]
      public decimal EsverdeadosDestino {get; set;}

      [Column]
      public int DescontoEsverdeadosDestino {get; set;}

      [Column]
      public decimal PartidosOrigem {get; set;}

      [Column]
      public int DescontoPartidosOrigem {get; set;}

      [Column]
      public decimal PartidosDestino {get; set;}

      [Column]
      public int DescontoPartidosDestino {get; set;}

      [Column]
      public decimal QuebradosOrigem {get; set;}

      [Column]
      public int DescontoQuebradosOrigem {get; set;}

      [Column]
      public decimal QuebradosDestino {get; set;}

      [Column]
      public int DescontoQuebradosDestino {get; set;}

      [Column]
      public decimal RendimentoOrigem {get; set;}

      [Column]
      public int DescontoRendimentoOrigem {get; set;}

      [Column]
      public decimal RendimentoDestino {get; set;}

      [Column]
      public int DescontoRendimentoDestino {get; set;}

      [Column]
      public decimal InteirosOrigem {get; set;}

      [Column]
      public int DescontoInteirosOrigem {get; set;}

      [Column]
      public decimal InteirosDestino {get; set;}

      [Column]
      public int DescontoInteirosDestino {get; set;}

	  /// <summary>
	  /// The weights are ints, unlike the decimal quality readings, so the view must return whole
	  /// values that fit Int32.
	  /// </summary>
	  [Column] public int PesoLiquidoOrigem {get; set;}
	  [Column] public int PesoLiquidoDestino {get; set;}
	  [Column] public int PesoDescontadoNaOrigem {get; set;}
	  [Column] public int PesoDescontadoNoDestino {get; set;}
	  [Column] public int PesoLiquidoFinalOrigem {get; set;}
	  [Column] public int PesoLiquidoFinalDestino {get; set;}
	  /// <summary>
	  /// PMSUmido and PMSSeco are the only nullable weights; a NULL for them yields null instead of
	  /// an exception.
	  /// </summary>
	  [Column] public int? PMSUmido {get; set;}
	  [Column] public int? PMSSeco {get; set;}
   }
}
