/*
 * CategoriaDeImobilizado is a LINQ to SQL entity for the CategoriaDeImobilizado table with a
 * database-generated Id, a row-version TimeStamp and a Nome. Each setter raises OnPropertyChanged
 * when it stores a value.
 */
using System.Data.Linq.Mapping; 
namespace Domain.entity {
    [Table(Name="CategoriaDeImobilizado")]
    public class CategoriaDeImobilizado : BasicEntity {
        private int idCategoriaDeImobilizado;
        private byte[] timeStamp;
        private string nome;

        [Column(IsPrimaryKey=true,IsDbGenerated=true)]
        public override int Id {
            get {return idCategoriaDeImobilizado;}
            set { 
                if(idCategoriaDeImobilizado == value) return;
				idCategoriaDeImobilizado = value; 
                OnPropertyChanged("Id");
                }
        }    
        
        [Column(IsVersion=true)]
        public override byte[] TimeStamp {
            get {return timeStamp;}
            set { 
				timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        /// <summary>
        /// Nome is stored as given, with no length limit or trimming. It is notified only when it
        /// differs by string equality.
        /// </summary>
        [Column]
        public string Nome {
            get { return nome; }
            set {
                if(nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }
    }
}
