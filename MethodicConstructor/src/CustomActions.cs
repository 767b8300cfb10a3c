using Utilities.MVVM;

namespace MethodicConstructor
{
    /// <summary>
    /// Хранит задачи, реализуемые ядром расширения.
    /// </summary>
    public static class CustomActions
    {
        /// <summary>
        /// Действие, реализующее добавление новой методики.
        /// </summary>
        public static void AddMethodic()
        {
            // Each call opens a new editor workspace for a new, empty methodic.
            App.MainViewModel.AddActiveWorkspace(new ViewModel.vmMethodicEdit(new DataAccess.Entities.Methodic()));            
        }

        /// <summary>
        /// Действие, реализующее импорт методики.
        /// </summary>
        public static void ImportMethodic()
        {
            MethodicCreationLib.MethodicExchange.MethodicImport.ImportMethodic();
        }

        /// <summary>
        /// Действие, реализующее добавление  шаблона проведения анализа.
        /// </summary>
        public static void AddAnalisysTemplate()
        {
            // An open list workspace is reused, so repeated calls don't open a second list. A new
            // one is created only when none exists.
            ViewModel.vmAnalisysTemplateList lst = App.MainViewModel.GetWorkspace<ViewModel.vmAnalisysTemplateList>();
            if (lst == null)
            {
                lst = new ViewModel.vmAnalisysTemplateList();
                App.MainViewModel.AddActiveWorkspace(lst);
            }
            else
            {
                App.MainViewModel.SetActiveWorkspace(lst);
            }
            // Import runs on the reused or new list and replaces its content with the editor.
            lst.ImportAnalisysTemplateCommand.Execute(null);
        }        
    }
}
