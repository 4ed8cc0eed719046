/*
 * View model for a paged search over payment instruments fetched through ISATARJService, ten
 * records per page. Changing the filter text or the type selection resets to the first page and
 * starts a new search, and the page commands move the page index and search again. Each successful
 * search stores the returned collection and the total count, and the next-page command reads that
 * count to decide whether it can run. Selecting an instrument sets OperationComplete to true and
 * raises CloseWindow.
 */
using Entities.SAINTEntities;
using Services.SATARJService;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System;
using System.Threading.Tasks;

namespace Cuentas_por_cobrar.ViewModel.Search
{
    public class PaymentInstrumentSearchViewModel : ViewModelBase
    {
        /// <summary>
        /// Total count reported by the last successful search, read by CanExecuteNextPageCommand.
        /// </summary>
        private int _recordsFound = 0;
        /// <summary>
        /// Zero-based page index, multiplied by ten to give the number of records the service
        /// skips.
        /// </summary>
        private int _currentPageIndex = 0;
        private string _filter;
        /// <summary>
        /// Zero sends no type to the service; any other value is one more than the type index that
        /// is sent.
        /// </summary>
        private int _selectedPaymentTypeIndex;
        private SATARJEntity _selectedPaymentInstrument = null;
        private int _selectedPaymentInstrumentIndex;

        private ObservableCollection<SATARJEntity> _paymentInstruments = new ObservableCollection<SATARJEntity>();
        private readonly ISATARJService _satarjService;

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
                // The returned task is not awaited, so the setter returns before results arrive,
                // and the filter check inside the search drops a reply that an even newer filter
                // has overtaken.
                SearchPaymentInstrumentsByFilter();
            }
        }
        public int SelectedPaymentTypeIndex
        {
            get => _selectedPaymentTypeIndex;
            set
            {
                _selectedPaymentTypeIndex = value;
                OnPropertyChanged(nameof(SelectedPaymentTypeIndex));
                _currentPageIndex = 0;
                // Runs the search without awaiting it, just like the Filter setter, with the page
                // reset first so the new type starts on page one.
                SearchPaymentInstrumentsByFilter();
            }
        }

        public ObservableCollection<SATARJEntity> PaymentInstruments
        {
            get => _paymentInstruments;
            set
            {
                _paymentInstruments = value;
                OnPropertyChanged(nameof(PaymentInstruments));
            }
        }
        public SATARJEntity SelectedPaymentInstrument
        {
            get => _selectedPaymentInstrument;
            set
            {
                _selectedPaymentInstrument = value;
                OnPropertyChanged(nameof(SelectedPaymentInstrument));
            }
        }
        public int SelectedPaymentInstrumentIndex
        {
            get => _selectedPaymentInstrumentIndex;
            set
            {
                _selectedPaymentInstrumentIndex = value;
                OnPropertyChanged(nameof(SelectedPaymentInstrumentIndex));
            }
        }

        private bool _userCanChangeInstrumentType = true;
        public bool UserCanChangeInstrumentType
        {
            get => _userCanChangeInstrumentType;
            set
            {
                _userCanChangeInstrumentType = value;
                OnPropertyChanged(nameof(UserCanChangeInstrumentType));
            }
        }

        #endregion

        #region Commands
        public event Action CloseWindow;
        public ICommand SelectCommand { get; }
        public ICommand NextPageCommand { get; }
        public ICommand PrevPageCommand { get; }

        #endregion

        public PaymentInstrumentSearchViewModel(
            ISATARJService satarjService)
        {
            _satarjService = satarjService;
            // The view can query each command's predicate to enable or disable its button.
            NextPageCommand = new ViewModelCommand(ExecuteNextPageCommand, CanExecuteNextPageCommand);
            PrevPageCommand = new ViewModelCommand(ExecutePrevPageCommand, CanExecutePrevPageCommand);
            SelectCommand = new ViewModelCommand(ExecuteSelectCommand, CanExecuteSelectCommand);
        }

        #region Commands Methods
        private bool CanExecuteSelectCommand(object obj)
        {
            // Needs both a selected item and a non-negative index; a WPF list reports -1 as its
            // index when nothing is selected.
            return SelectedPaymentInstrument != null && SelectedPaymentInstrumentIndex >= 0;
        }


        private bool CanExecutePrevPageCommand(object obj)
        {
            if (_currentPageIndex > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private bool CanExecuteNextPageCommand(object obj)
        {
            // Enabled when the last search reported more than ten records in total.
            if (_recordsFound > 10)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void ExecuteSelectCommand(object obj)
        {
            OperationComplete = true;
            this.CloseWindow?.Invoke();
        }
        private async void ExecutePrevPageCommand(object obj)
        {
            // CanExecutePrevPageCommand limits this to a page index above zero.
            _currentPageIndex--;
            await SearchPaymentInstrumentsByFilter();
        }
        private async void ExecuteNextPageCommand(object obj)
        {
            _currentPageIndex++;
            await SearchPaymentInstrumentsByFilter();
        }
        #endregion

        /// <summary>
        /// With a type index, the caller's zero-based value is shifted up by one into the property
        /// and the type selector is locked. For example, 2 becomes 3, and the search sends 2 back
        /// to the service. Setting the property already starts a search, and the search awaited
        /// here supplies the returned result.
        /// </summary>
        public async Task<bool> Initialize(int? instrumentTypeIndex = null)
        {
            if (instrumentTypeIndex.HasValue)
            {
                SelectedPaymentTypeIndex = instrumentTypeIndex.Value + 1;
                UserCanChangeInstrumentType = false;
            }

            return await SearchPaymentInstrumentsByFilter();
        }

        private async Task<bool> SearchPaymentInstrumentsByFilter()
        {
            var filter = Filter;
            // The skip is page times ten, so page 2 skips 20 records, and a type index of zero is
            // sent as null.
            var (paymentInstruments,recordsFound,operationSuccessful,operationMessage) = await _satarjService.
                SearchPaymentInstrumentsByFilter(filter, _currentPageIndex * 10, SelectedPaymentTypeIndex != 0 ? SelectedPaymentTypeIndex - 1 : null);
            // If Filter changed while this call was waiting, the setter has already started a
            // newer search. This reply is then dropped, and true is returned without touching the
            // list or the count.
            if (filter != Filter)
                return true;

            if (operationSuccessful)
            {
                PaymentInstruments = paymentInstruments;
                _recordsFound = recordsFound;
                return true;
            }
            else
            {
                // On failure the list and the count keep their previous values, and a WinForms
                // message box shows the service message.
                MessageBox.Show($"Error al cargar los instrumentos de pago: {operationMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
