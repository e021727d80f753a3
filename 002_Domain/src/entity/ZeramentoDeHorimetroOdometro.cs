/*
 * Maps a row that pairs an IdItemDeImobilizado with a DataDeReferencia, plus the generated key and
 * row version. Every setter raises OnPropertyChanged except when the value is unchanged, which
 * TimeStamp never checks.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// A Table attribute without a Name makes LINQ to SQL use the class name,
    /// ZeramentoDeHorimetroOdometro, as the table name.
    /// </summary>
    [Table]
    public class ZeramentoDeHorimetroOdometro : BasicEntity
    {
        private int _Id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;

                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] _TimeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                // Raises the notification on every assignment, even when the same array is
                // assigned again.
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        
        private int _IdItemDeImobilizado;
        [Column]
        public int IdItemDeImobilizado
        {
            get { return _IdItemDeImobilizado; }
            set
            {
                if (_IdItemDeImobilizado == value) return;

                _IdItemDeImobilizado = value;
                OnPropertyChanged("IdItemDeImobilizado");
            }
        }
        
        private System.DateTime _DataDeReferencia;
        [Column]
        public System.DateTime DataDeReferencia
        {
            get { return _DataDeReferencia; }
            set
            {
                // DateTime equality ignores Kind, so reassigning the same ticks with a different
                // Kind raises nothing.
                if (_DataDeReferencia == value) return;

                _DataDeReferencia = value;
                OnPropertyChanged("DataDeReferencia");
            }
        }
    }
}
