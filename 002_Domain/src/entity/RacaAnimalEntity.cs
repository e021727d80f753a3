/*
 * Maps the RacaAnimal table through LINQ to SQL attributes to an object holding only a
 * database-generated Id, a row-version TimeStamp and a Nome. Id and Nome raise OnPropertyChanged
 * only when the assigned value differs, compared by value for the string, while the TimeStamp
 * setter raises it on every assignment.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "RacaAnimal")]
    public class RacaAnimalEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private string _Nome;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome
        {
            get
            {
                return this._Nome;
            }
            set
            {
                if ((this._Nome != value))
                {
                    this._Nome = value;
                    this.OnPropertyChanged("Nome");
                }
            }
        }
    }
}
