using System;
using System.Windows.Input;

namespace Utilities.MVVM
{
    /// <summary> Модель представления рабочей области, которую можно закрыть </summary>
    public abstract class WorkspaceViewModel : ViewModelBase
    {
        private ICommand closeCommand;

        /// <summary> Команда закрытия: поднимает событие RequestClose </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (closeCommand == null)
                    closeCommand = new ObjectRelayCommand(o => OnRequestClose());
                return closeCommand;
            }
        }

        public event EventHandler RequestClose;

        protected void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
