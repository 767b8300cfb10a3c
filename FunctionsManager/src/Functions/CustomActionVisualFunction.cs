using System;

namespace FunctionsManager.Functions
{
    /// <summary> Функция, выполняющая действие (без рабочей области) </summary>
    public class CustomActionVisualFunction : Function
    {
        private readonly Action customAction;

        public CustomActionVisualFunction(Action customAction)
        {
            this.customAction = customAction;
        }

        /// <summary> Выполняет действие функции </summary>
        public void ExecuteCustomAction()
        {
            customAction();
        }
    }
}
