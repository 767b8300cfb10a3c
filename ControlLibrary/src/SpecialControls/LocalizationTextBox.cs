/*
 * Shows the two language variants of one text as two stacked text boxes. Setting
 * LocalizePropertyPath runs a change callback. The callback binds the upper box to the path plus
 * "1" and the lower box to the path plus "2". Both bindings are two-way and resolve against the
 * control's inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ControlLibrary.SpecialControls
{
    /// <summary>
    /// Редактор текста на двух языках: LocalizePropertyPath - путь к свойству без номера языка,
    /// первое поле привязано к пути + "1", второе - к пути + "2" (например, Name1 и Name2).
    /// </summary>
    public class LocalizationTextBox : UserControl
    {
        /// <summary>
        /// The default is null, so no binding exists until a path is assigned, and the callback
        /// runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty LocalizePropertyPathProperty =
            DependencyProperty.Register("LocalizePropertyPath", typeof(string), typeof(LocalizationTextBox),
                                        new PropertyMetadata(null, OnLocalizePropertyPathChanged));

        private readonly TextBox text1 = new TextBox();
        private readonly TextBox text2 = new TextBox();

        public LocalizationTextBox()
        {
            // The panel stacks the boxes vertically, so the "1" variant is shown above the "2"
            // variant.
            StackPanel panel = new StackPanel();
            panel.Children.Add(text1);
            panel.Children.Add(text2);
            Content = panel;
        }

        /// <summary> Путь к свойству без номера языка </summary>
        public string LocalizePropertyPath
        {
            get { return (string)GetValue(LocalizePropertyPathProperty); }
            set { SetValue(LocalizePropertyPathProperty, value); }
        }

        private static void OnLocalizePropertyPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LocalizationTextBox box = (LocalizationTextBox)d;
            string path = (string)e.NewValue;
            // For the path "Name" this binds Name1 and Name2. The PropertyChanged trigger pushes
            // every keystroke to the source, and a later path replaces both bindings.
            box.text1.SetBinding(TextBox.TextProperty, new Binding(path + "1") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            box.text2.SetBinding(TextBox.TextProperty, new Binding(path + "2") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }
    }
}
