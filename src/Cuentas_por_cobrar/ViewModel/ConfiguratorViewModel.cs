/*
 * Edits the receivables settings: whether operations register in a bank, which bank account to
 * use, and whether that account is taken in the transaction. The constructor wires the commands
 * and starts LoadConfiguration, which fills the properties from the configurator service and, when
 * a code is stored, looks up the matching SBCTASEntity. The account search dialog sets Account and
 * CodAccount together. Saving builds a CXCConfiguratorEntity from the current properties and
 * raises CloseWindow only when the service reports success. A separate command opens the report
 * configurator dialog once its view model initializes.
 */
using Autofac;
using Cuentas_por_cobrar.NavigationService;
using Cuentas_por_cobrar.ViewModel.Search;
using Entities.APPEntities;
using Entities.SAINTEntities;
using Services.CXCConfiguratorService;
using Services.SBCTASService;
using System.Windows.Forms;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    public class ConfiguratorViewModel : ViewModelBase
    {
        #region Campos
        private bool _registerInBank;
        /// <summary>
        /// Code shown in the view. It can hold a stored code while Account stays null, for example
        /// after a failed lookup in LoadConfiguration.
        /// </summary>
        private string _codAccount;
        private SBCTASEntity _account;
        private bool _takeAccountInTransaction;
        private readonly ICXCConfiguratorService _configuratorService;
        private readonly ISBCTASService _sbctasService;
        private readonly ILifetimeScope _scope;
        private readonly INavigationService _navigationService;
        #endregion
        #region Propiedades
        public bool RegisterInBank
        {
            get { return _registerInBank; }
            set { _registerInBank = value; OnPropertyChanged(nameof(RegisterInBank)); }
        }
        public string CodAccount
        {
            get { return _codAccount; }
            set { _codAccount = value; OnPropertyChanged(nameof(CodAccount)); }
        }
        public SBCTASEntity Account
        {
            get { return _account; }
            set { _account = value; OnPropertyChanged(nameof(Account)); }
        }
        public bool TakeAccountInTransaction
        {
            get { return _takeAccountInTransaction; }
            set { _takeAccountInTransaction = value; OnPropertyChanged(nameof(TakeAccountInTransaction)); }
        }
        #endregion
        #region Eventos
        /// <summary>
        /// Raised only after a successful save so the owning view can close. Nothing is raised on
        /// failure.
        /// </summary>
        public event Action? CloseWindow;
        #endregion
        #region Comandos
        public ICommand SearchAccountCommand { get; }
        public ICommand SaveConfigurationCommand { get; }
        public ICommand OpenReportBuilderCommand {  get; }
        #endregion
        public ConfiguratorViewModel(ICXCConfiguratorService configuratorService, ISBCTASService sbctasService, ILifetimeScope scope, INavigationService navigationService)
        {
            _configuratorService = configuratorService;
            _sbctasService = sbctasService;
            _scope = scope;
            _navigationService = navigationService;

            SearchAccountCommand = new ViewModelCommand(ExecuteSearchAccountCommand);
            SaveConfigurationCommand = new ViewModelCommand(ExecuteSaveConfigurationCommand, CanExecuteSaveConfigurationCommand);
            OpenReportBuilderCommand = new ViewModelCommand(ExecuteOpenReportBuilderCommand);

            // Not awaited, so the constructor returns before the stored values arrive. The view
            // receives them later through each setter's change notification.
            LoadConfiguration();
        }

        #region métodos condición
        /// <summary>
        /// Blocks saving only when bank registration is on and no account is chosen. Example:
        /// RegisterInBank true with Account null gives false, while RegisterInBank false with
        /// Account null gives true and saves an empty CodCta.
        /// </summary>
        private bool CanExecuteSaveConfigurationCommand(object? obj)
        {
            if (RegisterInBank && Account == null)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region métodos ejecución
        private async void ExecuteOpenReportBuilderCommand(object? obj)
        {
            var viewModel = _scope.ResolveNamed<ReportsConfiguratorViewModel>("ReportsConfiguratorViewModel");

            // The dialog opens only if Initialize reports true; otherwise nothing is shown.
            if (await viewModel.Initialize())
            {
                _navigationService.NavigateToDialog("ReportsConfiguratorView", viewModel);
            }
        }
        private async void ExecuteSaveConfigurationCommand(object? obj)
        {
            // CodCta is taken from the selected Account, not from the CodAccount text, and becomes
            // an empty string when no account is chosen.
            CXCConfiguratorEntity configuratorEntity = new()
            {
                RegisterInBank = RegisterInBank,
                CodCta = Account == null ? string.Empty : Account.CodCta,
                TakeAccountInTransaction = TakeAccountInTransaction,
            };
            var (success, message) = await _configuratorService.SaveConfiguration(configuratorEntity);
            if (success)
            {
                CloseWindow?.Invoke();
            }
            else
            {
                MessageBox.Show($"Error al guardar la configuración: {message}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        private async void ExecuteSearchAccountCommand(object? obj)
        {
            var viewModel = _scope.ResolveNamed<BankAccountSearchViewModel>("BankAccountSearchViewModel");

            // The dialog is shown only when Initialize(0) succeeds. The selection is read right
            // after NavigateToDialog returns and is applied only if the search view model marks
            // OperationComplete.
            if (await viewModel.Initialize(0))
            {
                _navigationService.NavigateToDialog("BankAccountSearchView", viewModel);
                if(viewModel.OperationComplete)
                {
                    Account = viewModel.SelectedBankAccount;
                    CodAccount = viewModel.SelectedBankAccount.CodCta;
                }
            }
        }
        private async void LoadConfiguration()
        {
            var (actualConfiguration, success, message) = await _configuratorService.GetCurrentConfiguration();
            if (success)
            {
                // A successful call with no stored configuration leaves every property at its
                // default.
                if (actualConfiguration != null)
                {
                    RegisterInBank = actualConfiguration.RegisterInBank;
                    CodAccount = actualConfiguration.CodCta;
                    TakeAccountInTransaction = actualConfiguration.TakeAccountInTransaction;
                    
                    // Account is looked up only for a non-empty code. If that lookup fails,
                    // CodAccount keeps the stored code but Account stays null. With RegisterInBank
                    // on, the save command then stays disabled until an account is picked again.
                    if(!string.IsNullOrEmpty(CodAccount))
                    {
                        var (bankAccount, accountSuccess, accountMessage) = await _sbctasService.SearchBankAccountByCodCta(CodAccount, 0);
                        if (accountSuccess)
                        {
                            Account = bankAccount;
                        }
                        else
                        {
                            MessageBox.Show($"Error al cargar la cuenta bancaria: {accountMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show($"Error al cargar la configuración: {message}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        #endregion
    }
}
