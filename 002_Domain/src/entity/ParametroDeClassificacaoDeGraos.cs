/*
 * Maps a LINQ to SQL table row with a database-generated Id, a TimeStamp version column, an
 * IdVariavel and two decimals, Tolerancia and Desconto. Each setter except TimeStamp's raises the
 * inherited change notification only when the value differs.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
   public class ParametroDeClassificacaoDeGraos : BasicEntity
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
       [Column(IsVersion = true)]
   	   public override byte[] TimeStamp { 
   	     	get { return _timeStamp; }
   	     	set { 
           		_timeStamp = value;
           		OnPropertyChanged("TimeStamp");
            }
   	   }
       private int _idVariavel;
       [Column]
   	   public int IdVariavel { 
   	     	get { return _idVariavel; }
   	     	set { 
           		 if (_idVariavel == value) {
              		return;
           		 }
           		 _idVariavel = value;
           		 OnPropertyChanged("IdVariavel");
            }
   	   }
       private decimal _tolerancia;
       [Column]
   	   public decimal Tolerancia { 
   	     	get { return _tolerancia; }
   	     	set { 
           		 // Equals on boxed decimals compares numeric value and ignores scale. Setting 1.00
           		 // over a stored 1.0 returns here, and the field keeps 1.0.
           		 if (Equals(_tolerancia, value)) {
              		return;
           		 }
           		 _tolerancia = value;
           		 OnPropertyChanged("Tolerancia");
            }
   	   }
       private decimal _desconto;
       /// <summary>
       /// Decimal(14,6) gives the column six digits after the point and eight before it, so
       /// Desconto is stored to six decimal places.
       /// </summary>
       [Column(DbType = "Decimal(14,6)")]
   	   public decimal Desconto { 
   	     	get { return _desconto; }
   	     	set { 
           		 if (Equals(_desconto, value)) {
              		return;
           		 }
           		 _desconto = value;
           		 OnPropertyChanged("Desconto");
            }
   	   }
    }
}
