/*
 * Builds the columns of the matrix grid in code from a vmReagentMatrixEdit data context, and
 * handles the view's lists, expanders and error-comment button. When DataContext changes, the view
 * moves its PropertyChanged subscription to the new view model. Each "Matrix" notification clears
 * dgMatrix and adds one read-only text column per clause column, then one template column per
 * result column. Each column binds by index into the row's RecordSrcValues or RecordResValues. A
 * result cell shows its test value, an IsError check box and a button that edits the two error
 * comments, which ErrorMessageConverter also turns into the cell's tooltip.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Windows.Controls;
using DataGridTextColumn = Microsoft.Windows.Controls.DataGridTextColumn;
using DataGridTemplateColumn = Microsoft.Windows.Controls.DataGridTemplateColumn;
using MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox;
using MethodicConstructor.ViewModel.MatrixEdit;
using MethodicDescriptionLib;
using DataAccess.Entities;
using DataAccess.Providers;
using DeviceDriverLib;
using Utilities;
using Utilities.MVVM;
using CommonLib;
using ResourceLibrary;
namespace MethodicConstructor.View.MatrixEdit
{
    /// <summary>
    /// Логика взаимодействия для viewMatrixEdit.xaml
    /// </summary>
    public partial class viewMatrixEdit : UserControl
    {
        /// <summary>
        /// The view model currently attached as DataContext, or null when DataContext is not a
        /// vmReagentMatrixEdit; it is kept so its handler can be detached when DataContext changes.
        /// </summary>
        protected vmReagentMatrixEdit _vmReagent = null;
        public viewMatrixEdit()
        {
            InitializeComponent();
        }
 
        #region Переопределенные методы
        /// <summary>
        /// Keeps a single subscription to the current view model: the old handler is removed before
        /// a new one is added, so a replaced view model no longer drives this grid.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == DataContextProperty)
            {
                if (_vmReagent != null)
                    ((ViewModelBase)_vmReagent).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
                // The as-cast gives null for any other DataContext type, which leaves the view
                // unsubscribed and makes the handlers below do nothing.
                _vmReagent = this.DataContext as vmReagentMatrixEdit;
                if (_vmReagent != null)
                {
                    ((ViewModelBase)_vmReagent).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vm_PropertyChanged);
                    // The view model fills its matrix before the view exists: build the columns for it now.
                    if (_vmReagent.Matrix != null)
                        vm_PropertyChanged(_vmReagent, new System.ComponentModel.PropertyChangedEventArgs("Matrix"));
                }
            }
        }
        #endregion
        #region Обработчики событий
        /// <summary>
        /// Обработка событий модели
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property names are ignored; only a Matrix change rebuilds the columns.
            if (e.PropertyName == "Matrix")
            {
                if (_vmReagent != null)
                {
                    // A matrix whose Id is zero or less opens the main-properties expander. A null
                    // matrix skips this step, but the columns are still rebuilt from the column
                    // lists.
                    if (_vmReagent.Matrix != null && _vmReagent.Matrix.Id <= 0)
                    {
                        expMainProps.IsExpanded = true;
                    }

                    // Clearing first makes each rebuild replace the columns instead of appending a
                    // second set.
                    dgMatrix.Columns.Clear();
                    foreach (var column in _vmReagent.MatrixClauseColumns)
                    {
                        DataGridTextColumn col = new DataGridTextColumn();
                        // Cells bind through the column's Index into the row's list, so a column
                        // with Index 2 shows RecordSrcValues[2].ClauseValue of each row.
                        col.Binding = new Binding(string.Format("RecordSrcValues[{0}].ClauseValue", column.Index));
                        // A non-enum clause column takes the ClauseColumnHT template from this
                        // view's resources and uses the column object itself as header, so the
                        // template binds to the column. An enum column shows only its name as
                        // plain text.
                        if (!column.IsEnum)
                        {
                            col.HeaderTemplate = this.Resources["ClauseColumnHT"] as DataTemplate;
                            col.Header = column;
                        }
                        else
                            col.Header = column.Name;
                        // Clause values cannot be edited in the grid; only the result columns
                        // below accept edits.
                        col.IsReadOnly = true;
                        dgMatrix.Columns.Add(col);
                    }
                    // A single converter instance serves the tooltips of every result column.
                    IMultiValueConverter errorMessageConverter = new ErrorMessageConverter();
                    foreach (var column in _vmReagent.MatrixResultColumns)
                    {
                        DataGridTemplateColumn col = new DataGridTemplateColumn();
                        col.Header = column.Name;
                        // A result column with no description, or whose description has no test,
                        // gets no cell templates, only its header.
                        if (column.ColumnDescription != null)
                        {
                            if (column.ColumnDescription.Test != null)
                            {
                                DataTemplate cellEdit = new DataTemplate();
                                DataTemplate cell = new DataTemplate();

                                // The display template is a DockPanel that holds the comment
                                // button, the error check box and the value view.
                                cell.VisualTree = new FrameworkElementFactory(typeof(DockPanel));

                                Binding errMesBinding = new Binding(string.Format("RecordResValues[{0}].ErrorComment1", column.Index));
                                errMesBinding.Mode = BindingMode.OneWay;
                                errMesBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                                // The tooltip combines ErrorComment1 and ErrorComment2 of the same
                                // result value. Both bindings are one-way, so the tooltip follows
                                // changes to either comment.
                                MultiBinding mb = new MultiBinding();
                                mb.Bindings.Add(errMesBinding);
                                errMesBinding = new Binding(string.Format("RecordResValues[{0}].ErrorComment2", column.Index));
                                errMesBinding.Mode = BindingMode.OneWay;
                                errMesBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                mb.Bindings.Add(errMesBinding);
                                mb.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                mb.Mode = BindingMode.OneWay;
                                mb.Converter = errorMessageConverter;

                                FrameworkElementFactory valCell;
                                // An Enum test shows TestValue1 as a single text. Every other test
                                // type shows TestValue1 in green, a bold " / ", and TestValue2 in
                                // blue, side by side.
                                if (column.ColumnDescription.Test.TestType == E_ValueType.Enum)
                                {
                                    valCell = new FrameworkElementFactory(typeof(TextBlock));
                                    var testValBinding = new Binding(string.Format("RecordResValues[{0}].TestValue1", column.Index));
                                    testValBinding.Mode = BindingMode.OneWay;
                                    testValBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                    valCell.SetBinding(TextBlock.TextProperty, testValBinding);
                                    valCell.SetBinding(TextBlock.ToolTipProperty, mb);
                                }
                                else
                                {
                                    valCell = new FrameworkElementFactory(typeof(StackPanel));
                                    valCell.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

                                    FrameworkElementFactory plusElement = new FrameworkElementFactory(typeof(TextBlock));
                                    plusElement.SetBinding(TextBlock.TextProperty, new Binding(string.Format("RecordResValues[{0}].TestValue1", column.Index)));
                                    plusElement.SetValue(TextBlock.ForegroundProperty, Brushes.Green);
                                    plusElement.SetBinding(TextBlock.ToolTipProperty, mb);
                                    valCell.AppendChild(plusElement);

                                    plusElement = new FrameworkElementFactory(typeof(TextBlock));
                                    plusElement.SetValue(TextBlock.TextProperty, " / ");
                                    plusElement.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                                    plusElement.SetBinding(TextBlock.ToolTipProperty, mb);
                                    valCell.AppendChild(plusElement);

                                    plusElement = new FrameworkElementFactory(typeof(TextBlock));
                                    plusElement.SetBinding(TextBlock.TextProperty, new Binding(string.Format("RecordResValues[{0}].TestValue2", column.Index)));
                                    plusElement.SetValue(TextBlock.ForegroundProperty, Brushes.Blue);
                                    plusElement.SetBinding(TextBlock.ToolTipProperty, mb);
                                    valCell.AppendChild(plusElement);
                                    // TextBlock.ToolTipProperty is the shared FrameworkElement
                                    // property, so it also applies to the StackPanel. Hovering any
                                    // part of the value, including the gaps, shows the error
                                    // comments.
                                    valCell.SetBinding(TextBlock.ToolTipProperty, mb);
                                }
                                // StackPanel.MarginProperty is the shared FrameworkElement margin,
                                // so it applies whether valCell is a TextBlock or a StackPanel.
                                valCell.SetValue(StackPanel.MarginProperty, new Thickness(1));

                                // The check box writes IsError back to the result value as soon as
                                // it is toggled.
                                FrameworkElementFactory isErrorCell = new FrameworkElementFactory(typeof(CheckBox));
                                Binding errBinding = new Binding(string.Format("RecordResValues[{0}].IsError", column.Index));
                                errBinding.Mode = BindingMode.TwoWay;
                                errBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                isErrorCell.SetBinding(CheckBox.IsCheckedProperty, errBinding);
                                isErrorCell.SetValue(DockPanel.DockProperty, Dock.Right);
                                isErrorCell.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                                isErrorCell.SetValue(MarginProperty, new Thickness(1));


                                FrameworkElementFactory btnCell = new FrameworkElementFactory(typeof(Button));
                                // The button's content is the whole result value object, which
                                // btnErrorCommentEdit_Click reads back from Content. The content
                                // template only draws " * ", so the object itself is never
                                // displayed.
                                Binding btnAnswerBinding = new Binding(string.Format("RecordResValues[{0}]", column.Index));
                                btnAnswerBinding.Mode = BindingMode.OneWay;
                                btnAnswerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                btnCell.SetBinding(ContentProperty, btnAnswerBinding);
                                btnCell.SetBinding(ToolTipProperty, mb);
                                DataTemplate btnCellTemplate = new DataTemplate();
                                btnCellTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
                                btnCellTemplate.VisualTree.SetValue(TextBlock.TextProperty, " * ");
                                btnCell.SetValue(ContentTemplateProperty, btnCellTemplate);
                                btnCell.SetValue(DockPanel.DockProperty, Dock.Right);
                                // The handler is attached through the factory, so the generated
                                // button in every row calls btnErrorCommentEdit_Click.
                                btnCell.AddHandler(Button.ClickEvent, new System.Windows.RoutedEventHandler(btnErrorCommentEdit_Click));
                                btnCell.SetValue(MarginProperty, new Thickness(1));
                                errBinding = new Binding(string.Format("RecordResValues[{0}].IsError", column.Index));
                                errBinding.Mode = BindingMode.TwoWay;
                                errBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                // The button is enabled only while IsError of the same result
                                // value is true, so comments can be edited only for values marked
                                // as errors.
                                btnCell.SetBinding(IsEnabledProperty, errBinding);

                                // The order matters. The two right-docked children stack inward
                                // from the right edge in the order they are added, so the button
                                // sits rightmost with the check box to its left. valCell is added
                                // last and fills the remaining space, because a DockPanel
                                // stretches its last child by default.
                                cell.VisualTree.AppendChild(btnCell);
                                cell.VisualTree.AppendChild(isErrorCell);
                                cell.VisualTree.AppendChild(valCell);

                                // Only String and Enum tests get an editor. Other test types keep an
                                // empty editing template.
                                switch (column.ColumnDescription.Test.TestType)
                                {
                                    case E_ValueType.String:
                                        // A String test is edited in a LocalizationTextBox that
                                        // receives the TestValue path as a plain string rather
                                        // than a binding, for example
                                        // "RecordResValues[1].TestValue" for Index 1.
                                        cellEdit.VisualTree = new FrameworkElementFactory(typeof(ControlLibrary.SpecialControls.LocalizationTextBox));
                                        cellEdit.VisualTree.SetValue(ControlLibrary.SpecialControls.LocalizationTextBox.LocalizePropertyPathProperty, string.Format("RecordResValues[{0}].TestValue", column.Index));
                                        break;
                                    case E_ValueType.Enum:
                                        cellEdit.VisualTree = new FrameworkElementFactory(typeof(ComboBox));
                                        // An Enum test is edited in a combo box that lists the
                                        // test's AvailableValues and displays their Value1 member.
                                        var binding = new Binding(string.Format("RecordResValues[{0}].MatrixResultColumn.Test.AvailableValues", column.Index));
                                        cellEdit.VisualTree.SetBinding(ComboBox.ItemsSourceProperty, binding);
                                        cellEdit.VisualTree.SetValue(ComboBox.DisplayMemberPathProperty, "Value1");
                                        // SelectedItem binds two-way by default, so choosing an
                                        // entry writes it into the row's AvailableValue.
                                        binding = new Binding(string.Format("RecordResValues[{0}].AvailableValue", column.Index));
                                        cellEdit.VisualTree.SetBinding(ComboBox.SelectedItemProperty, binding);
                                        break;
                                }
                                col.CellEditingTemplate = cellEdit;
                                col.CellTemplate = cell;
                            }
                        }
                        // Every result column is marked editable. One without a test has no
                        // editing template.
                        col.IsReadOnly = false;
                        dgMatrix.Columns.Add(col);
                    }
                }
            }
        }
        /// <summary>
        /// Markup for a header template: a grid of three rows and two columns holding a wrapping
        /// text bound to the header, then two labelled text boxes 70 wide.
        /// </summary>
        protected static string srcHeaderTemplateXaml = @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""><Grid><Grid.RowDefinitions><RowDefinition Height=""Auto"" /><RowDefinition Height=""Auto"" /><RowDefinition Height=""Auto"" /></Grid.RowDefinitions><Grid.ColumnDefinitions><ColumnDefinition Width=""Auto"" /><ColumnDefinition Width=""Auto"" /></Grid.ColumnDefinitions><TextBlock Grid.Column=""0"" Grid.Row=""0"" Grid.ColumnSpan=""2"" TextWrapping=""Wrap"" Text=""{Binding}"" /><TextBlock Grid.Column=""0"" Grid.Row=""1"" Text=""Порог +"" /><TextBlock Grid.Column=""0"" Grid.Row=""2"" Text=""Порог -"" /><TextBox Grid.Column=""1"" Grid.Row=""1"" Width=""70"" /><TextBox Grid.Column=""1"" Grid.Row=""2"" Width=""70"" /></Grid></DataTemplate>";

        #endregion
        /// <summary>
        /// Moves the double-clicked candidate test into the matrix.
        /// </summary>
        private void lbBiomaterialTests_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MatrixBiomaterialTestDescription test = lbBiomaterialTests.SelectedItem as MatrixBiomaterialTestDescription;
            // Nothing happens if no test is selected or there is no view model or matrix.
            if (_vmReagent == null || _vmReagent.Matrix == null || test == null)
                return;
            _vmReagent.BiomaterialTestsForChoose.Remove(test);
            _vmReagent.Matrix.BiomaterialTests.Add(test);
        }

        /// <summary>
        /// Moves the double-clicked matrix test back to the candidates.
        /// </summary>
        private void lbMatrixTests_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MatrixBiomaterialTestDescription test = lbMatrixTests.SelectedItem as MatrixBiomaterialTestDescription;
            if (_vmReagent == null || _vmReagent.Matrix == null || test == null)
                return;
            _vmReagent.Matrix.BiomaterialTests.Remove(test);
            _vmReagent.BiomaterialTestsForChoose.Add(test);
        }

        /// <summary>
        /// The splitter is shown while the main-properties expander is open so the row can be
        /// resized, and hidden again when it collapses.
        /// </summary>
        private void expMainProps_Expanded(object sender, RoutedEventArgs e)
        {
            splitMainProps.Visibility = Visibility.Visible;
        }

        private void expMainProps_Collapsed(object sender, RoutedEventArgs e)
        {
            // Resetting the height to Auto lets the row shrink to fit the collapsed expander
            // instead of keeping an explicit height.
            rowMainProps.Height = GridLength.Auto;
            splitMainProps.Visibility = Visibility.Collapsed;
        }

        private void expAutoFillParams_Expanded(object sender, RoutedEventArgs e)
        {
            splitAutoFillParams.Visibility = Visibility.Visible;
        }

        private void expAutoFillParams_Collapsed(object sender, RoutedEventArgs e)
        {
            rowAutoFillParams.Height = GridLength.Auto;
            splitAutoFillParams.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Unchecking auto-fill shrinks the auto-fill row to its content, as collapsing its
        /// expander does.
        /// </summary>
        private void cboxUseAutoFill_Unchecked(object sender, RoutedEventArgs e)
        {
            rowAutoFillParams.Height = GridLength.Auto;
        }

        /// <summary>
        /// Opens the comment dialog for the result value carried in the clicked button's Content. A
        /// sender that is not a Button, or Content of any other type, is ignored.
        /// </summary>
        private void btnErrorCommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                ResultInterpretationMatrixResultValueDescription resVal = btn.Content as ResultInterpretationMatrixResultValueDescription;
                if (resVal != null)
                {
                    ErrorMessageEditBox.ErrorMessageEditBox evm = new ErrorMessageEditBox.ErrorMessageEditBox();
                    evm.Description = "Введите комментарий к ошибке";
                    evm.EditBoxMode = ControlLibrary.Popups.EditBoxes.EditBoxMode.LocalizeText;
                    // The dialog starts with both current comments filled in.
                    evm.Text = resVal.ErrorComment1;
                    evm.Text2 = resVal.ErrorComment2;
                    // The comments are written back only when Show returns true; otherwise the
                    // result value keeps its old comments.
                    if (evm.Show("Комментарий к ошибке"))
                    {
                        resVal.ErrorComment1 = evm.Text;
                        resVal.ErrorComment2 = evm.Text2;
                    }
                }
            }
        }

        /// <summary>
        /// Checking auto-fill expands the auto-fill parameters expander.
        /// </summary>
        private void cboxUseAutoFill_Checked(object sender, RoutedEventArgs e)
        {
            expAutoFillParams.IsExpanded = true;
        }

    }

    /// <summary>
    /// Formats the two error comments as the tooltip text of a result cell.
    /// </summary>
    public class ErrorMessageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values give two labelled lines. For example, "A" and "B" give the first
            // label with A, a newline, the second label with B, and a final newline. Any other
            // count gives null, so no tooltip text is shown.
            if (values.Length == 2)
            {
                return string.Format("Основной язык: {0}\nДополнительный язык: {1}\n", values[0], values[1]);
            }
            else return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            // The tooltip bindings are one-way, so converting back is not supported and throws.
            throw new System.NotSupportedException();
        }
    }

}
