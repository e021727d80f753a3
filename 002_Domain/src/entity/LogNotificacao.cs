/*
 * Maps a notification log row with LINQ to SQL attributes: a database-generated Id, a row-version
 * TimeStamp, the execution time stored with UTC Kind, and a text description. Each setter skips
 * equal values and otherwise calls OnPropertyChanged with its property name.
 */
using System;
using System.Data.Linq.Mapping;
using RENRAVO.Infra.TypeExtension;

namespace Domain.entity
{
    [Table]
    public class LogNotificacao : BasicEntity
    {
        #region private fields
        DateTime dataExecucao;
        private int id;
        private byte[] time;
        private string descricao;

        #endregion
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (this.id == value) return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Unlike the other setters, this one notifies on every assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return time; }
            set
            {
                time = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }
        [Column]
        public DateTime DataExecucao
        {
            get { return dataExecucao; }
            set
            {
                // Equality ignores Kind, and SpecifyKind relabels the value as UTC without
                // converting its clock time.
                if (DateTime.Equals(dataExecucao, value)) return;
                dataExecucao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataExecucao");
            }
        }
        [Column]
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (string.Equals(this.descricao, value, StringComparison.Ordinal)) return;
                this.descricao = value;
                this.OnPropertyChanged("Descricao");
            }
        }

    }
}
