/*
 * Base for the description classes: derived setters call NotifyPropertyChanged, which raises
 * PropertyChanged and sets a dirty flag with no value comparison, and the flag stays set until
 * ResetToNonChanged clears it.
 */
using System.ComponentModel;

namespace MethodicDescriptionLib
{
    public class DescriptionBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isChanged = false;
        public bool IsChanged { get { return isChanged; } }

        protected void NotifyPropertyChanged(string propertyName) 
        {
            isChanged = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public virtual void ResetToNonChanged() 
        {
            isChanged = false;
        }
      
    }
}
