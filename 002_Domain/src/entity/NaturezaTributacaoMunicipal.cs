/*
 * Maps NaturezaTributacaoMunicipal to a LINQ to SQL table with a database-generated key, a
 * row-version column for concurrency checks and a Descricao column. The Id and Descricao setters
 * return early on an unchanged value; otherwise they store it and raise OnPropertyChanged.
 */
using RENRAVO.Infra.TypeExtension;
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;

namespace Domain.entity
{
    [Table]
    public class NaturezaTributacaoMunicipal : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;

        private string _descricao;

      [Column(IsPrimaryKey = true, IsDbGenerated = true)]
      public override int Id
      {
         get { return _id; }

         set
         {
            if (_id == value)
            {
               return;
            }

            _id = value;
            OnPropertyChanged("Id");
         }
      }

      [Column(IsVersion = true)]
      public override byte[] TimeStamp
      {
         get { return _timeStamp; }

         set
         {
            // The array is not compared first, so every assignment notifies, even one that repeats
            // the current value.
            _timeStamp = value;
            OnPropertyChanged("TimeStamp");
         }
      }

       [Column]
       public string Descricao
       {
            get { return _descricao; }
            set
            {
                // Ordinal comparison is case-sensitive and treats null and the empty string as
                // different values.
                if (String.Equals(_descricao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _descricao = value;
                OnPropertyChanged("Descricao");
            }
        }
    }
}
