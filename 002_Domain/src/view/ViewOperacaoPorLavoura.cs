/*
 * Maps one row of view_operacaoPorLavoura per operation on a field, with names, machine,
 * implement, provider and the area and hours figures. The three ratio properties are unmapped
 * plain setters: unlike ViewOperacaoAgricola, this class does not compute them, so they stay 0
 * until some caller assigns them. SituacaoDaLavoura is turned into a text label on read. No column
 * is marked IsPrimaryKey, so LINQ to SQL treats rows as query-only.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name="view_operacaoPorLavoura")]
   public class ViewOperacaoPorLavoura {
      [Column]
      public int IdAnoAgricola { get; set; }

      [Column]
      public string Safra { get; set; }

      [Column]
      public int IdCultura { get; set; }

      [Column]
      public int IdFazenda { get; set; }

      [Column]
      public int IdTalhao { get; set; }

      [Column]
      public int IdLavoura { get; set; }

      [Column]
      public int IdOrdem { get; set; }

      /// <summary>
      /// Nullable, so operations without a completion date still materialize.
      /// </summary>
      [Column]
      public DateTime? DataDaRealizacao { get; set; }

      [Column]
      public int IdOperacaoAgricola { get; set; }

      [Column]
      public string NomeDoAnoAgricola { get; set; }

      [Column]
      public string NomeDaCultura { get; set; }

      [Column]
      public string NomeDaFazenda { get; set; }

      [Column]
      public string CodigoDoTalhao { get; set; }

      [Column]
      public string NomeDaVariedade { get; set; }

      [Column]
      public decimal AreaDePlantio { get; set; }

      [Column]
      public string NomeDaOperacao { get; set; }

      [Column]
      public string NomeDoOperador { get; set; }

      [Column]
      public string CodigoDeFrotaDaMaquina { get; set; }

      [Column]
      public string DescricaoDaMaquina { get; set; }

      [Column]
      public string CodigoDeFrotaDoImplemento { get; set; }

      [Column]
      public string DescricaoDoImplemento { get; set; }

      [Column]
      public string PrestadorDeServicos { get; set; }

      [Column]
      public decimal AreaOrdenada { get; set; }

      [Column]
      public decimal AreaRealizada { get; set; }

      [Column]
      public decimal HorasTrabalhadas { get; set; }

      [Column]
      public int SituacaoDaLavoura { get; set; }

      /// <summary>
      /// Not a [Column] and not derived here; it reads 0 unless assigned after the query.
      /// </summary>
      public decimal PercentagemDaAreaDePlantio { get; set; }

      public decimal PercentagemDaAreaOrdenada { get; set; }

      public decimal HorasTrabalhadasPorHectare { get; set; }

      public string SituacaoDaLavouraAsString {
         get {
            // Only the value 1 maps to "ATIVA"; 0, 2 or any other code falls into default and
            // reads "INATIVA".
            switch (SituacaoDaLavoura) {
               case 1:
                  return "ATIVA";
               default:
                  return "INATIVA";
            }
         }
      }

      /// <summary>
      /// Unmapped flag, false on every row read from the view.
      /// </summary>
      public bool IsSummary { get; set; }
   }
}
