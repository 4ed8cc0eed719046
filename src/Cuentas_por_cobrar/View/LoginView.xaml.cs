/*
 * Code-behind of the login window; its only work is putting the cursor in the username box once
 * the window has loaded.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class LoginView : ControlBarWindow
    {
        public LoginView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbxUsername.Focus();
        }
    }
}
