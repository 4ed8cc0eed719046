/*
 * Paged search of bank accounts of one IEA kind for a finder dialog. Initialize stores the kind
 * and loads page 0; changing Filter resets to page 0 and searches again, and the page commands
 * move _currentPageIndex by one before reloading. Each query asks the service for a ten-record
 * window by offset, and a result that returns after Filter has changed is dropped. Select sets
 * OperationComplete and raises CloseWindow so the caller can read SelectedBankAccount.
 */
using Entities.SAINTEntities;
using Services.SBCTASService;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel.Search
{
    /// <summary>
    /// Search of the bank accounts of a kind (IEA), in pages of 10
    /// </summary>
    public class BankAccountSearchViewModel : ViewModelBase
    {
        /// <summary>
        /// Total matches reported by the last successful query; NextPageCommand is enabled while it
        /// is over 10.
        /// </summary>
        private int _recordsFound = 0;
        private int _currentPageIndex = 0;
        private string _filter;
        private int _iea;
        private SBCTASEntity _selectedBankAccount = null;
        private int _selectedBankAccountIndex;

        private ObservableCollection<SBCTASEntity> _bankAccounts = new ObservableCollection<SBCTASEntity>();
        private readonly ISBCTASService _sbctasService;

        #region Properties

        public bool OperationComplete { get; set; } = false;
        public string Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                OnPropertyChanged(nameof(Filter));
                _currentPageIndex = 0;
                // Runs without awaiting; a reply for an older filter is ignored by the check in
                // SearchBankAccountsByFilter.
                SearchBankAccountsByFilter();
            }
        }
        public ObservableCollection<SBCTASEntity> BankAccounts
        {
            get => _bankAccounts;
            set
            {
                _bankAccounts = value;
                OnPropertyChanged(nameof(BankAccounts));
            }
        }
        public SBCTASEntity SelectedBankAccount
        {
            get => _selectedBankAccount;
            set
            {
                _selectedBankAccount = value;
                OnPropertyChanged(nameof(SelectedBankAccount));
            }
        }
        public int SelectedBankAccountIndex
        {
            get => _selectedBankAccountIndex;
            set
            {
                _selectedBankAccountIndex = value;
                OnPropertyChanged(nameof(SelectedBankAccountIndex));
            }
        }

        #endregion

        #region Commands
        public event Action CloseWindow;
        public ICommand SelectCommand { get; }
        public ICommand NextPageCommand { get; }
        public ICommand PrevPageCommand { get; }

        #endregion

        public BankAccountSearchViewModel(ISBCTASService sbctasService)
        {
            _sbctasService = sbctasService;
            NextPageCommand = new ViewModelCommand(ExecuteNextPageCommand, e => _recordsFound > 10);
            PrevPageCommand = new ViewModelCommand(ExecutePrevPageCommand, e => _currentPageIndex > 0);
            // Requires a selected item and a non-negative index; -1 is the usual no-selection
            // index of WPF selectors.
            SelectCommand = new ViewModelCommand(ExecuteSelectCommand, e => SelectedBankAccount != null && SelectedBankAccountIndex >= 0);
        }

        #region Commands Methods
        private void ExecuteSelectCommand(object obj)
        {
            OperationComplete = true;
            this.CloseWindow?.Invoke();
        }
        private async void ExecutePrevPageCommand(object obj)
        {
            // No lower bound is checked here; PrevPageCommand only runs while the index is above
            // 0.
            _currentPageIndex--;
            await SearchBankAccountsByFilter();
        }
        private async void ExecuteNextPageCommand(object obj)
        {
            _currentPageIndex++;
            await SearchBankAccountsByFilter();
        }
        #endregion

        public async Task<bool> Initialize(int iea)
        {
            _iea = iea;
            return await SearchBankAccountsByFilter();
        }

        private async Task<bool> SearchBankAccountsByFilter()
        {
            var filter = Filter;
            // The offset is page times 10: page 2 asks from record 20.
            var (bankAccounts, recordsFound, operationSuccessful, operationMessage) = await _sbctasService.
                SearchBankAccountsByFilter(filter, _currentPageIndex * 10, _iea);
            // Filter changed while awaiting: a newer search owns the list, so this result is
            // dropped and reported as success.
            if (filter != Filter)
                return true;

            if (operationSuccessful)
            {
                BankAccounts = bankAccounts;
                _recordsFound = recordsFound;
                return true;
            }
            else
            {
                MessageBox.Show($"Error al cargar las cuentas bancarias: {operationMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Failure is shown to the user and returned as false, leaving the previous list
                // and count in place.
                return false;
            }
        }
    }
}
