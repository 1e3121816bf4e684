/*
 * Base of the view models: subclasses call RaisePropertyChanged after setting a field, so bound
 * views read that property again.
 */
using System.ComponentModel;

namespace ZalnoVex
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
