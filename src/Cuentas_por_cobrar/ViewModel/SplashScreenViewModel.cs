/*
 * Chooses the first window after startup. It reads the saved connection string and opens the login
 * window only if that string is non-empty and the connection test succeeds. An empty string or a
 * failed test opens the connection settings window instead.
 */
using Cuentas_por_cobrar.NavigationService;
using Services.DatabaseService;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// First window: goes to the login when the saved connection answers, else to the connection settings
    /// </summary>
    public class SplashScreenViewModel : ViewModelBase
    {
        private readonly IDatabaseService _databaseService;
        private readonly INavigationService _navigationService;

        public SplashScreenViewModel(IDatabaseService databaseService, INavigationService navigationService)
        {
            _databaseService = databaseService;
            _navigationService = navigationService;
        }

        public async Task Initialize()
        {
            var connectionString = _databaseService.GetConnectionString();

            // The && short-circuits, so an empty or null string is never tested against the
            // database.
            if (!string.IsNullOrEmpty(connectionString) && await _databaseService.TestDataBaseConnectionStringAsync(connectionString))
            {
                _navigationService.NavigateToNewWindow("LoginView", null);
            }
            else
            {
                _navigationService.NavigateToNewWindow("ConnectionView", null);
            }
        }
    }
}
