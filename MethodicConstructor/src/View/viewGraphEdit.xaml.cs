/*
 * Code-behind for the graph editor. Clicking a coloured Border opens the application's shared
 * Windows Forms colour dialog, preset to the border's current colour. The chosen colour is written
 * back into the border's brush. Two one-way converters shift a double left by a fixed offset for
 * line-end bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ControlLibrary.DataGridExtensions.DataGridFilters;
using System.Windows.Threading;
using DataAccess;
using DataAccess.Entities;
using Microsoft.Windows.Controls;

using System.Windows.Media;
using System.Windows.Data;
using Utilities.DataVirtualization;


using System.Windows.Media.Effects;
using MethodicConstructor.ViewModel;
using System.Windows.Media.Animation;
using CommonLib;
using System.Windows.Input;


namespace MethodicConstructor.View
{
    public partial class viewGraphEdit : UserControl
    {
        public viewGraphEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses e.Source, so the handler acts only when the reported source is the Border itself.
        /// If the source is a child element, nothing happens.
        /// </summary>
        private void brdColor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border b = e.Source as Border;

                if (b != null)
                {
                    SolidColorBrush bsh = b.Background as SolidColorBrush;
                    // When the background is not a SolidColorBrush, the dialog still opens with
                    // whatever colour it last held, and the choice is discarded.
                    if (bsh != null)
                    {
                        App.AppColorDialog.Color = System.Drawing.Color.FromArgb(
                            bsh.Color.A,
                            bsh.Color.R,
                            bsh.Color.G,
                            bsh.Color.B);
                    }

                    if (App.AppColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (bsh != null)
                        {
                            // Copies the colour channel by channel between the System.Drawing and
                            // WPF colour types. The existing brush instance is modified, so every
                            // element that shares that brush changes too.
                            bsh.Color = Color.FromArgb(
                                App.AppColorDialog.Color.A,
                                App.AppColorDialog.Color.R,
                                App.AppColorDialog.Color.G,
                                App.AppColorDialog.Color.B);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is handed to a new UnknownException and not rethrown, so no
                // failure leaves the mouse handler.
                new UnknownException(ex);
            }
        }
    }

    public class LineX2Converter : IValueConverter
    {
        /// <summary>
        /// Subtracts 20 from a double, for example 150 becomes 130. Any other input, including
        /// null, yields 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
                return (double)value - 20;
            return 0;
        }

        /// <summary>
        /// The converter is one-way, so it only works in bindings that never write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class LineX2EditingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same as LineX2Converter but with an offset of 30, for example 100 becomes 70.
            if (value is double)
                return (double)value - 30;
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
