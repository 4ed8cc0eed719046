/*
 * View model for a paged seller search through ISAVENDService, thirty records per page. The
 * constructor starts a first-page search without awaiting it. SearchSellersWithFilter always
 * reloads page one, while the page commands move the page index, fetch that page and roll the
 * index back if the service reports failure. Setting Filter resets the page index to zero but runs
 * no search itself; a search happens only when SearchSellersWithFilter or a page command runs.
 * Each successful fetch replaces the collection and the stored total count, and that count decides
 * whether the next-page command can run.
 */
using Entities.SAINTEntities;
using Services.SAVENDService;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using Cuentas_por_cobrar;


namespace Cuentas_por_cobrar.ViewModel.Search
{
    public class SellerFinderViewModel : ViewModelBase
    {
        private ObservableCollection<SAVENDEntity> _sellersObservableCollection;
        private SAVENDEntity _selectedSeller;
        private string _filter;
        private int _selectedSellerIndex;
        /// <summary>
        /// Total count from the last successful fetch, read by CanExecuteNextPageCommand.
        /// </summary>
        private int _recordsFound;
        /// <summary>
        /// Zero-based page index, multiplied by thirty to give the skip offset.
        /// </summary>
        private int _actualPageIndex;
        /// <summary>
        /// A public field rather than a property, so assigning it raises no PropertyChanged.
        /// </summary>
        public bool OperationComplete=false;
        private readonly ISAVENDService _savendService;

        #region Public Properties
        public ObservableCollection<SAVENDEntity> SellersObservableCollection
        {
            get { return _sellersObservableCollection; }
            set
            {
                _sellersObservableCollection = value;
                OnPropertyChanged(nameof(SellersObservableCollection));
            }
        }
        public SAVENDEntity SelectedSeller
        {
            get { return _selectedSeller; }
            set
            {
                _selectedSeller = value;
                OnPropertyChanged(nameof(SelectedSeller));
            }
        }
        public int SelectedSellerIndex
        {
            get => _selectedSellerIndex;
            set
            {
                _selectedSellerIndex = value;
                OnPropertyChanged(nameof(SelectedSellerIndex));
            }
        }
        public string Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                // Only the page index resets here; the displayed list stays as it is until a
                // search runs.
                _actualPageIndex = 0;
                OnPropertyChanged(nameof(Filter));
            }
        }

        public ICommand NextPageCommand { get; }
        public ICommand PrevPageCommand { get; }
        #endregion

        public SellerFinderViewModel(ISAVENDService savendService)
        {
            _savendService = savendService;
            NextPageCommand = new ViewModelCommand(ExecuteNextPageCommand,CanExecuteNextPageCommand);
            PrevPageCommand = new ViewModelCommand(ExecutePrevPageCommand, CanExecutePrevPageCommand);
            // Not awaited, so the constructor returns while SellersObservableCollection is still
            // null and fills it when the service replies.
            SearchSellersWithFilter();

        }
        #region Commands Methods
        private bool CanExecuteNextPageCommand(object obj)
        {
            // Enabled when the last fetch reported more than thirty sellers in total.
            if (_recordsFound > 30)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private bool CanExecutePrevPageCommand(object obj)
        {
            // Keeps the page index from going below zero.
            if (_actualPageIndex > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private async void ExecuteNextPageCommand(object obj)
        {

            _actualPageIndex++;
            // Page 1 skips 30 records and page 2 skips 60.
            int skip = _actualPageIndex * 30;

            var (sellers, recordsFound, operationSuccessful, operationMessage) = await _savendService.GetAllSellersWithFilterAsync(Filter, skip);

            if (!operationSuccessful)
            {
                System.Windows.Forms.MessageBox.Show(operationMessage, "Ocurrió un problema", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Undoes the increment so the index still matches the page on screen.
                _actualPageIndex--;
            }
            else
            {
                SellersObservableCollection = sellers;
                _recordsFound = recordsFound;
            }


        }
        private async void ExecutePrevPageCommand(object obj)
        {
            // Reached only when the index is above zero, so the skip stays at zero or more.
            _actualPageIndex--;
            int skip = _actualPageIndex * 30;
            var (sellers, recordsFound, operationSuccessful, operationMessage) = await _savendService.GetAllSellersWithFilterAsync(Filter, skip);

            if (!operationSuccessful)
            {
                System.Windows.Forms.MessageBox.Show(operationMessage, "Ocurrió un problema", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Restores the index to the page still on screen.
                _actualPageIndex++;
            }
            else
            {
                SellersObservableCollection = sellers;
                _recordsFound = recordsFound;
            }


        }
        #endregion
        public async Task SearchSellersWithFilter()
        {
            var filter = Filter;
            var (sellers, recordsFound, operationSuccessful, operationMessage) = await _savendService.GetAllSellersWithFilterAsync(filter, 0);
            // A Filter change during the wait makes this reply outdated, so it is dropped and the
            // page index is left as it was.
            if (filter != Filter)
                return;
            if (!operationSuccessful)
            {
                System.Windows.Forms.MessageBox.Show(operationMessage, "Ocurrió un problema", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                SellersObservableCollection = sellers;
                _recordsFound = recordsFound;
                // The page resets only after a successful search, because this search always
                // fetches from offset zero.
                _actualPageIndex = 0;
            }
        }

    }
}
