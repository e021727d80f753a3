/*
 * Maps rows of the Pesagem table to objects through LINQ to SQL, one [Column] property per column,
 * with setters that return early on an equal value and otherwise raise OnPropertyChanged. The four
 * DateTime? setters relabel every non-null value as DateTimeKind.Utc before storing it, and since
 * every write to those fields goes through that step, a stored date is either null or Utc-kinded.
 * Weights and the net weight are independent nullable ints: this class does not compute one from
 * the others. Links to other rows are plain ids without Association mapping.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
   [Table(Name="Pesagem")]
   public class PesagemEntity: BasicEntity {

      int id;
      byte[] timeStamp;
      int idBalanca;
      int numeroDoTicket;
      string tipoDeMovimentacao;
      string nomeDoMotorista;
      string primeiraPlaca;
      string segundaPlaca;
      DateTime? dataEHoraDaEntrada;
      DateTime? dataEHoraDaSaida;
      int? pesoNaEntrada;
      int? pesoNaSaida;
      int? pesoLiquido;
      DateTime? dataEHoraDaEmissaoDoTicket;
      DateTime? dataEHoraDoCancelamento;
      int? idItemDeEstoque;
      int? idLavoura;

      /// <summary>
      /// The key is IsDbGenerated, so LINQ to SQL fills it after insert and any value assigned
      /// earlier is replaced.
      /// </summary>
      [Column(IsPrimaryKey=true,IsDbGenerated=true)]
      public override int Id {
         get {
            return this.id;
         }
         set {
            if(this.id==value) {
               return;
            }
            this.id=value;
            this.OnPropertyChanged("Id");
         }
      }

      /// <summary>
      /// IsVersion column LINQ to SQL checks on update and delete for concurrent changes.
      /// </summary>
      [Column(IsVersion=true)]
      public override byte[] TimeStamp {
         get {
            return this.timeStamp;
         }
         set {
            // No early return, so each assignment notifies even when the same array is passed.
            this.timeStamp=value;
            this.OnPropertyChanged("TimeStamp");
         }
      }

      [Column]
      public int IdBalanca {
         get {
            return this.idBalanca;
         }
         set {
            if(this.idBalanca==value) {
               return;
            }
            this.idBalanca=value;
            this.OnPropertyChanged("IdBalanca");
         }
      }

      /// <summary>
      /// Not database-generated, unlike Id, so the ticket number is whatever callers assign; an
      /// unset one is 0.
      /// </summary>
      [Column]
      public int NumeroDoTicket {
         get {
            return this.numeroDoTicket;
         }
         set {
            if(this.numeroDoTicket==value) {
               return;
            }
            this.numeroDoTicket=value;
            this.OnPropertyChanged("NumeroDoTicket");
         }
      }

      /// <summary>
      /// Free text compared ordinally; nothing here limits it to a set of values.
      /// </summary>
      [Column]
      public string TipoDeMovimentacao {
         get {
            return this.tipoDeMovimentacao;
         }
         set {
            if(string.Equals(this.tipoDeMovimentacao,value,StringComparison.Ordinal)) {
               return;
            }
            this.tipoDeMovimentacao=value;
            this.OnPropertyChanged("TipoDeMovimentacao");
         }
      }

      [Column]
      public string NomeDoMotorista {
         get {
            return this.nomeDoMotorista;
         }
         set {
            if(string.Equals(this.nomeDoMotorista,value,StringComparison.Ordinal)) {
               return;
            }
            this.nomeDoMotorista=value;
            this.OnPropertyChanged("NomeDoMotorista");
         }
      }

      [Column]
      public string PrimeiraPlaca {
         get {
            return this.primeiraPlaca;
         }
         set {
            if(string.Equals(this.primeiraPlaca,value,StringComparison.Ordinal)) {
               return;
            }
            this.primeiraPlaca=value;
            this.OnPropertyChanged("PrimeiraPlaca");
         }
      }

      [Column]
      public string SegundaPlaca {
         get {
            return this.segundaPlaca;
         }
         set {
            if(string.Equals(this.segundaPlaca,value,StringComparison.Ordinal)) {
               return;
            }
            this.segundaPlaca=value;
            this.OnPropertyChanged("SegundaPlaca");
         }
      }

      [Column]
      public DateTime? DataEHoraDaEntrada {
         get {
            return this.dataEHoraDaEntrada;
         }
         set {
            // == on DateTime? compares ticks and ignores Kind, so assigning 14:00 Local over a
            // stored 14:00 Utc returns early and the field keeps the Utc value without notifying.
            if(this.dataEHoraDaEntrada==value) {
               return;
            }
            // SpecifyKind changes only the Kind label, not the ticks: 14:00 Local is stored as
            // 14:00 Utc, not converted to the UTC instant of local 14:00; null stays null.
            this.dataEHoraDaEntrada=value.HasValue ? new DateTime?(DateTime.SpecifyKind(value.Value,DateTimeKind.Utc)) : default(DateTime?);
            this.OnPropertyChanged("DataEHoraDaEntrada");
         }
      }

      [Column]
      public DateTime? DataEHoraDaSaida {
         get {
            return this.dataEHoraDaSaida;
         }
         set {
            if(this.dataEHoraDaSaida==value) {
               return;
            }
            this.dataEHoraDaSaida=value.HasValue ? new DateTime?(DateTime.SpecifyKind(value.Value,DateTimeKind.Utc)) : default(DateTime?);
            this.OnPropertyChanged("DataEHoraDaSaida");
         }
      }

      /// <summary>
      /// A nullable int, so "no weight yet" is null and differs from 0; null to 0 notifies.
      /// </summary>
      [Column]
      public int? PesoNaEntrada {
         get {
            return this.pesoNaEntrada;
         }
         set {
            if(this.pesoNaEntrada==value) {
               return;
            }
            this.pesoNaEntrada=value;
            this.OnPropertyChanged("PesoNaEntrada");
         }
      }

      [Column]
      public int? PesoNaSaida {
         get {
            return this.pesoNaSaida;
         }
         set {
            if(this.pesoNaSaida==value) {
               return;
            }
            this.pesoNaSaida=value;
            this.OnPropertyChanged("PesoNaSaida");
         }
      }

      /// <summary>
      /// Stored in its own column; changing PesoNaEntrada or PesoNaSaida does not recompute it, so
      /// the three hold whatever callers assign.
      /// </summary>
      [Column]
      public int? PesoLiquido {
         get {
            return this.pesoLiquido;
         }
         set {
            if(this.pesoLiquido==value) {
               return;
            }
            this.pesoLiquido=value;
            this.OnPropertyChanged("PesoLiquido");
         }
      }

      /// <summary>
      /// Relabelled as Utc like the entry and exit times, with the same early return when only Kind
      /// differs.
      /// </summary>
      [Column]
      public DateTime? DataEHoraDaEmissaoDoTicket {
         get {
            return this.dataEHoraDaEmissaoDoTicket;
         }
         set {
            if(this.dataEHoraDaEmissaoDoTicket==value) {
               return;
            }
            this.dataEHoraDaEmissaoDoTicket=value.HasValue ? new DateTime?(DateTime.SpecifyKind(value.Value,DateTimeKind.Utc)) : default(DateTime?);
            this.OnPropertyChanged("DataEHoraDaEmissaoDoTicket");
         }
      }

      /// <summary>
      /// Only a stored value here: a non-null DataEHoraDoCancelamento does not stop later changes
      /// to any other column.
      /// </summary>
      [Column]
      public DateTime? DataEHoraDoCancelamento {
         get {
            return this.dataEHoraDoCancelamento;
         }
         set {
            if(this.dataEHoraDoCancelamento==value) {
               return;
            }
            this.dataEHoraDoCancelamento=value.HasValue ? new DateTime?(DateTime.SpecifyKind(value.Value,DateTimeKind.Utc)) : default(DateTime?);
            this.OnPropertyChanged("DataEHoraDoCancelamento");
         }
      }

      /// <summary>
      /// Optional ids; null means nothing is linked, and null over null returns early without
      /// notifying.
      /// </summary>
      [Column]
      public int? IdItemDeEstoque {
         get {
            return this.idItemDeEstoque;
         }
         set {
            if(this.idItemDeEstoque==value) {
               return;
            }
            this.idItemDeEstoque=value;
            this.OnPropertyChanged("IdItemDeEstoque");
         }
      }

      [Column]
      public int? IdLavoura {
         get {
            return this.idLavoura;
         }
         set {
            if(this.idLavoura==value) {
               return;
            }
            this.idLavoura=value;
            this.OnPropertyChanged("IdLavoura");
         }
      }
   }
}
