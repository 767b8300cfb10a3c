using System;
using Utilities.MVVM;

namespace FunctionsManager.Functions
{
    /// <summary> Функция, открывающая рабочую область </summary>
    public class VisualFunction : Function
    {
        private readonly Func<IMultiViewWorkspace> workspaceFactory;

        /// <param name="workspaceFactory"> Создаёт рабочую область функции </param>
        public VisualFunction(Func<IMultiViewWorkspace> workspaceFactory)
        {
            this.workspaceFactory = workspaceFactory;
        }

        /// <summary> Тип рабочей области, которую создаёт функция </summary>
        public Type WorkspaceType { get; set; }

        /// <summary> Создаёт новую рабочую область функции </summary>
        public IMultiViewWorkspace CreateWorkspace()
        {
            return workspaceFactory();
        }
    }
}
