/*
 * Provides the change-notification base for the business objects: derived setters call
 * OnPropertyChanged or notify to raise PropertyChanged with the changed property's name.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Domain.bo
{
    [DataContract]
    public class BusinessObjectBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected bool observing;

        /// <summary>
        /// Raises the same event as OnPropertyChanged. The handler is copied to a local first, so a
        /// subscriber removed between the null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void notify(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reads the member name from an expression such as () =&gt; Valor, which gives "Valor". A
        /// body that is not a member access throws InvalidCastException.
        /// </summary>
        protected string getPropertyName<T>(Expression<Func<T>> expression)
        {
            var body = (MemberExpression)expression.Body;
            return body.Member.Name;
        }

        /// <summary>
        /// Public and virtual, so callers outside the class can raise notification and subclasses
        /// can override it. With no subscribers it does nothing.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
