/*
 * Maps rows of the VerbaDeOrcamento table through LINQ to SQL: each row carries an IdOrcamento and
 * IdConta pair plus twelve decimal amounts, Valor01 through Valor12, each its own column with its
 * own field. Every setter except TimeStamp returns early when the new value equals the stored one
 * and otherwise raises OnPropertyChanged with the property name. No total or derived value is
 * kept; each amount stands alone.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
      [Table(Name="VerbaDeOrcamento")]
      public class VerbaDeOrcamentoEntity: BasicEntity {
   /// <summary>
   /// Decimal fields start at 0m, so a new object inserts zero for any Valor column that was never
   /// set.
   /// </summary>
   int id;
            byte[] timeStamp;
            int idOrcamento;
            int idConta;
            decimal valor01;
            decimal valor02;
            decimal valor03;
            decimal valor04;
            decimal valor05;
            decimal valor06;
            decimal valor07;
            decimal valor08;
            decimal valor09;
            decimal valor10;
            decimal valor11;
            decimal valor12;

         /// <summary>
         /// The key is IsDbGenerated: LINQ to SQL leaves it out of the INSERT and writes the
         /// generated value back after submit.
         /// </summary>
         [Column(IsPrimaryKey=true,IsDbGenerated=true)]
         public override int Id {
            get {
               return id;
            }
            set {
               if(id==value) {
                  return;
               }
               id=value;
               OnPropertyChanged("Id");
            }
         }
         /// <summary>
         /// IsVersion column LINQ to SQL compares on update and delete to detect a concurrent
         /// change.
         /// </summary>
         [Column(IsVersion=true)]
         public override byte[] TimeStamp {
            get {
               return timeStamp;
            }
            set {
               // No early return here, so every assignment notifies, even with the same array.
               timeStamp=value;
               OnPropertyChanged("TimeStamp");
            }
         }
         /// <summary>
         /// IdOrcamento and IdConta are plain int columns; unset they are 0, and the class declares
         /// no Association or uniqueness for the pair.
         /// </summary>
         [Column]
         public int IdOrcamento {
            get {
               return idOrcamento;
            }
            set {
               if(idOrcamento==value) {
                  return;
               }
               idOrcamento=value;
               OnPropertyChanged("IdOrcamento");
            }
         }
         [Column]
         public int IdConta {
            get {
               return idConta;
            }
            set {
               if(idConta==value) {
                  return;
               }
               idConta=value;
               OnPropertyChanged("IdConta");
            }
         }
         /// <summary>
         /// Valor01 to Valor12 share one pattern; adding or renaming one needs a field, a [Column]
         /// property and a matching name string together.
         /// </summary>
         [Column]
         public decimal Valor01 {
            get {
               return valor01;
            }
            set {
               // decimal.Equals compares numeric value, not scale: holding 1.0m and assigning
               // 1.00m returns early, so the stored scale stays 1.0m and nothing notifies.
               if(valor01.Equals(value)) {
                  return;
               }
               valor01=value;
               OnPropertyChanged("Valor01");
            }
         }
         [Column]
         public decimal Valor02 {
            get {
               return valor02;
            }
            set {
               if(valor02.Equals(value)) {
                  return;
               }
               valor02=value;
               OnPropertyChanged("Valor02");
            }
         }
         [Column]
         public decimal Valor03 {
            get {
               return valor03;
            }
            set {
               if(valor03.Equals(value)) {
                  return;
               }
               valor03=value;
               OnPropertyChanged("Valor03");
            }
         }
         [Column]
         public decimal Valor04 {
            get {
               return valor04;
            }
            set {
               if(valor04.Equals(value)) {
                  return;
               }
               valor04=value;
               OnPropertyChanged("Valor04");
            }
         }
         [Column]
         public decimal Valor05 {
            get {
               return valor05;
            }
            set {
               // Assigning 0m over the default 0m returns early, so a never-set amount produces no
               // notification.
               if(valor05.Equals(value)) {
                  return;
               }
               valor05=value;
               OnPropertyChanged("Valor05");
            }
         }
         [Column]
         public decimal Valor06 {
            get {
               return valor06;
            }
            set {
               if(valor06.Equals(value)) {
                  return;
               }
               valor06=value;
               OnPropertyChanged("Valor06");
            }
         }
         [Column]
         public decimal Valor07 {
            get {
               return valor07;
            }
            set {
               if(valor07.Equals(value)) {
                  return;
               }
               valor07=value;
               OnPropertyChanged("Valor07");
            }
         }
         [Column]
         public decimal Valor08 {
            get {
               return valor08;
            }
            set {
               if(valor08.Equals(value)) {
                  return;
               }
               valor08=value;
               OnPropertyChanged("Valor08");
            }
         }
         [Column]
         public decimal Valor09 {
            get {
               return valor09;
            }
            set {
               if(valor09.Equals(value)) {
                  return;
               }
               valor09=value;
               OnPropertyChanged("Valor09");
            }
         }
         [Column]
         public decimal Valor10 {
            get {
               return valor10;
            }
            set {
               if(valor10.Equals(value)) {
                  return;
               }
               valor10=value;
               // The literal must match the property exactly; a copied name string here would
               // notify listeners about the wrong amount.
               OnPropertyChanged("Valor10");
            }
         }
         [Column]
         public decimal Valor11 {
            get {
               return valor11;
            }
            set {
               if(valor11.Equals(value)) {
                  return;
               }
               valor11=value;
               OnPropertyChanged("Valor11");
            }
         }
         [Column]
         public decimal Valor12 {
            get {
               return valor12;
            }
            set {
               // Same value-based comparison as Valor01: 5m and 5.000m count as equal and leave
               // the field unchanged.
               if(valor12.Equals(value)) {
                  return;
               }
               valor12=value;
               OnPropertyChanged("Valor12");
            }
         }
      }

}
