/*
 * Contract for showing error and timed completion messages to the user.
 */
namespace Cuentas_por_cobrar.DialogService
{
    public interface IDialogService
    {
        void ShowErrorMessage(string message);
        void ShowCompletedProcessMessage(string message, int durationInSeconds);
    }
}
