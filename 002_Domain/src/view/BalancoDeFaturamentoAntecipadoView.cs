/*
 * Maps each row of the view_balancoDeFaturamentoAntecipado database view to an object for LINQ to
 * SQL. Each column property raises PropertyChanged only when the assigned value actually differs,
 * so bound screens refresh without redundant events. Detalhe derives from this class and reuses
 * OnPropertyChanged.
 */
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Common;

namespace Domain.view
{
    /// <summary>
    /// Properties marked with Column and no explicit name map to view columns of the same name.
    /// </summary>
    [Table(Name = "view_balancoDeFaturamentoAntecipado")]
    public class BalancoDeFaturamentoAntecipadoView : INotifyPropertyChanged
    {
        #region Variáveis

        /// <summary>
        /// Backing fields let the setters compare the old value with the new one before notifying.
        /// </summary>
        private int idEmpresa;
        private int idCliente;
        private string nomeDaEmpresa;
        private string nomeDoCliente;
        private string nomeFantasiaDoCliente;
        private decimal valorCreditos;
        private decimal valorDebitos;
        #endregion

        #region Propriedades

        [Column]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                // Assigning the current value returns early, so no event is raised.
                if (idEmpresa == value)
                    return;

                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdCliente
        {
            get { return idCliente; }
            set
            {
                if (idCliente == value)
                    return;

                this.idCliente = value;
                this.OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                // String equality is by value, so assigning an equal but distinct string does not
                // notify.
                if (nomeDaEmpresa == value)
                    return;

                this.nomeDaEmpresa = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }

        [Column]
        public string NomeDoCliente
        {
            get { return nomeDoCliente; }
            set
            {
                if (nomeDoCliente == value)
                    return;

                this.nomeDoCliente = value;
                this.OnPropertyChanged("NomeDoCliente");
            }
        }

        [Column]
        public string NomeFantasiaDoCliente
        {
            get { return nomeFantasiaDoCliente; }
            set
            {
                if (nomeFantasiaDoCliente == value)
                    return;

                this.nomeFantasiaDoCliente = value;
                this.OnPropertyChanged("NomeFantasiaDoCliente");
            }
        }

        [Column]
        public decimal ValorCreditos
        {
            get { return valorCreditos; }
            set
            {
                // Decimal equality ignores scale, so changing 1.0 to 1.00 keeps the old field and
                // raises nothing. The total row in Detalhe is updated through this setter by
                // calculaTotais.
                if (valorCreditos == value)
                    return;

                this.valorCreditos = value;
                this.OnPropertyChanged("ValorCreditos");
            }
        }

        [Column]
        public decimal ValorDebitos
        {
            get { return valorDebitos; }
            set
            {
                if (valorDebitos == value)
                    return;

                this.valorDebitos = value;
                this.OnPropertyChanged("ValorDebitos");
            }
        }
        #endregion

        #region NotifyPropertyChanges

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so derived rows such as Detalhe can raise events for their own properties. The
        /// local copy guards against a handler being removed between the check and the call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
