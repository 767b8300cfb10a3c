using System.Collections.Generic;

namespace FunctionsManager.Functions
{
    /// <summary> Реестр функций программы по их системным именам </summary>
    public static class FunctionManager
    {
        private static readonly Dictionary<string, Function> functions = new Dictionary<string, Function>();

        /// <summary> Регистрирует функцию под её системным именем </summary>
        public static void Register(Function function)
        {
            functions[function.SystemName] = function;
        }

        /// <summary> Функция с заданным системным именем; null, если такая не зарегистрирована </summary>
        public static Function GetFunction(string systemName)
        {
            Function function;
            functions.TryGetValue(systemName, out function);
            return function;
        }
    }
}
