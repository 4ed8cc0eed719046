/*
 * Shows the app's two message windows. Errors appear as a modal window. Completion notices are
 * timed and are built and shown through the application dispatcher, so callers on background
 * threads can use them.
 */
using Cuentas_por_cobrar;
using Cuentas_por_cobrar.Resources.Messages;
using System.Windows;
using System.Windows.Threading;

namespace Cuentas_por_cobrar.DialogService
{
    public class DialogService : IDialogService
    {
        public void ShowErrorMessage(string message)
        {
            var messageDialog = new ErrorMessage(message);
            messageDialog.ShowDialog();
        }
        public void ShowCompletedProcessMessage(string message, int durationInSeconds)
        {
            // Invoke blocks the calling thread until the notification has been created and shown.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var completedDialog = new CompletedProcessMessage(message);
                completedDialog.ShowNotification(durationInSeconds);
            });
        }
    }
}
