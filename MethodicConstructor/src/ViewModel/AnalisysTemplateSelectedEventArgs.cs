using System;
using DataAccess.Entities;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Класс, реализующий данные к событию выбора пользователем шаблона проведения анализа.
    /// </summary>
    public class AnalisysTemplateSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Выбранный пользователем шаблон проведения анализа.
        /// </summary>
        public AnalisysTemplate AnalisysTemplate
        {
            get { return analisysTemplate; }
            set { analisysTemplate = value; }
        }
        private AnalisysTemplate analisysTemplate;

        /// <summary>
        /// Stores the chosen template. The list raises the event only after its select command has
        /// checked that the template is not null.
        /// </summary>
        public AnalisysTemplateSelectedEventArgs(AnalisysTemplate profile)
        {
            analisysTemplate = profile;
        }
    }
}
