using System;
using System.Windows;

namespace Utilities.Xaml
{
    /// <summary> Работа с ресурсами XAML </summary>
    public static class XamlUtilites
    {
        /// <summary>
        /// Ресурс key из словаря ресурсов dictionaryPath, заданного как "Сборка;component/Путь.xaml"
        /// </summary>
        public static T GetResource<T>(string dictionaryPath, string key)
        {
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("/" + dictionaryPath, UriKind.Relative);
            return (T)dictionary[key];
        }
    }
}
