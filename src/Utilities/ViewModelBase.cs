/*
 * Base of the view models: raises PropertyChanged for one property by name, or for all of them
 * at once when a view is shown again or the study behind it changes.
 */
using System.ComponentModel;

namespace ForcePlatform.Utilities
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// An empty property name tells the bindings that every property has changed.
        /// </summary>
        public void TriggerAllProperties()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
