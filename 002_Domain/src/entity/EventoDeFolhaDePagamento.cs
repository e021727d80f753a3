/*
 * Maps a payroll event to a database table through LINQ to SQL attributes: a generated key, a
 * version column, optional debit and credit account ids, code, name, type, category and an active
 * flag. Setters skip unchanged values and otherwise store the value and call the inherited
 * OnPropertyChanged, so each real edit is reported.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class EventoDeFolhaDePagamento : BasicEntity
    {
        private int id;

        /// <summary>
        /// The database assigns the key on insert, so a new event's Id stays at its default until
        /// the insert is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;

        /// <summary>
        /// LINQ to SQL uses the version column to detect concurrent updates, so the value read with
        /// the row must be kept for the update to succeed.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // No equality check: every assignment raises a notification, even with the same
                // array.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int? idContaContabilADebitar;

        [Column]
        public int? IdContaContabilADebitar
        {
            get { return idContaContabilADebitar; }
            set
            {
                // Nullable Equals compares values, so null to null or 5 to 5 returns early and
                // raises nothing.
                if (idContaContabilADebitar.Equals(value)) return;
                idContaContabilADebitar = value;
                OnPropertyChanged("IdContaContabilADebitar");
            }
        }

        private int? idContaContabilACreditar;

        [Column]
        public int? IdContaContabilACreditar
        {
            get { return idContaContabilACreditar; }
            set
            {
                if (idContaContabilACreditar.Equals(value)) return;
                idContaContabilACreditar = value;
                OnPropertyChanged("IdContaContabilACreditar");
            }
        }

        private string codigo;

        [Column]
        public string Codigo
        {
            get { return codigo; }
            set
            {
                if (!string.Equals(codigo, value, System.StringComparison.Ordinal))
                {
                    codigo = value;
                    OnPropertyChanged("Codigo");
                }
            }
        }

        private string nome;

        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (!string.Equals(nome, value, System.StringComparison.Ordinal))
                {
                    nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        private string tipo;

        [Column]
        public string Tipo
        {
            get { return tipo; }
            set
            {
                if (!string.Equals(tipo, value, System.StringComparison.Ordinal))
                {
                    tipo = value;
                    OnPropertyChanged("Tipo");
                }
            }
        }

        private string categoria;

        [Column]
        public string Categoria
        {
            get { return categoria; }
            set
            {
                if (!string.Equals(categoria, value, System.StringComparison.Ordinal))
                {
                    categoria = value;
                    OnPropertyChanged("Categoria");
                }
            }
        }

        private bool situacao;

        /// <summary>
        /// Stored as a smallint and exposed as a bool; the DTO shows it as "Ativo" or "Inativo".
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Situacao
        {
            get { return situacao; }
            set
            {
                if (situacao == value) return;
                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }
    }
}
