/*
 * Wraps a PasswordBox in a user control and exposes its content as a bindable SecureString
 * Password dependency property, so bound view models receive the password without a plain string.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Cuentas_por_cobrar.Resources.CustomControls
{
    public partial class CustomLoginPasswordBox : UserControl
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(SecureString), typeof(CustomLoginPasswordBox));

        public SecureString Password
        {
            get { return (SecureString)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        public CustomLoginPasswordBox()
        {
            InitializeComponent();
            pbPassword.PasswordChanged += OnPasswordChanged;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Copying runs in one direction only: a value set on Password from outside is not
            // written into pbPassword.
            Password = pbPassword.SecurePassword;
        }
    }
}
