/*
 * Stores one DORNEVO reading exception behind change-notifying properties and offers Clona to copy
 * it. Each setter returns when the value is unchanged; otherwise it writes the field and raises
 * PropertyChanged. Clona takes a shallow copy with MemberwiseClone. Every field is a value type, a
 * nullable or an immutable string, so the copy shares no mutable state with the original, and
 * clearing its event keeps the original's listeners from hearing the copy's edits.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// An exception raised while reading DORNEVO: the object (work order or fee) it refers to, the
    /// client and, once known, the work order and quote numbers.
    /// </summary>
    public class ExcecaoDORNEVOProxy : INotifyPropertyChanged
    {
        private int _id;
        private int _idLeitura;
        private int _numero;
        /// <summary>
        /// Objeto and IdObjeto form a pair set through separate setters; changing one leaves the
        /// other and its notification untouched.
        /// </summary>
        private string _objeto;
        private int _idObjeto;
        private string _descricao;
        private int _idCliente;
        /// <summary>
        /// In these nullable numbers, null and 0 are different values, so moving from null to 0
        /// notifies.
        /// </summary>
        private int? _numeroDaOS;
        private int? _numeroDoOrcamento;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) { return; }
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public int IdLeitura
        {
            get { return _idLeitura; }
            set
            {
                if (_idLeitura == value) { return; }
                _idLeitura = value;
                OnPropertyChanged("IdLeitura");
            }
        }

        public int Numero
        {
            get { return _numero; }
            set
            {
                if (_numero == value) { return; }
                _numero = value;
                OnPropertyChanged("Numero");
            }
        }

        public string Objeto
        {
            get { return _objeto; }
            set
            {
                if (_objeto == value) { return; }
                _objeto = value;
                OnPropertyChanged("Objeto");
            }
        }

        public int IdObjeto
        {
            get { return _idObjeto; }
            set
            {
                if (_idObjeto == value) { return; }
                _idObjeto = value;
                OnPropertyChanged("IdObjeto");
            }
        }

        public string Descricao
        {
            get { return _descricao; }
            set
            {
                if (_descricao == value) { return; }
                _descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        public int IdCliente
        {
            get { return _idCliente; }
            set
            {
                if (_idCliente == value) { return; }
                _idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        public int? NumeroDaOS
        {
            get { return _numeroDaOS; }
            set
            {
                if (_numeroDaOS == value) { return; }
                _numeroDaOS = value;
                OnPropertyChanged("NumeroDaOS");
            }
        }

        public int? NumeroDoOrcamento
        {
            get { return _numeroDoOrcamento; }
            set
            {
                if (_numeroDoOrcamento == value) { return; }
                _numeroDoOrcamento = value;
                OnPropertyChanged("NumeroDoOrcamento");
            }
        }

        /// <summary>
        /// A copy with the same values and no listeners.
        /// </summary>
        public ExcecaoDORNEVOProxy Clona()
        {
            // MemberwiseClone also copies the event's backing delegate, so right after this line
            // the clone still points at the original's subscribers.
            var clone = (ExcecaoDORNEVOProxy)MemberwiseClone();
            // Without this, setting Numero on the clone would invoke the handlers subscribed to
            // the original, passing the clone as sender.
            clone.PropertyChanged = null;
            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local guards against a concurrent unsubscribe between the null check
            // and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
