using System.Windows;
using Utilities.MVVM;

namespace ControlLibrary.Popups.EditBoxes
{
    /// <summary> Режим правки текста </summary>
    public enum EditBoxMode
    {
        /// <summary> Простая строка </summary>
        String,
        /// <summary> Текст на двух языках </summary>
        LocalizeText
    }

    /// <summary> Диалог правки текста; TView - представление, DataContext которого - этот объект </summary>
    public class EditBoxBase<TView> : ViewModelBase where TView : FrameworkElement, new()
    {
        private string text;
        private string description;

        /// <summary> Пояснение к тексту </summary>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary> Режим правки </summary>
        public EditBoxMode EditBoxMode { get; set; }

        /// <summary> Текст </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary> Показывает диалог; true - правка подтверждена </summary>
        public bool Show(string title)
        {
            TView view = new TView();
            view.DataContext = this;
            return OkCancelView.ShowDialog(title, view);
        }

        /// <summary> Показывает диалог правки текста; возвращает введённый текст или null при отмене </summary>
        public static string Show(string title, string description, EditBoxMode mode, string text)
        {
            EditBoxBase<TView> box = new EditBoxBase<TView> { Description = description, EditBoxMode = mode, Text = text };
            return box.Show(title) ? box.Text : null;
        }
    }
}
