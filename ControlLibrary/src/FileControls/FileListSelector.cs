/*
 * Lets the user pick files and lists them beside the buttons. A pick is either every file directly
 * inside one folder or a multi-selection from a file dialog. Each pick, and Clear, assigns a new
 * list to FileNames instead of changing the old one. The list box is bound to the property, and
 * changing the items of a List<string> in place would not refresh it. Because the property binds
 * two-way by default, a bound source receives each new list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ControlLibrary.FileControls
{
    /// <summary>
    /// Выбор списка файлов: все файлы папки или выбранные файлы; FileNames получает новый список при каждом выборе.
    /// </summary>
    public class FileListSelector : UserControl
    {
        /// <summary>
        /// Defaults to null, so the list box is empty until the first pick or Clear.
        /// </summary>
        public static readonly DependencyProperty FileNamesProperty =
            DependencyProperty.Register("FileNames", typeof(List<string>), typeof(FileListSelector),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary> Стиль кнопки выбора папки </summary>
        public static Style SelectFolderButtonStyle { get; set; }

        /// <summary> Стиль кнопки выбора файлов </summary>
        public static Style SelectFilesButtonStyle { get; set; }

        /// <summary> Стиль кнопки очистки списка </summary>
        public static Style ClearButtonStyle { get; set; }

        public FileListSelector()
        {
            // The button styles are static and read here, so they must be set before the control
            // is created.
            Button selectFolder = new Button { Content = "Папка...", Style = SelectFolderButtonStyle };
            selectFolder.Click += delegate { SelectFolder(); };
            Button selectFiles = new Button { Content = "Файлы...", Style = SelectFilesButtonStyle };
            selectFiles.Click += delegate { SelectFiles(); };
            Button clear = new Button { Content = "Очистить", Style = ClearButtonStyle };
            // Clear assigns an empty list, not null.
            clear.Click += delegate { FileNames = new List<string>(); };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(selectFolder);
            buttons.Children.Add(selectFiles);
            buttons.Children.Add(clear);
            DockPanel.SetDock(buttons, Dock.Right);

            ListBox list = new ListBox();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("FileNames") { Source = this });

            DockPanel panel = new DockPanel();
            panel.Children.Add(buttons);
            // The buttons are docked right and added first; the list is the last child, so it
            // fills the remaining space.
            panel.Children.Add(list);
            Content = panel;
        }

        /// <summary> Выбранные файлы </summary>
        public List<string> FileNames
        {
            get { return (List<string>)GetValue(FileNamesProperty); }
            set { SetValue(FileNamesProperty, value); }
        }

        private void SelectFolder()
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    FileNames = Directory.GetFiles(dialog.SelectedPath).ToList();
            }
        }

        private void SelectFiles()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = true };
            // ShowDialog returns a nullable bool; only an explicit true replaces the list.
            if (dialog.ShowDialog() == true)
                FileNames = dialog.FileNames.ToList();
        }
    }
}
