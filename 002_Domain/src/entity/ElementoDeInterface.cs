/*
 * Maps an interface element with a name, an availability flag and an optional parent element to a
 * LINQ to SQL table named after the class. The nullable parent id lets elements form a tree of
 * rows, and the class does not check for cycles. Each setter except TimeStamp returns early on an
 * unchanged value, then calls OnPropertyChanged with the property's name.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class ElementoDeInterface : BasicEntity
    {
        int id;
        /// <summary>
        /// The database generates the key on insert, and LINQ to SQL fills it in here after submit.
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
        /// Row-version column for optimistic concurrency, refreshed by LINQ to SQL after each
        /// submit. It always notifies on assignment.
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


        int? idElementoPai;
        /// <summary>
        /// A nullable id in the same kind of key space as Id. A row whose value is null has no
        /// parent.
        /// </summary>
        [Column]
        public int? IdElementoPai
        {
            get { return idElementoPai; }
            set
            {
                if (idElementoPai == value)
                    return;

                idElementoPai = value;

                OnPropertyChanged("IdElementoPai");
            }
        }

        string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (nome == value)
                    return;

                nome = value;

                OnPropertyChanged("Nome");
            }
        }

        bool disponivel;
        /// <summary>
        /// The bool is stored in a smallint column, and LINQ to SQL converts between the two.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Disponivel
        {
            get { return disponivel; }
            set
            {
                if (disponivel == value)
                    return;

                disponivel = value;

                OnPropertyChanged("Disponivel");
            }
        }
    }
}
