/*
 * Code-behind for a grid of vmAnalisysTemplateList rows that reports edits to its data context.
 * Finishing a cell edit, or choosing a file, passes the grid's selected item to SetEditedCommand.
 * ChooseFileCommand opens a file dialog and writes the chosen path into the TextBlock given as the
 * command parameter.
 */
using System.Linq.Expressions;
using System.Windows.Controls;
using Utilities.MVVM;
using MethodicConstructor.ViewModel;
using Microsoft.Win32;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Логика взаимодействия для viewAnalisysTemplateList.xaml
    /// </summary>
    public partial class viewAnalisysTemplateList : UserControl
    {
        public viewAnalisysTemplateList()
        {
            InitializeComponent();
        }

        private void dgProfiles_CellEditEnding(object sender, Microsoft.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // This runs only when DataContext is a vmAnalisysTemplateList. The row that is
            // reported is the grid's selected item.
            if (this.DataContext is vmAnalisysTemplateList)
            {
                ((vmAnalisysTemplateList)this.DataContext).SetEditedCommand.Execute(dgProfiles.SelectedItem);
            }
        }
        public RelayCommand<TextBlock> ChooseFileCommand
        {
            // Each read builds a new command, which can run only when a TextBlock is passed.
            get { return new RelayCommand<TextBlock>(OnChooseFileExecute, OnChooseFileCanExecute); }
        }

        /// <summary>
        /// Выбор файла ресурса
        /// </summary>
        /// <param name="txt"></param>
        protected void OnChooseFileExecute(TextBlock txt)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // Cancelling the dialog changes nothing and does not report the row as edited.
            if (ofd.ShowDialog() == true)
            {
                txt.Text = ofd.FileName;
               if (this.DataContext is vmAnalisysTemplateList)
               {
                   ((vmAnalisysTemplateList)this.DataContext).SetEditedCommand.Execute(dgProfiles.SelectedItem);
               }
            }
        }
        /// <summary>
        /// Условие выполнения выбора файла ресурса
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        protected bool OnChooseFileCanExecute(TextBlock txt)
        {
            return txt != null;
        }

    }
}
