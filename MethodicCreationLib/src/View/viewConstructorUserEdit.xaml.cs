/*
 * Code-behind that keeps two password boxes and a multi-select group list in step with a
 * vmConstructorUserEdit data context by hand. When the data context changes, it copies the
 * passwords and the user's groups into the controls. After that, the PasswordChanged and
 * SelectionChanged handlers copy the user's edits back into the view model. Every handler does
 * nothing when the data context is of another type.
 */
#region

using System.Windows;
using System.Windows.Controls;
using MethodicCreationLib.ViewModel;

#endregion

namespace MethodicCreationLib.View
{
    /// <summary>
    ///   Interaction logic for viewConstructorUserEdit.xaml
    /// </summary>
    public partial class viewConstructorUserEdit : UserControl
    {
        public viewConstructorUserEdit()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                var m = DataContext as vmConstructorUserEdit;
                if (m != null)
                {
                    // Setting Password raises PasswordChanged, which writes the same value
                    // straight back to the view model.
                    pbPassword.Password = m.Password;
                    pbPasswordConfirm.Password = m.PasswordConfirm;

                    // The user's groups are shown selected; copied before the handler is live.
                    lbMethodicGroups.SelectionChanged -= lbMethodicGroups_SelectionChanged;
                    // Cleared first so selections from a previous data context do not remain.
                    lbMethodicGroups.SelectedItems.Clear();
                    foreach (var group in m.SelectedGroups)
                        lbMethodicGroups.SelectedItems.Add(group);
                    lbMethodicGroups.SelectionChanged += lbMethodicGroups_SelectionChanged;
                }
            }
        }

        /// <summary>
        /// ListBox.SelectedItems cannot be bound, so the choice of groups is copied to the view model.
        /// </summary>
        protected void lbMethodicGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var m = DataContext as vmConstructorUserEdit;
            if (m == null)
                return;

            // Items must be MethodicGroup instances, because the typed foreach casts each one.
            foreach (DataAccess.Entities.MethodicGroup group in e.RemovedItems)
                m.SelectedGroups.Remove(group);
            // The Contains check keeps the view model's list free of duplicates when an already
            // listed group is selected again.
            foreach (DataAccess.Entities.MethodicGroup group in e.AddedItems)
                if (!m.SelectedGroups.Contains(group))
                    m.SelectedGroups.Add(group);
        }

        protected void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var m = DataContext as vmConstructorUserEdit;
            if (m != null)
                m.Password = pbPassword.Password;
        }

        protected void pbPasswordConfirm_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var m = DataContext as vmConstructorUserEdit;
            if (m != null)
                m.PasswordConfirm = pbPasswordConfirm.Password;
        }
    }
}
