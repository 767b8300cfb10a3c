/*
 * Code-behind for a login form. It puts the cursor in the login box on load and moves it to the
 * password box on Enter. It copies the typed password into the vmLogin view model, and runs that
 * model's LoginCommand when Enter is pressed in the password box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MethodicCreationLib.ViewModel;


namespace MethodicCreationLib.View
{
    /// <summary>
    /// Логика взаимодействия для viewLogin.xaml
    /// </summary>
    public partial class viewLogin : UserControl
    {
        public viewLogin()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(viewLogin_Loaded);
        }

        private void viewLogin_Loaded(object sender, RoutedEventArgs e)
        {
            tbLogin.Focus();
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so each change is
        /// pushed into the view model by hand.
        /// </summary>
        private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is vmLogin)
            {
                (this.DataContext as vmLogin).Password = pbPassword.Password;
            }
        }

        private void pbPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.DataContext != null && this.DataContext is vmLogin && ((vmLogin)this.DataContext).LoginCommand.CanExecute(null))
                {
                    (this.DataContext as vmLogin).LoginCommand.Execute(null);
                }
            }
        }

        private void tbLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                pbPassword.Focus();
            }
        }
    }
}
