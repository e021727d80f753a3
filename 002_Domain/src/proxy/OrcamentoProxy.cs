/*
 * Holds a budget summary as a bindable object whose setters store a value and raise
 * PropertyChanged only when it actually changes. Changing DataInicial or DataFinal also rebuilds
 * the read-only DescricaoDoPeriodo text from both dates, so that label always reflects the current
 * pair of fields.
 */
using System.ComponentModel;

namespace Domain.proxy
{
    public class OrcamentoProxy : INotifyPropertyChanged
    {
        private System.DateTime dataInicial;
        private System.DateTime dataFinal;
        private int id;
        private int numero;
        private int versao;
        private string titulo;
        private string descricaoDoPeriodo;

        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public int Numero
        {
            get { return numero; }
            set
            {
                if (numero == value) return;
                numero = value;
                OnPropertyChanged("Numero");
            }
        }

        public int Versao
        {
            get { return versao; }
            set
            {
                if (versao == value) return;
                versao = value;
                OnPropertyChanged("Versao");
            }
        }

        public string Titulo
        {
            get { return titulo; }
            set
            {
                if (string.Equals(titulo, value)) return;
                titulo = value;
                OnPropertyChanged("Titulo");
            }
        }

        public System.DateTime DataInicial
        {
            get { return dataInicial; }
            set
            {
                if (System.DateTime.Equals(dataInicial, value)) return;
                dataInicial = value;
                OnPropertyChanged("DataInicial");
                // Called after the DataInicial event, so handlers for DataInicial still see the
                // old DescricaoDoPeriodo. It reads both fields, taking dataFinal's current value
                // even if that is still the default.
                montaDescricaoDoPeriodo();
            }
        }

        public System.DateTime DataFinal
        {
            get { return dataFinal; }
            set
            {
                if (System.DateTime.Equals(dataFinal, value)) return;
                dataFinal = value;
                OnPropertyChanged("DataFinal");
                montaDescricaoDoPeriodo();
            }
        }

        public string DescricaoDoPeriodo
        {
            get { return descricaoDoPeriodo; }
            // Stays null until a date setter receives a value different from the current one;
            // assigning default(DateTime) to a fresh object returns early and leaves it null.
            private set
            {
                if (string.Equals(descricaoDoPeriodo, value)) return;
                descricaoDoPeriodo = value;
                OnPropertyChanged("DescricaoDoPeriodo");
            }
        }

        /// <summary>
        /// Builds "month/year a month/year" from the two fields. The "00" format only pads to two
        /// digits, so months 3 and 11 give "03" and "11", while four-digit years print unchanged.
        /// When dataFinal is still the default, the end reads "01/01", since DateTime.MinValue is
        /// month 1 of year 1.
        /// </summary>
        void montaDescricaoDoPeriodo()
        {
            string mesIni = dataInicial.Month.ToString("00");
            string anoIni = dataInicial.Year.ToString("00");
            string mesFim = dataFinal.Month.ToString("00");
            string anoFim = dataFinal.Year.ToString("00");

            DescricaoDoPeriodo = string.Format("{0}/{1} a {2}/{3}", mesIni, anoIni, mesFim, anoFim);
        }
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
