/*
 * Maps a LINQ to SQL table row linking an IdGranja to an IdUsuario, with a database-generated Id
 * and a TimeStamp version column. NomeDaGranja and NomeDoUsuario have no Column attribute, so they
 * are never loaded or saved and stay null until set in memory. Every setter but TimeStamp's
 * returns early on an equal value, so the inherited notification fires only on real changes.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
   public class UsuarioEmGranja : BasicEntity
   {
       private int _id;
       [Column(IsPrimaryKey = true, IsDbGenerated = true)]
   	   public override int  Id { 
   	     	get { return _id; }
   	     	set { 
           		 if (_id == value) {
              		return;
           		 }
           		 _id = value;
           		 OnPropertyChanged("Id");
            }
   	   }
       private byte[] _timeStamp;
       /// <summary>
       /// LINQ to SQL checks this version value on update. With no equality check, each assignment
       /// notifies, even with an identical array.
       /// </summary>
       [Column(IsVersion = true)]
   	   public override byte[] TimeStamp { 
   	     	get { return _timeStamp; }
   	     	set { 
           		_timeStamp = value;
           		OnPropertyChanged("TimeStamp");
            }
   	   }
       private int _idGranja;
       [Column]
   	   public int IdGranja { 
   	     	get { return _idGranja; }
   	     	set { 
           		 if (_idGranja == value) {
              		return;
           		 }
           		 _idGranja = value;
           		 OnPropertyChanged("IdGranja");
            }
   	   }
       private int _idUsuario;
       [Column]
   	   public int IdUsuario { 
   	     	get { return _idUsuario; }
   	     	set { 
           		 if (_idUsuario == value) {
              		return;
           		 }
           		 _idUsuario = value;
           		 OnPropertyChanged("IdUsuario");
            }
   	   }
       private string _nomeDaGranja;
   	   public string NomeDaGranja { 
   	     	get { return _nomeDaGranja; }
   	     	set { 
           		 // Ordinal comparison: names that differ only in case count as a change and
           		 // notify.
           		 if (string.Equals(_nomeDaGranja, value, StringComparison.Ordinal)) {
              		return;
           		 }
           		 _nomeDaGranja = value;
           		 OnPropertyChanged("NomeDaGranja");
            }
   	   }
       private string _nomeDoUsuario;
   	   public string NomeDoUsuario { 
   	     	get { return _nomeDoUsuario; }
   	     	set { 
           		 if (string.Equals(_nomeDoUsuario, value, StringComparison.Ordinal)) {
              		return;
           		 }
           		 _nomeDoUsuario = value;
           		 OnPropertyChanged("NomeDoUsuario");
            }
   	   }
    }
}
