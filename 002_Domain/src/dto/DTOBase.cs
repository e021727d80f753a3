/*
 * Supplies property-change notification for data objects: a PropertyChanged event whose handler
 * list is updated without locks, plus methods that raise it synchronously on the calling thread
 * with a given property name. Subclass setters call OnPropertyChanged after storing a value.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading;

namespace Domain.dto
{
    [DataContract]
    public class DTOBase
    {
        private PropertyChangedEventHandler _propertyChangedEventHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler original = _propertyChangedEventHandler;
                PropertyChangedEventHandler current;
                PropertyChangedEventHandler newv;
                // Compare-and-swap loop: it combines the handler with the snapshot and publishes
                // only if the field still holds that snapshot. Otherwise it retries with the value
                // another thread wrote, so no concurrent subscription is lost.
                do
                {
                    current = original;
                    newv = (PropertyChangedEventHandler)Delegate.Combine(current, value);
                    original = Interlocked.CompareExchange(ref _propertyChangedEventHandler, newv, current);
                } while (original != current);
            }
            remove
            {
                PropertyChangedEventHandler original = _propertyChangedEventHandler;
                PropertyChangedEventHandler current;
                PropertyChangedEventHandler newv;
                do
                {
                    current = original;
                    newv = (PropertyChangedEventHandler)Delegate.Remove(current, value);
                    original = Interlocked.CompareExchange(ref _propertyChangedEventHandler, newv, current);
                } while (original != current);
            }
        }

        protected virtual void notify(string propertyName)
        {
            // Reading the field into a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler eh = _propertyChangedEventHandler;
            if (eh == null)
                return;
            eh(this, new PropertyChangedEventArgs(propertyName));
        }

        protected string getPropertyName<T>(Expression<Func<T>> expression)
        {
            // Works only for a member-access body such as () => Nome, which yields "Nome"; any
            // other body shape throws InvalidCastException at this cast.
            MemberExpression body = (MemberExpression)expression.Body;
            return body.Member.Name;
        }

        protected bool observing;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler emitter = _propertyChangedEventHandler;
            if (null != emitter)
                emitter(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
