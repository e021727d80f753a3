/*
 * Base class whose subclasses call NotifyPropertyChanged to tell bound listeners a property
 * changed; nothing is raised when no handler subscribes.
 */
using System.ComponentModel;
namespace Domain.type
{
    public class MyBindable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
