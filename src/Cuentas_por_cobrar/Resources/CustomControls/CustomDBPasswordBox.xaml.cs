/*
 * Wraps a PasswordBox in a user control and exposes its text as a bindable string Password
 * dependency property, refreshed from the inner box on every change.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cuentas_por_cobrar.Resources.CustomControls
{
    public partial class CustomDBPasswordBox : UserControl
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(CustomDBPasswordBox));

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        public CustomDBPasswordBox()
        {
            InitializeComponent();
            pbPassword.PasswordChanged += OnPasswordChanged;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Copying runs in one direction only: a value set on Password from a binding is not
            // written back into pbPassword.
            Password = pbPassword.Password;
        }

    }
}
