/*
 * Maps a table that has only a generated key, a version column and a Descricao string through LINQ
 * to SQL, raising OnPropertyChanged on each real change.
 */
using System.Data.Linq.Mapping;
using System.Data.Linq;
using RENRAVO.Infra;

namespace Domain.entity
{
   [Table]
    public class RegimeTributacaoMunicipal : BasicEntity
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (this.id == value) return;
                id = value; OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Version column for optimistic concurrency; the setter has no equality check, so every
        /// assignment raises the event.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Descricao
        {
            get
            { return this.descricao; }
            set
            {
                // String == compares ordinally, so a change in letter case counts as a change.
                if (this.descricao == value) return;
                this.descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        private int id;
        private byte[] timeStamp;
        private string descricao;
    }
}
