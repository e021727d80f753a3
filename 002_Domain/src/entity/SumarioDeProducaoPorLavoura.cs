/*
 * Maps rows read from the database view view_sumarioDeProducaoPorLavoura, pairing an IdLavoura
 * with an integer Producao. Unlike the other entities, no column here is marked as primary key or
 * version, and both setters notify only on a changed value.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "view_sumarioDeProducaoPorLavoura")]
    public class SumarioDeProducaoPorLavoura : BasicEntity
    {
        private int _idLavoura;
        [Column]
   	    public int IdLavoura { 
   	        get { return _idLavoura; }
   	        set { 
           	    if (_idLavoura == value) {
              	    return;
           		}
           		_idLavoura = value;
           		OnPropertyChanged("IdLavoura");
            }
   	    }
        private int _producao;
        [Column]
   	    public int Producao { 
   	        get { return _producao; }
   	        set { 
           	    if (_producao == value) {
              	    return;
           		}
           		_producao = value;
           		OnPropertyChanged("Producao");
            }
   	    }        
    }
}
