using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Interaction logic for viewMethodicEdit.xaml
    /// </summary>
    public partial class viewMethodicEdit : UserControl
    {
        public viewMethodicEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the biomaterials and calculated tests that the methodic already has as selected.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.vmMethodicEdit methodicEdit = this.DataContext as ViewModel.vmMethodicEdit;
            if (methodicEdit == null || methodicEdit.Methodic == null)
                return;
            SelectItems(lbBiomaterials, methodicEdit.SelectedBiomaterials);
            if (methodicEdit.Methodic.ResultCalculationFunction != null)
                SelectItems(lbCalculatedTests, methodicEdit.Methodic.ResultCalculationFunction.CalculatedTests);
        }

        private static void SelectItems(ListBox listBox, IList selected)
        {
            foreach (object item in selected)
            {
                if (!listBox.SelectedItems.Contains(item))
                    listBox.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Carries the list selection over into the target collection of the view model.
        /// </summary>
        private static void UpdateSelection(IList target, SelectionChangedEventArgs e)
        {
            if (target == null)
                return;
            foreach (object item in e.RemovedItems)
                target.Remove(item);
            foreach (object item in e.AddedItems)
            {
                if (!target.Contains(item))
                    target.Add(item);
            }
        }

        private void lbBiomaterials_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.vmMethodicEdit methodicEdit = this.DataContext as ViewModel.vmMethodicEdit;
            if (methodicEdit != null)
                UpdateSelection(methodicEdit.SelectedBiomaterials, e);
        }

        private void lbCalculatedTests_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.vmMethodicEdit methodicEdit = this.DataContext as ViewModel.vmMethodicEdit;
            if (methodicEdit != null && methodicEdit.Methodic != null && methodicEdit.Methodic.ResultCalculationFunction != null)
                UpdateSelection(methodicEdit.Methodic.ResultCalculationFunction.CalculatedTests, e);
        }

        /// <summary>
        /// Обработчик, срабатывающий при отметке галочки использования функции обработки данных.
        /// </summary>
        private void cboxUseFun_Checked(object sender, RoutedEventArgs e)
        {
            // Checked shows the first tab, which holds the function results grid. Unchecked shows
            // the second tab.
            tabResultsProc.SelectedIndex = 0;
        }

        /// <summary>
        /// Обработчик, срабатывающий при снятии галочки использования функции обработки данных.
        /// </summary>
        private void cboxUseFun_Unchecked(object sender, RoutedEventArgs e)
        {
            tabResultsProc.SelectedIndex = 1;
        }

         /// <summary>
        /// Обработчик, срабатывающий при выборе пользователем файла шаблона печати.
        /// </summary>
        private void btnSelectPrintTemplate_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            bool? result = dlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                ViewModel.vmMethodicEdit methodicEdit =
                    this.DataContext as ViewModel.vmMethodicEdit;
                // The file name is written only when the DataContext is a vmMethodicEdit; the text
                // box passes it on to PrintTemplate.Name through its binding.
                if (methodicEdit != null)
                {
                    this.txtPrintTemplate.Text = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Создание новой вкладки для входной матрицы.
        /// </summary>
        private void btnAddSampleMatrix_Click(object sender, RoutedEventArgs e)
        {
            // Index Count is one past the last tab. With 3 tabs it is 3. The handler adds no item
            // itself.
            this.tabSampleMatrixes.SelectedIndex = this.tabSampleMatrixes.Items.Count;
        }

        /// <summary>
        /// Создание новой вкладки для выходной матрицы.
        /// </summary>
        private void btnAddReagentMatrix_Click(object sender, RoutedEventArgs e)
        {
            this.tabReagentMatrixes.SelectedIndex = this.tabReagentMatrixes.Items.Count;
        }

        /// <summary>
        /// Создание новой вкладки для графика.
        /// </summary>
        private void btnAddGraph_Click(object sender, RoutedEventArgs e)
        {
            this.tabGraphs.SelectedIndex = this.tabGraphs.Items.Count;
        }
    }

    #region ListBoxItemWidthConverter (класс)

    /// <summary>
    /// Конвертер, возвращающий ширину, на 6 пикселей меньшую исходной.
    /// </summary>
    public class ListBoxItemWidthConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Уменьшает переданную ширину на 6 пикселей.
        /// </summary>
        /// <param name="value">Текущая ширина вкладки.</param>
        /// <param name="targetType">Целевой тип, к которому конвертируем объекты.</param>
        /// <param name="parameter">Не используется.</param>
        /// <param name="culture">Культура.</param>
        /// <returns>Ширина контейнера `TabItem`.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes the value as a double, so any other type throws InvalidCastException. A
            // width of 120 gives 114.
            return (double)(value) - 6;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only. A binding that writes back through this converter throws.
            throw new NotSupportedException();
        }
    }
    #endregion ListBoxItemWidthConverter
}
