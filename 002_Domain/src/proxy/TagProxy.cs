/*
 * Holds a tag's id and name as a bindable list row. Each setter raises PropertyChanged with the
 * property's name only when the stored value actually differs.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Tag for lists: id and name.
    /// </summary>
    public class TagProxy : INotifyPropertyChanged
    {
        private int _id;
        private string _nome;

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

        public string Nome
        {
            get { return _nome; }
            set
            {
                // For strings, == compares content. Assigning an equal string, or null over null,
                // therefore returns early and raises no event.
                if (_nome == value) { return; }
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
