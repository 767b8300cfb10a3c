/*
 * Code-behind for a reagent series view that forwards a routed command's Executed event to the
 * view model's PrintSerieDoc.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MethodicCreationLib.ViewModel;
using DataAccess.Entities;

namespace MethodicCreationLib.View
{
    /// <summary>
    /// Interaction logic for viewReagentSeries.xaml
    /// </summary>
    public partial class viewReagentSeries : UserControl
    {
        public viewReagentSeries()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires the DataContext to be a vmReagentSeries; any other type makes the cast throw.
        /// </summary>
        private void PrintSerieDocs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((vmReagentSeries)this.DataContext).PrintSerieDoc();
        }
    }
}
