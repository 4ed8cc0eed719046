/*
 * Login screen logic. LoginCommand is enabled only while no login is running and there is a
 * non-blank username and a non-empty password. Running it sends the credentials to the user
 * service. On success it opens the main menu; on failure it shows the message returned by the
 * service.
 */
using Cuentas_por_cobrar.DialogService;
using Cuentas_por_cobrar.NavigationService;
using Services.SSUSRSService;
using System.Net;
using System.Security;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        #region Campos
        private string _username;
        /// <summary>
        /// The password stays a SecureString until the moment of login, when it is unwrapped.
        /// </summary>
        private SecureString _password;
        /// <summary>
        /// Starts true. It is cleared for the duration of the awaited call in ExecuteLoginCommand,
        /// so CanExecute is false and a second click cannot start another login.
        /// </summary>
        private bool _canPressLoginButton = true;
        private readonly ISSUSRSService _ssusrsService;
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        #endregion
        #region Propiedades
        public string Username
        {
            get { return _username; }
            set { _username = value; OnPropertyChanged(nameof(Username)); }
        }
        public SecureString Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(nameof(Password)); }
        }
        #endregion
        #region Comandos
        public ICommand LoginCommand { get; }
        #endregion

        public LoginViewModel(ISSUSRSService ssusrsService, IDialogService dialogService, INavigationService navigationService)
        {
            _ssusrsService = ssusrsService;
            _dialogService = dialogService;
            _navigationService = navigationService;

            LoginCommand = new ViewModelCommand(ExecuteLoginCommand, CanExecuteLoginCommand);
        }

        #region métodos condición
        private bool CanExecuteLoginCommand(object? obj)
        {
            return _canPressLoginButton && !string.IsNullOrWhiteSpace(Username) && Password != null && Password.Length > 0;
        }
        #endregion
        #region métodos ejecución
        private async void ExecuteLoginCommand(object? obj)
        {
            _canPressLoginButton = false;
            // NetworkCredential is used only to turn the SecureString into the plain string that
            // Login takes.
            var (success, message) = await _ssusrsService.Login(Username, new NetworkCredential(string.Empty, Password).Password);
            // This is re-enabled before the result is checked, so the user can try again after a
            // failed login.
            _canPressLoginButton = true;

            if (success)
            {
                _navigationService.NavigateToNewWindow("MainMenuView", null);
            }
            else
            {
                _dialogService.ShowErrorMessage(message);
            }
        }
        #endregion
    }
}
