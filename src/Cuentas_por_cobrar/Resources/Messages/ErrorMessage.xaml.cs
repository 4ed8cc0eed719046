/*
 * Modal error window that shows the given text; its OK button closes it, which returns control to
 * the caller of ShowDialog.
 */
using System.Windows;
using Cuentas_por_cobrar;

namespace Cuentas_por_cobrar.Resources.Messages
{
    /// <summary>
    /// Interaction logic for ErrorMessage.xaml
    /// </summary>
    public partial class ErrorMessage : Window
    {
        public ErrorMessage(string errorMessage)
        {
            InitializeComponent();
            ErrorMessageTextBlock.Text = errorMessage;
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
