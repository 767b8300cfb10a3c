using System;
using DataAccess.Entities;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Класс, реализующий данные к событию сохранения методики.
    /// </summary>
    public class MethodicSavedEventArgs: EventArgs
    {
        /// <summary>
        /// Методика, которая была только что сохранена в базе данных.
        /// </summary>
        public Methodic SavedMethodic
        {
            get { return savedMethodic; }
            set { savedMethodic = value; }
        }
        private Methodic savedMethodic;

        /// <summary>
        /// Holds the methodic that was just stored. The value is kept as passed, with no null
        /// check.
        /// </summary>
        public MethodicSavedEventArgs(Methodic methodic)
        {
            SavedMethodic = methodic;
        }
    }
}
