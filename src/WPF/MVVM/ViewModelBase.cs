/*
 * Base for view models. Subclasses call OnPropertyChanged with a property name to notify bound
 * views.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ESOTradeDesktop.WPF.MVVM
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
