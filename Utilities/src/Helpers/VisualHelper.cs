using System.Windows;
using System.Windows.Media;

namespace Utilities.Helpers
{
    /// <summary> Помощь в работе с визуальным деревом </summary>
    public static class VisualHelper
    {
        /// <summary> Ближайший элемент типа T, начиная с самого элемента и вверх по визуальному дереву; null, если такого нет </summary>
        public static T GetVisualParent<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
                element = VisualTreeHelper.GetParent(element);
            return (T)element;
        }
    }
}
