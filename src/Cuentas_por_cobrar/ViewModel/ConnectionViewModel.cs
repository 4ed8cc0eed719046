/*
 * Collects SQL Server connection fields and rebuilds a SqlClient connection string whenever any of
 * them changes. Testing that string through IDatabaseService either locks the fields and enables
 * saving, or shows the failure message and keeps the fields editable. Saving persists the string,
 * then restarts the application by launching its own executable and shutting the current instance
 * down. SuccesConnect is the only gate on saving, so the test command must succeed before the save
 * command can run.
 */
using Services.DatabaseService;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    public class ConnectionViewModel : ViewModelBase
    {
        #region Campos
        private string _serverName;
        private string _database;
        private string _username;
        private string _password;
	    private string _connectionString;
	    /// <summary>
	    /// Starts true so the fields can be edited. It is set false after a successful test and
	    /// true again after a failed one.
	    /// </summary>
	    private bool _editEnable = true;
	    private bool _succesConnect;
        private bool _showFailConnectionMessage;
        private IDatabaseService _databaseService;
        #endregion
        #region Propiedades
        public string ServerName
        {
            get { return _serverName; }
            set 
            { 
                _serverName = value;
                OnPropertyChanged(nameof(ServerName));
                // Each of the four field setters ends by rebuilding ConnectionString, so the
                // string always reflects the latest values.
                BuildConnectionString();
            }
        }
        public string Database
        {
            get { return _database; }
            set 
            { 
                _database = value;
                OnPropertyChanged(nameof(Database));
                BuildConnectionString();
            }
        }
        public string Username
        {
            get { return _username; }
            set 
            { 
                _username = value;
                OnPropertyChanged(nameof(Username));
                BuildConnectionString();
            }
        }
        public string Password
        {
            get { return _password; }
            set 
            { 
                _password = value;
                OnPropertyChanged(nameof(Password));
                BuildConnectionString();
            }
        }
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; OnPropertyChanged(nameof(ConnectionString)); }
        }
        public bool EditEnable
        {
            get { return _editEnable; }
            set { _editEnable = value; OnPropertyChanged(nameof(EditEnable)); }
        }
	    public bool SuccesConnect
        {
            get { return _succesConnect; }
            set { _succesConnect = value; OnPropertyChanged(nameof(SuccesConnect)); }
        }
        public bool ShowFailConnectionMessage
        {
            get { return _showFailConnectionMessage; }
            set { _showFailConnectionMessage = value; OnPropertyChanged(nameof(ShowFailConnectionMessage)); }
        }
        #endregion
        #region Comandos
        public ICommand TestConnectionCommand { get; }
        public ICommand SaveConnectionCommand { get; }
        #endregion

        public ConnectionViewModel(IDatabaseService databaseService)
        {
            _databaseService = databaseService;

            SuccesConnect = false;
            ShowFailConnectionMessage = false;
            
            TestConnectionCommand = new ViewModelCommand(ExecuteTestConnectionCommand, CanExecuteTestConnectionCommand);
            SaveConnectionCommand = new ViewModelCommand(ExecuteSaveConnectionCommand, CanExecuteSaveConnectionCommand);
        }

        #region métodos condición
        private bool CanExecuteSaveConnectionCommand(object? obj)
        {
            return SuccesConnect;
        }
        /// <summary>
        /// Requires a non-blank server, database and user. The password is checked only for null or
        /// zero length, so a password made of spaces passes. Example: ServerName of two spaces
        /// gives false.
        /// </summary>
        private bool CanExecuteTestConnectionCommand(object? obj)
        {
            if (string.IsNullOrWhiteSpace(ServerName) ||
                Password == null || Password.Length == 0 ||
                string.IsNullOrWhiteSpace(Database) ||
                string.IsNullOrWhiteSpace(Username))
            {
                return false;
            }

            return true;
        }
        #endregion
        #region métodos ejecución
        private void ExecuteSaveConnectionCommand(object? obj)
        {
            // The string saved is the one last tested, because a successful test is required
            // before this command can run.
            _databaseService.SaveDatabaseConnection(ConnectionString);

            // Launches a new copy of the running executable after the save call returns, then
            // shuts the current application down.
            Process.Start(Process.GetCurrentProcess().MainModule.FileName);
            Application.Current.Shutdown();
        }
        private async void ExecuteTestConnectionCommand(object? obj)
        {
            // Cleared first so an earlier failure message is hidden while the new test runs.
            ShowFailConnectionMessage = false;
            if (await _databaseService.TestDataBaseConnectionStringAsync(ConnectionString))
            {
                // A successful test turns editing off and enables saving together. A failed test
                // turns editing back on, disables saving and shows the message.
                EditEnable = false;
                SuccesConnect = true;
            }
            else
            {
                EditEnable = true;
                SuccesConnect = false;
                ShowFailConnectionMessage = true;
            }
        }
        #endregion
        #region métodos
        private void BuildConnectionString()
        {
            // Null fields become empty strings. TrustServerCertificate and PersistSecurityInfo are
            // set on every build. The result is written through the ConnectionString property,
            // which raises its own change notification.
            ConnectionString = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = ServerName ?? string.Empty,
                InitialCatalog = Database ?? string.Empty,
                PersistSecurityInfo = true,
                UserID = Username ?? string.Empty,
                TrustServerCertificate = true,
                Password = Password ?? string.Empty
            }.ConnectionString;
        }
        #endregion
    }
}
