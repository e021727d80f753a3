/*
 * Holds five values that are serialized under a data contract with short member names, and that
 * raise PropertyChanged when a setter receives a different value. Setters return early on equal
 * values; otherwise they store the new value and notify with the property name. The DateTime
 * setter also labels its value as UTC. Subscription uses a compare-and-swap loop on a shared
 * delegate field, and OnPropertyChanged raises from a copy of that field.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;

/*****************************************************************************
 *****************************************************************************
 ** GERADO AUTOMATICAMENTE PELA FERRAMENTA 'EDITOR DE PROXIES'. NÃO EDITAR. **
 *****************************************************************************
 *****************************************************************************/

namespace Domain.proxy
{
    /// <summary>
    /// The contract name and the single-letter member names appear in serialized data, not the C#
    /// names. Renaming a property keeps the format, but changing a Name string leaves data written
    /// under the old name unmatched. Only members marked DataMember are serialized, so the handler
    /// field never is.
    /// </summary>
    [DataContract(Name = "DC078")]
    public class AutorizacaoDePagamentoProxy : INotifyPropertyChanged
    {
        #region Campos.

        private int id;

        private DateTime dataDeReferencia;

        private int idContaCorrente;

        private bool pagamentoAutorizado;

        private decimal valorAutorizado;

        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Propriedades.

        [DataMember(Name = "A")]
        public int Id
        {
            get
            {
                return id;
            }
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
[DataMember(Name = "B")]
        public DateTime DataDeReferencia
        {
            get
            {
                return dataDeReferencia;
            }
            set
            {
                // Ticks are compared without the Kind, and SpecifyKind below only relabels. A
                // Local 08:00 is stored as 08:00 UTC, and a value differing only in Kind raises
                // nothing.
                if (DateTime.Equals(dataDeReferencia, value))
                {
                    return;
                }

                dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferencia");
            }
        }
[DataMember(Name = "C")]
        public int IdContaCorrente
        {
            get
            {
                return idContaCorrente;
            }
            set
            {
                if (idContaCorrente == value)
                {
                    return;
                }

                idContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }
[DataMember(Name = "D")]
        public bool PagamentoAutorizado
        {
            get
            {
                return pagamentoAutorizado;
            }
            set
            {
                // The bool is compared with ==, so only a real flip of the flag raises the event.
                if (pagamentoAutorizado == value)
                {
                    return;
                }

                pagamentoAutorizado = value;
                OnPropertyChanged("PagamentoAutorizado");
            }
        }
[DataMember(Name = "E")]
        public decimal ValorAutorizado
        {
            get
            {
                return valorAutorizado;
            }
            set
            {
                // Decimal.Equals ignores scale. If 5.0 is stored, setting 5.00 raises nothing and
                // the field keeps 5.0.
                if (Decimal.Equals(valorAutorizado, value))
                {
                    return;
                }

                valorAutorizado = value;
                OnPropertyChanged("ValorAutorizado");
            }
        }

        #endregion

        #region PropertyChanged.

        /// <summary>
        /// Generated when a property has changed its value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler comparand;
                var original = propertyChanged;

                do
                {
                    comparand = original;

                    var updated = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    // If another thread swapped the field after it was read, CompareExchange
                    // returns that newer delegate, which differs from comparand, and the loop
                    // combines again from it.
                    original = Interlocked.CompareExchange(ref propertyChanged, updated, comparand);
                }
                while (original != comparand);
            }

            remove
            {
                PropertyChangedEventHandler comparand;
                var original = propertyChanged;

                do
                {
                    comparand = original;

                    var updated = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    // Delegate.Remove drops the last matching occurrence of the handler and yields
                    // null once none remain.
                    original = Interlocked.CompareExchange(ref propertyChanged, updated, comparand);
                }
                while (original != comparand);
            }
        }

        /// <summary>
        /// Called when a property has changed its value.
        /// </summary>
        /// <param name="propertyName">Name of the property that has changed its value</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // A local copy, so a concurrent removal that nulls the field cannot cause a null call
            // between the check and the invocation.
            var handlers = propertyChanged;

            if (handlers != null)
            {
                handlers(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
