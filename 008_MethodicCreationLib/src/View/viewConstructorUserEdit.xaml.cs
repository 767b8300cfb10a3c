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

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so the passwords
        /// are copied by hand whenever the DataContext changes.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                var m = DataContext as vmConstructorUserEdit;
                // Only a vmConstructorUserEdit context is synced; any other DataContext leaves
                // both boxes as they are.
                if (m != null)
                {
                    pbPassword.Password = m.Password;
                    pbPasswordConfirm.Password = m.PasswordConfirm;
                }
            }
        }

        /// <summary>
        /// Typed input reaches the view model only while DataContext is a vmConstructorUserEdit;
        /// otherwise it is dropped.
        /// </summary>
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
