/*
 * Maps a database table through LINQ to SQL attributes. Only Id, TimeStamp, IdBatelada,
 * IdItemDePedido and Quantidade carry Column, so only those are read or written by the data
 * context; the other properties live only in memory. Every setter except TimeStamp's returns early
 * when the new value equals the stored one, so the inherited OnPropertyChanged fires only on real
 * changes. Caption is computed from NomeDaGranja and Quantidade, so the setters of those two also
 * raise a Caption notification.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using RENRAVO.Infra.TypeExtension;

namespace Domain.entity
{
    [Table]
   public class DestinoDeBatelada : BasicEntity
   {
        private int _id;
       /// <summary>
       /// Primary key filled in by the database on insert; the equality check keeps the write-back
       /// silent when the value is unchanged.
       /// </summary>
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
       /// LINQ to SQL compares this version column on update for optimistic concurrency. The setter
       /// has no equality check, so each assignment notifies, even with the same array.
       /// </summary>
       [Column(IsVersion = true)]
   	   public override byte[] TimeStamp { 
   	     	get { return _timeStamp; }
   	     	set { 
           		_timeStamp = value;
           		OnPropertyChanged("TimeStamp");
            }
   	   }
       private int _idBatelada;
       [Column]
   	   public int IdBatelada { 
   	     	get { return _idBatelada; }
   	     	set { 
           		 if (_idBatelada == value) {
              		return;
           		 }
           		 _idBatelada = value;
           		 OnPropertyChanged("IdBatelada");
            }
   	   }
       private int _idItemDePedido;
       [Column]
   	   public int IdItemDePedido { 
   	     	get { return _idItemDePedido; }
   	     	set { 
           		 if (_idItemDePedido == value) {
              		return;
           		 }
           		 _idItemDePedido = value;
           		 OnPropertyChanged("IdItemDePedido");
            }
   	   }
       private int _quantidade;
       [Column]
   	   public int Quantidade { 
   	     	get { return _quantidade; }
   	     	set { 
           		 if (_quantidade == value) {
              		return;
           		 }
           		 _quantidade = value;
                    // Caption reads Quantidade, so listeners must be told to re-read it; without
                    // this a bound Caption keeps showing the old amount.
                    OnPropertyChanged("Caption");
           		 OnPropertyChanged("Quantidade");
            }
   	   }
       private int _idPedidoDeRacao;
   	   /// <summary>
   	   /// From here to IsSummary there is no Column attribute, so the data context neither loads
   	   /// nor saves these values. They stay at their defaults (0, null, false) until set in memory.
   	   /// </summary>
   	   public int IdPedidoDeRacao { 
   	     	get { return _idPedidoDeRacao; }
   	     	set { 
           		 if (_idPedidoDeRacao == value) {
              		return;
           		 }
           		 _idPedidoDeRacao = value;
           		 OnPropertyChanged("IdPedidoDeRacao");
            }
   	   }
       private int _idItemDeEstoque;
   	   public int IdItemDeEstoque { 
   	     	get { return _idItemDeEstoque; }
   	     	set { 
           		 if (_idItemDeEstoque == value) {
              		return;
           		 }
           		 _idItemDeEstoque = value;
           		 OnPropertyChanged("IdItemDeEstoque");
            }
   	   }
       private string _nomeDoItemDeEstoque;
   	   public string NomeDoItemDeEstoque { 
   	     	get { return _nomeDoItemDeEstoque; }
   	     	set { 
           		 // Ordinal comparison treats null as equal to null, so assigning null over null
           		 // raises no notification, while a change of case alone does.
           		 if (string.Equals(_nomeDoItemDeEstoque, value, StringComparison.Ordinal)) {
              		return;
           		 }
           		 _nomeDoItemDeEstoque = value;
           		 OnPropertyChanged("NomeDoItemDeEstoque");
            }
   	   }
       private int _idGranja;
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
       private string _nomeDaGranja;
   	   public string NomeDaGranja { 
   	     	get { return _nomeDaGranja; }
   	     	set { 
           		 if (string.Equals(_nomeDaGranja, value, StringComparison.Ordinal)) {
              		return;
           		 }
           		 _nomeDaGranja = value;
                   OnPropertyChanged("Caption");
           		 OnPropertyChanged("NomeDaGranja");
            }
   	   }
        private bool _isSummary;
       public bool IsSummary
       {
           get { return _isSummary;}
           set {
               if (_isSummary == value) {
                   return;
               }
               _isSummary = value;
               OnPropertyChanged("IsSummary");
           }
       }
        public override string Caption
        {
            // string.Format writes a null NomeDaGranja as an empty string. An entity with
            // NomeDaGranja unset therefore yields a caption that starts with " - ", followed by
            // the formatted Quantidade and KG.
            get { return string.Format("{0} - {1} KG",NomeDaGranja, Quantidade.Formatted()); }
        }
   }
}
