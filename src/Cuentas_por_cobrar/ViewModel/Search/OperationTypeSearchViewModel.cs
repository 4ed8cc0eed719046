/*
 * Paged finder of operation types filtered by a kind (_tipoOpe) and an active value (_activo).
 * Initialize stores both and loads page 0, returning whether the load worked; DebitNotesViewModel
 * opens the dialog only on true. Filter edits restart at page 0, the page commands step
 * _currentPageIndex by one, and each load fetches a window of ten starting at index times 10.
 * ExecuteSelectCommand flags OperationComplete and raises CloseWindow for the caller to read
 * SelectedOperationType.
 */
using Entities.SAINTEntities;
using Services.SAOPERService;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel.Search
{
    /// <summary>
    /// Search of the operation types of a kind (TipoOpe) and state, in pages of 10
    /// </summary>
    public class OperationTypeSearchViewModel : ViewModelBase
    {
        private int _recordsFound = 0;
        /// <summary>
        /// Zero-based page; the service gets _currentPageIndex * 10 as the skip count.
        /// </summary>
        private int _currentPageIndex = 0;
        private string _filter;
        private int _tipoOpe;
        private int _activo;
        private SAOPEREntity _selectedOperationType = null;
        private int _selectedOperationTypeIndex;

        private ObservableCollection<SAOPEREntity> _operationTypes = new ObservableCollection<SAOPEREntity>();
        private readonly ISAOPERService _saoperService;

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
                // Fire-and-forget: the setter returns before the query ends, and a stale reply is
                // discarded later.
                SearchOperationTypesByFilter();
            }
        }
        public ObservableCollection<SAOPEREntity> OperationTypes
        {
            get => _operationTypes;
            set
            {
                _operationTypes = value;
                OnPropertyChanged(nameof(OperationTypes));
            }
        }
        public SAOPEREntity SelectedOperationType
        {
            get => _selectedOperationType;
            set
            {
                _selectedOperationType = value;
                OnPropertyChanged(nameof(SelectedOperationType));
            }
        }
        public int SelectedOperationTypeIndex
        {
            get => _selectedOperationTypeIndex;
            set
            {
                _selectedOperationTypeIndex = value;
                OnPropertyChanged(nameof(SelectedOperationTypeIndex));
            }
        }

        #endregion

        #region Commands
        public event Action CloseWindow;
        public ICommand SelectCommand { get; }
        public ICommand NextPageCommand { get; }
        public ICommand PrevPageCommand { get; }

        #endregion

        public OperationTypeSearchViewModel(ISAOPERService saoperService)
        {
            _saoperService = saoperService;
            // Enabled whenever more than 10 records matched, judged from the last successful
            // load's count.
            NextPageCommand = new ViewModelCommand(ExecuteNextPageCommand, e => _recordsFound > 10);
            PrevPageCommand = new ViewModelCommand(ExecutePrevPageCommand, e => _currentPageIndex > 0);
            // Selection needs a row object and an index of at least 0.
            SelectCommand = new ViewModelCommand(ExecuteSelectCommand, e => SelectedOperationType != null && SelectedOperationTypeIndex >= 0);
        }

        #region Commands Methods
        private void ExecuteSelectCommand(object obj)
        {
            OperationComplete = true;
            // The flag is set before closing because the caller checks OperationComplete right
            // after the dialog returns.
            this.CloseWindow?.Invoke();
        }
        private async void ExecutePrevPageCommand(object obj)
        {
            _currentPageIndex--;
            await SearchOperationTypesByFilter();
        }
        private async void ExecuteNextPageCommand(object obj)
        {
            _currentPageIndex++;
            await SearchOperationTypesByFilter();
        }
        #endregion

        public async Task<bool> Initialize(int tipoOpe, int activo)
        {
            _tipoOpe = tipoOpe;
            _activo = activo;
            return await SearchOperationTypesByFilter();
        }

        private async Task<bool> SearchOperationTypesByFilter()
        {
            // Snapshot of the filter sent, compared after the await to spot a newer search.
            var filter = Filter;
            var (operationTypes, recordsFound, operationSuccessful, operationMessage) = await _saoperService.
                SearchOperationTypesByFilter(filter, _currentPageIndex * 10, _tipoOpe, _activo);
            // True is returned even though nothing is applied, so only real failures yield false.
            if (filter != Filter)
                return true;

            if (operationSuccessful)
            {
                OperationTypes = operationTypes;
                // The count is stored only on success, so a failed load keeps the old paging
                // state.
                _recordsFound = recordsFound;
                return true;
            }
            else
            {
                // On failure the user sees the service message and the method returns false.
                MessageBox.Show($"Error al cargar los tipos de operación: {operationMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
