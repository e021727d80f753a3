/*
 * Maps each row of the database view View_CompromissoDeFolhaDePagamento to an object through LINQ
 * to SQL column attributes and reports changes to bound listeners. Every setter writes its backing
 * field and then calls OnPropertyChanged with the property name, so listeners read the new value
 * when the event arrives. The scalar setters skip both the write and the event when the value is
 * unchanged; TimeStamp is the exception.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    /// <summary>
    /// Table names the view the rows come from; Column() with no arguments maps each property to a
    /// column of the same name.
    /// </summary>
    [Table(Name = "View_CompromissoDeFolhaDePagamento")]
    public class CompromissoDeFolhaDePagamentoView : INotifyPropertyChanged
    {
        private int id;
        /// <summary>
        /// Id carries no primary-key or database-generated flags here, unlike the Id of
        /// DescontoEmFolhaDePagamentoView.
        /// </summary>
        [Column()]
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

        [Column]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            // There is no equality check here, so every assignment raises the event, even one that
            // passes the same array.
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

        private int idFornecedor;

        [Column()]
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor != value)
                {
                    idFornecedor = value;
                    OnPropertyChanged("IdFornecedor");
                }
            }
        }

        private int? idContaAPagar;

        [Column()]
        public int? IdContaAPagar
        {
            get { return idContaAPagar; }
            set
            {
                // Nullable values compare with lifted !=, so null against null counts as equal and
                // raises nothing, while null against 5 counts as a change.
                if (idContaAPagar != value)
                {
                    idContaAPagar = value;
                    OnPropertyChanged("IdContaAPagar");
                }
            }
        }

        private DateTime? vencimento;

        [Column()]
        public DateTime? Vencimento
        {
            get { return vencimento; }
            set
            {
                if (vencimento != value)
                {
                    vencimento = value;
                    OnPropertyChanged("Vencimento");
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

        private int codigoReduzido;

        [Column()]
        public int CodigoReduzido
        {
            get { return codigoReduzido; }
            set
            {
                if (codigoReduzido != value)
                {
                    codigoReduzido = value;
                    OnPropertyChanged("CodigoReduzido");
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
                // String != compares contents, so assigning an equal string held in another
                // instance raises no event.
                if (nomeDaContaContabil != value)
                {
                    nomeDaContaContabil = value;
                    OnPropertyChanged("NomeDaContaContabil");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local before the null test so an unsubscribe between the test
        /// and the call cannot leave it null; being virtual, subclasses can add work around the
        /// notification.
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
