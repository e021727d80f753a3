/*
 * Maps an agricultural year row through LINQ to SQL, with a database-generated Id, a row-version
 * TimeStamp, start and end years, an active flag and a formatted label. Every setter except
 * TimeStamp's returns early on equal values, then stores the value and raises PropertyChanged with
 * the property name.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// A Table attribute without Name maps to a table with the class name, AnoAgricola.
    /// </summary>
    [Table]
    public class AnoAgricola : BasicEntity
    {

        #region Atributos

        /// <summary>
        /// The database fills in Id on insert, so a new instance holds 0 until SubmitChanges reads
        /// it back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            // TimeStamp has no equality guard, so every assignment notifies, and LINQ to SQL uses
            // it as the concurrency version.
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// No code here checks that AnoFinal is at least AnoInicial or that the two are
        /// consecutive.
        /// </summary>
        [Column]
        public int AnoInicial
        {
            get { return anoInicial; }
            set
            {
                if (anoInicial == value)
                {
                    return;
                }
                anoInicial = value;
                OnPropertyChanged("AnoInicial");
            }
        }

        [Column]
        public int AnoFinal
        {
            get { return anoFinal; }
            set
            {
                if (anoFinal == value)
                {
                    return;
                }
                anoFinal = value;
                OnPropertyChanged("AnoFinal");
            }
        }

        /// <summary>
        /// DbType "int" declares the column as an int in SQL while the property stays bool.
        /// </summary>
        [Column(DbType = "int")]
        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value)
                {
                    return;
                }
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        /// <summary>
        /// AnoFormatado is its own stored column, set on its own; no code here derives it from
        /// AnoInicial or AnoFinal or keeps them in step.
        /// </summary>
        [Column]
        public string AnoFormatado
        {
            get { return anoFormatado; }
            set
            {
                if (Equals(anoFormatado, value))
                {
                    return;
                }
                anoFormatado = value;
                OnPropertyChanged("AnoFormatado");
            }
        }


        /// <summary>
        /// The backing fields start at 0, false or null until the setters or LINQ to SQL fill them.
        /// </summary>
        private int id;

        private byte[] timeStamp;

        private int anoInicial;

        private int anoFinal;

        private bool ativo;

        private string anoFormatado;

        #endregion

    }
}
