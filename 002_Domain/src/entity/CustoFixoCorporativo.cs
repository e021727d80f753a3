/*
 * Maps a fixed-cost amount, keyed by a version id and an account id, to a LINQ to SQL table named
 * after the class. Id is generated by the database and TimeStamp is the row-version column. Each
 * setter assigns its value and calls OnPropertyChanged with the property name, and every setter
 * except TimeStamp first returns early when the value is unchanged.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class CustoFixoCorporativo : BasicEntity
    {
        int id;
        /// <summary>
        /// The database assigns this key on insert, and LINQ to SQL writes it back here after the
        /// insert is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id 
        { 
            get { return id; } 
            set
            {
                if (id == value)
                    return;

                id = value;
                
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// The row-version column used for LINQ to SQL concurrency checks. The setter notifies on
        /// every assignment because it has no equality guard.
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

        int idVersao;
        /// <summary>
        /// [Column()] with empty parentheses behaves like [Column] and maps to a column named
        /// IdVersao.
        /// </summary>
        [Column()]
        public int IdVersao
        {
            get { return idVersao; }
            set
            {
                if (idVersao == value)
                    return;

                idVersao = value;

                OnPropertyChanged("IdVersao");
            }
        }

        int idContaContabil;
        [Column()]
        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil == value)
                    return;

                idContaContabil = value;

                OnPropertyChanged("IdContaContabil");
            }
        }

        decimal valor;
        /// <summary>
        /// Stored as assigned. The class does not validate sign or range.
        /// </summary>
        [Column()]
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (valor == value)
                    return;

                valor = value;

                OnPropertyChanged("Valor");
            }
        }

    }
}
