/*
 * Maps rows of the PermissaoDeAcessoABalanca table through LINQ to SQL, each row pairing an
 * IdBalanca with an IdUsuario as plain integer ids, with a database-generated key, a row-version
 * column and setters that notify only on a real change.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity {
      [Table(Name="PermissaoDeAcessoABalanca")]
      public class PermissaoDeAcessoABalancaEntity: BasicEntity {

         int id;
         byte[] timeStamp;
         int idBalanca;
			   int idUsuario;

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

         [Column(IsVersion=true)]
         public override byte[] TimeStamp {
            get {
               return timeStamp;
            }
            set {
               // No early return here, so each assignment notifies, even with the same array.
               timeStamp=value;
               OnPropertyChanged("TimeStamp");
            }
         }

         [Column]
         public int IdBalanca {
            get {
               return idBalanca;
            }
            set {
               if(idBalanca==value) {
                  return;
               }
               idBalanca=value;
               OnPropertyChanged("IdBalanca");
            }
         }

			/// <summary>
			/// The class declares no uniqueness for the IdBalanca and IdUsuario pair; two objects
			/// may hold the same pair.
			/// </summary>
			[Column]
         public int IdUsuario {
            get {
               return idUsuario;
            }
            set {
               if(idUsuario==value) {
                  return;
               }
               idUsuario=value;
               OnPropertyChanged("IdUsuario");
            }
         }
      }

}
