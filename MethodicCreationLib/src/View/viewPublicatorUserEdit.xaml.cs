/*
 * Code-behind that keeps two password boxes in step with a vmUserRecordEdit data context for this
 * view. When the data context changes, it copies both stored passwords into the boxes, and each
 * PasswordChanged handler copies the typed value back. The handlers do nothing when the data
 * context is of another type.
 */
#region

using System.Windows;
using System.Windows.Controls;
using MethodicCreationLib.ViewModel;

#endregion

namespace MethodicCreationLib.View
{
    /// <summary>
    ///   Interaction logic for viewPublicatorUserEdit.xaml
    /// </summary>
    public partial class viewPublicatorUserEdit : UserControl
    {
        public viewPublicatorUserEdit()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                var m = DataContext as vmUserRecordEdit<viewPublicatorUserEdit>;
                if (m != null)
                {
                    // Setting Password raises PasswordChanged, so each value is written back to
                    // the view model unchanged.
                    pbPassword.Password = m.Password;
                    pbPasswordConfirm.Password = m.PasswordConfirm;
                }
            }
        }

        protected void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var m = DataContext as vmUserRecordEdit<viewPublicatorUserEdit>;
            if (m != null)
                m.Password = pbPassword.Password;
        }

        protected void pbPasswordConfirm_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var m = DataContext as vmUserRecordEdit<viewPublicatorUserEdit>;
            if (m != null)
                m.PasswordConfirm = pbPasswordConfirm.Password;
        }
    }
}
