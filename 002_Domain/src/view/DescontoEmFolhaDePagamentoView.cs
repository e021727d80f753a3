/*
 * Maps each row of View_DescontoEmFolhaDePagamento to a change-notifying object for LINQ to SQL,
 * with Id as the key and TimeStamp as the row version. Setters store the new value and then call
 * OnPropertyChanged with the property's name; every setter except TimeStamp does nothing when the
 * value equals the current one. The event carries only the name, so a listener must read the
 * property back to get the value.
 */
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "View_DescontoEmFolhaDePagamento")]
    public class DescontoEmFolhaDePagamentoView : INotifyPropertyChanged
    {
        private int id;
        /// <summary>
        /// IsPrimaryKey makes Id the identity LINQ to SQL uses to track rows; IsDbGenerated means
        /// the database supplies the value on insert and LINQ to SQL reads it back into this
        /// property.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private byte[] timeStamp;

        /// <summary>
        /// IsVersion makes LINQ to SQL use this column for optimistic concurrency: an update or
        /// delete checks it against the stored row and reports a change conflict if another write
        /// altered it, and the value is refreshed after each write.
        /// </summary>
        [Column(IsVersion = true)]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            // No equality check, so each assignment, even of the same array, raises the event.
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int idFolha;

        [Column()]
        public int IdFolha
        {
            get { return idFolha; }
            set
            {
                if (idFolha != value)
                {
                    idFolha = value;
                    OnPropertyChanged("IdFolha");
                }
            }
        }

        private int idEvento;

        [Column()]
        public int IdEvento
        {
            get { return idEvento; }
            set
            {
                if (idEvento != value)
                {
                    idEvento = value;
                    OnPropertyChanged("IdEvento");
                }
            }
        }

        private decimal valor;

        [Column()]
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (valor != value)
                {
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }
        }

        private string codigo;

        [Column()]
        public string Codigo
        {
            get { return codigo; }
            set
            {
                // Codigo is compared by content; null to null is no change, while null to "" is
                // one.
                if (codigo != value)
                {
                    codigo = value;
                    OnPropertyChanged("Codigo");
                }
            }
        }

        private string nome;

        [Column()]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (nome != value)
                {
                    nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        private string categoria;

        [Column()]
        public string Categoria
        {
            get { return categoria; }
            set
            {
                if (categoria != value)
                {
                    categoria = value;
                    OnPropertyChanged("Categoria");
                }
            }
        }

        private int idContaContabil;

        [Column()]
        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil != value)
                {
                    idContaContabil = value;
                    OnPropertyChanged("IdContaContabil");
                }
            }
        }

        private int codigoReduzidoDaContaContabil;

        [Column()]
        public int CodigoReduzidoDaContaContabil
        {
            get { return codigoReduzidoDaContaContabil; }
            set
            {
                // The field starts at 0, so assigning 0 to a fresh object counts as no change and
                // raises no event; the same holds for the other int and decimal setters.
                if (codigoReduzidoDaContaContabil != value)
                {
                    codigoReduzidoDaContaContabil = value;
                    OnPropertyChanged("CodigoReduzidoDaContaContabil");
                }
            }
        }

        private string nomeDaContaContabil;

        [Column()]
        public string NomeDaContaContabil
        {
            get { return nomeDaContaContabil; }
            set
            {
                if (nomeDaContaContabil != value)
                {
                    nomeDaContaContabil = value;
                    OnPropertyChanged("NomeDaContaContabil");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads PropertyChanged once into a local so the null test and the call see the same
        /// delegate even if a handler is removed in between; being virtual, it can be overridden.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
