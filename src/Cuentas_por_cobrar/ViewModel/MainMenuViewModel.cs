/*
 * Drives the main accounts-receivable screen. It pages through clients 30 at a time by filter text
 * and a balance flag, and keeps one selected client. Choosing a client starts four independent
 * async loads: account state, documents pending payment, pending advances and price recalculation
 * rows. Each loader discards its result if the selection changed while it waited. Register
 * commands resolve a dialog view model from the Autofac scope and open it. When a dialog returns
 * true, they refresh the client page and reselect the same client by code. Reprint commands fetch
 * a FastReport template by name, point its first connection at the application database and
 * preview it for one document's NroUnico.
 */
using Autofac;
using Entities.APPDtos.CXC;
using Entities.APPDtos.CXC.DocumentDetailed;
using Entities.APPEntities;
using Entities.SAINTEntities;
using FastReport;
using Services.DatabaseService;
using Services.ReportService;
using Services.SAACXCService;
using Services.SACLIEService;
using Services.SACONFService;
using Services.SAESTAService;
using Services.SSUSRSService;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// Holds the client list plus the selected client's four lists. Every list property replaces
    /// its whole collection instead of editing it in place, so each setter's change notification is
    /// what refreshes anything bound to it.
    /// </summary>
    public class MainMenuViewModel : ViewModelBase
    {
        private DateTime _currentDate = DateTime.Now;
        private string _workstation;
        private string _currentUser;
        /// <summary>
        /// Zero-based page of the client list. SearchClients skips _currentPageIndex * 30 rows, so
        /// index 2 asks for rows 60 to 89. The Filter and OnlyWithBalance setters reset it to 0,
        /// and the page commands move it by one.
        /// </summary>
        private int _currentPageIndex;
        /// <summary>
        /// Total number of matching clients reported by the last successful search, not the number
        /// on the current page. It only feeds CanExecuteNextPageCommand and keeps its old value
        /// when a search fails.
        /// </summary>
        private int _recordsFound;
        private string _filter;
        private bool _onlyWithBalance;
        private ObservableCollection<SACLIEEntity> _clients = new();
        private SACLIEEntity _selectedClient;
        private int _selectedClientIndex;
        private ObservableCollection<AccountStateDto> _accountState = new();
        private AccountStateDto _selectedDocument;
        /// <summary>
        /// Date-range choice for the account state. LoadClientAccountState maps 1 to 5 onto 3, 6,
        /// 9, 12 and 500 months back; 0 or any other value keeps the first day of the current
        /// month.
        /// </summary>
        private int _accountStateDatesFilterValueIndex;
        /// <summary>
        /// Defaults to true, so freshly loaded account state rows are only adjusted once the user
        /// has switched dollars off.
        /// </summary>
        private bool _showAccountStateInDollars = true;
        private ObservableCollection<InvoicesPriceRecalculationDto> _priceRecalculation = new();
        private ObservableCollection<PendingDocumentsDto> _pendingDocumentsToPay = new();
        private PendingDocumentsDto _selectedPendingDocumentToPay;
        private ObservableCollection<PendingDocumentsDto> _pendingAdvancesToTake = new();
        private PendingDocumentsDto _selectedPendingAdvancesToTake;
        /// <summary>
        /// Date-range choice for pending advances, mapped exactly like the account state index but
        /// kept separately, so the two lists can cover different periods.
        /// </summary>
        private int _pendingAdvancesDatesFilterValueIndex;
        private readonly ISSUSRSService _ssusrsService;
        private readonly ISACONFService _saconfService;
        private readonly ISACLIEService _saclieService;
        private readonly ISAACXCService _saacxcService;
        private readonly ISAESTAService _saestaService;
        /// <summary>
        /// Scope used to resolve each dialog view model by name every time a command runs, rather
        /// than keeping one instance in a field.
        /// </summary>
        private readonly ILifetimeScope _scope;
        private readonly NavigationService.INavigationService _navigationService;
        private readonly IReportService _reportService;
        private readonly IDatabaseService _databaseService;

        public string Filter
        {
            get { return _filter; }
            set
            {
                // Changing the text restarts at the first page and starts a new search. The
                // returned task is not awaited, so the setter returns before results arrive;
                // SearchClients itself drops a response whose filter text has since changed.
                _filter = value;
                _currentPageIndex = 0;
                SearchClients();
                OnPropertyChanged(nameof(Filter));
            }
        }

        public bool OnlyWithBalance
        {
            get { return _onlyWithBalance; }
            set
            {
                // Same reset-to-first-page and search as Filter. SearchClients' stale-response
                // check compares only the filter text, not this flag.
                _onlyWithBalance = value;
                _currentPageIndex = 0;
                SearchClients();
                OnPropertyChanged(nameof(OnlyWithBalance));
            }
        }

        public ObservableCollection<SACLIEEntity> Clients
        {
            get { return _clients; }
            set
            {
                _clients = value;
                OnPropertyChanged(nameof(Clients));
            }
        }

        public SACLIEEntity SelectedClient
        {
            get { return _selectedClient; }
            set
            {
                // A non-null client starts four loads that are not awaited and may finish in any
                // order. Each loader re-checks SelectedClient after its service call and drops
                // results for a client that is no longer selected. Assigning null starts nothing,
                // so the lists keep the previous client's rows. Assigning the same client again
                // reloads all four.
                _selectedClient = value;
                OnPropertyChanged(nameof(SelectedClient));
                if (value != null)
                {
                    LoadClientAccountState();
                    LoadPendingDocuments();
                    LoadPendingAdvances();
                    LoadPriceRecalculation();
                }
            }
        }

        public int SelectedClientIndex
        {
            get { return _selectedClientIndex; }
            set
            {
                _selectedClientIndex = value;
                OnPropertyChanged(nameof(SelectedClientIndex));
            }
        }

        public ObservableCollection<AccountStateDto> AccountState
        {
            get { return _accountState; }
            set
            {
                _accountState = value;
                OnPropertyChanged(nameof(AccountState));
            }
        }

        public AccountStateDto SelectedDocument
        {
            get { return _selectedDocument; }
            set
            {
                // SelectedDocumentText is derived from this row, so it is re-announced together
                // with it.
                _selectedDocument = value;
                OnPropertyChanged(nameof(SelectedDocument));
                OnPropertyChanged(nameof(SelectedDocumentText));
            }
        }
        public string SelectedDocumentText
        {
            get
            {
                // Builds a label from the type code, document number and optional observation. For
                // example, TipoDoc "31", Documento "55" and no observation gives "[N/C] 55". Codes
                // "20" and "21" share the N/D tag, and a code missing from the switch leaves the
                // brackets empty.
                if (SelectedDocument != null)
                {
                    var tipoDoc = string.Empty;
                    switch (SelectedDocument.TipoDoc)
                    {
                        case "10": tipoDoc = "FAC"; break;
                        case "20": tipoDoc = "N/D"; break;
                        case "21": tipoDoc = "N/D"; break;
                        case "31": tipoDoc = "N/C"; break;
                        case "41": tipoDoc = "PAG"; break;
                        case "50": tipoDoc = "ADE"; break;
                        case "60": tipoDoc = "GIR"; break;
                        case "70": tipoDoc = "CUO"; break;
                        case "81": tipoDoc = "RET"; break;
                    }
                    if (string.IsNullOrEmpty(SelectedDocument.Observacion))
                    {
                        return $"[{tipoDoc}] {SelectedDocument.Documento}";
                    }
                    else
                    {
                        return $"[{tipoDoc}] {SelectedDocument.Documento} - {SelectedDocument.Observacion}";
                    }
                }
                return string.Empty;
            }
            
        }

        public int AccountStateDatesFilterValueIndex
        {
            get { return _accountStateDatesFilterValueIndex; }
            set
            {
                _accountStateDatesFilterValueIndex = value;
                OnPropertyChanged(nameof(AccountStateDatesFilterValueIndex));
                // The reload starts as soon as the index changes. With no client selected,
                // LoadClientAccountState only raises OnLoadedListViewData.
                LoadClientAccountState();
            }
        }

        public bool ShowAccountStateInDollars
        {
            get { return _showAccountStateInDollars; }
            set
            {
                _showAccountStateInDollars = value;
                // Pushes the flag into every row already loaded; rows loaded later get it from
                // LoadClientAccountState instead.
                foreach (var item in AccountState)
                {
                    item.MostrarEnDolares = value;
                }
            }
        }

        public ObservableCollection<InvoicesPriceRecalculationDto> PriceRecalculation
        {
            get { return _priceRecalculation; }
            set
            {
                _priceRecalculation = value;
                OnPropertyChanged(nameof(PriceRecalculation));
            }
        }

        public ObservableCollection<PendingDocumentsDto> PendingDocumentsToPay
        {
            get { return _pendingDocumentsToPay; }
            set
            {
                _pendingDocumentsToPay = value;
                // The two totals are computed sums, so they are re-announced here. They refresh
                // only when the whole collection is replaced, not when a row inside it changes.
                OnPropertyChanged(nameof(PendingDocumentsToPay));
                OnPropertyChanged(nameof(PendingAmount));
                OnPropertyChanged(nameof(ReferentialPendingAmount));
            }
        }
        public PendingDocumentsDto SelectedDocumentToPay
        {
            get { return _selectedPendingDocumentToPay; }
            set
            {
                _selectedPendingDocumentToPay = value;
                OnPropertyChanged(nameof(SelectedDocumentToPay));
            }
        }

        public decimal PendingAmount
        {
            get
            {
                // Sum of Saldo over the pending documents; an empty list gives 0.
                return PendingDocumentsToPay.Sum(e => e.Saldo);
            }
        }
        public decimal ReferentialPendingAmount
        {
            get
            {
                // Same sum, taken over SaldoMEx.
                return PendingDocumentsToPay.Sum(e => e.SaldoMEx);
            }
        }

        public ObservableCollection<PendingDocumentsDto> PendingAdvancesToTake
        {
            get { return _pendingAdvancesToTake; }
            set
            {
                _pendingAdvancesToTake = value;
                // The advance totals are computed from this collection, so they are re-announced
                // whenever it is replaced.
                OnPropertyChanged(nameof(PendingAdvancesToTake));
                OnPropertyChanged(nameof(AdvancesAmount));
                OnPropertyChanged(nameof(ReferentialAdvancesAmount));
            }
        }

        public PendingDocumentsDto SelectedAdvancedToTake
        {
            get { return _selectedPendingAdvancesToTake; }
            set
            {
                _selectedPendingAdvancesToTake = value;
                OnPropertyChanged(nameof(SelectedAdvancedToTake));
            }
        }

        public int PendingAdvancesDatesFilterValueIndex
        {
            get { return _pendingAdvancesDatesFilterValueIndex; }
            set
            {
                _pendingAdvancesDatesFilterValueIndex = value;
                OnPropertyChanged(nameof(PendingAdvancesDatesFilterValueIndex));
                // Reloads the advances for the new range; this leaves the account state list
                // untouched.
                LoadPendingAdvances();
            }
        }

        public decimal AdvancesAmount
        {
            get
            {
                // Sum of Saldo over the pending advances; an empty list gives 0.
                return PendingAdvancesToTake.Sum(e => e.Saldo);
            }
        }
        public decimal ReferentialAdvancesAmount
        {
            get
            {
                // Same sum, taken over SaldoMEx.
                return PendingAdvancesToTake.Sum(e => e.SaldoMEx);
            }
        }

        public string Workstation
        {
            get { return _workstation; }
            set
            {
                _workstation = value;
                OnPropertyChanged(nameof(Workstation));
            }
        }

        public string CurrentUser
        {
            get { return _currentUser; }
            set
            {
                _currentUser = value;
                OnPropertyChanged(nameof(CurrentUser));
            }
        }

        public DateTime CurrentDate
        {
            get { return _currentDate; }
            set
            {
                _currentDate = value;
                OnPropertyChanged(nameof(CurrentDate));
            }
        }

        public ICommand NextPageCommand { get; }
        public ICommand PreviousPageCommand { get; }
        public ICommand RegisterCreditNoteCommand { get; }
        public ICommand RegisterDebitNoteCommand { get; }
        public ICommand RegisterInvoicesCommand { get; }
        public ICommand RegisterPaysCommand { get; }
        public ICommand RegisterAdvancesCommand { get; }
        public ICommand MarkAllPriceRecalculationsCommand { get; }
        public ICommand RegisterPriceRecalculationCommand { get; }
        public ICommand CopyCodeCommand { get; }
        public ICommand EditDocumentCommand { get; }
        public ICommand OpenConfigurationCommand { get; }
        public ICommand ReprintDocumentOnAccountStateCommand { get; }
        public ICommand ReprintPendingDocumentsCommand { get; }
        public ICommand ReprintAdvancedPaymentsCommand { get; }

        /// <summary>
        /// Raised at the end of LoadClientAccountState, also when no client is selected or the load
        /// failed. It is not raised when the result was discarded because the selection changed
        /// during the call.
        /// </summary>
        public event Action OnLoadedListViewData;

        public MainMenuViewModel(
            ISAESTAService saestaService,
            ISACLIEService saclieService,
            ILifetimeScope scope,
            NavigationService.INavigationService navigationService,
            ISAACXCService saacxcService,
            ISACONFService saconfService,
            ISSUSRSService ssusrsService,
            IReportService reportService,
            IDatabaseService databaseService)
        {
            _saestaService = saestaService;
            _saclieService = saclieService;
            _scope = scope;
            _navigationService = navigationService;
            _saacxcService = saacxcService;
            _saconfService = saconfService;
            _ssusrsService = ssusrsService;
            _reportService = reportService;
            _databaseService = databaseService;

            // The user description and workstation code are read synchronously, before any command
            // is created.
            var userEntity = _ssusrsService.GetCurrentUser();
            CurrentUser = userEntity.Descrip;
            Workstation = saestaService.GetCurrentCodEsta();
            CurrentDate = DateTime.Now;

            // Enablement rules: paging depends on the record count and page index, every register
            // command plus CopyCodeCommand needs a selected credit client, and each edit or
            // reprint command needs its own kind of selection.
            NextPageCommand = new ViewModelCommand(ExecuteNextPageCommand, CanExecuteNextPageCommand);
            PreviousPageCommand = new ViewModelCommand(ExecutePreviousPageCommand, CanExecutePreviousPageCommand);
            RegisterCreditNoteCommand = new ViewModelCommand(ExecuteRegisterCreditNoteCommand, AreClientSelected);
            RegisterDebitNoteCommand = new ViewModelCommand(ExecuteRegisterDebitNoteCommand, AreClientSelected);
            RegisterInvoicesCommand = new ViewModelCommand(ExecuteRegisterInvoicesCommand, AreClientSelected);
            RegisterPaysCommand = new ViewModelCommand(ExecuteRegisterPaysCommand, AreClientSelected);
            RegisterAdvancesCommand = new ViewModelCommand(ExecuteRegisterAdvancesCommand, AreClientSelected);
            CopyCodeCommand = new ViewModelCommand(ExecuteCopyCodeCommand, AreClientSelected);
            MarkAllPriceRecalculationsCommand = new ViewModelCommand(ExecuteMarkAllPriceRecalculationsCommand, AreClientSelected);
            RegisterPriceRecalculationCommand = new ViewModelCommand(ExecuteRegisterPriceRecalculationCommand, AreClientSelected);
            EditDocumentCommand = new ViewModelCommand(ExecuteEditDocumentCommand, CanExecuteEditDocumentCommand);
            ReprintDocumentOnAccountStateCommand = new ViewModelCommand(ExecuteReprintDocumentOnAccountStateCommand, CanExecuteReprintDocumentOnAccountStateCommand);
            ReprintPendingDocumentsCommand = new ViewModelCommand(ExecuteReprintPendingDocumentsCommand, CanExecuteReprintPendingDocumentsCommand);
            ReprintAdvancedPaymentsCommand = new ViewModelCommand(ExecuteReprintAdvancedPaymentsCommand, CanExecuteReprintAdvancedPaymentsCommand);
            OpenConfigurationCommand = new ViewModelCommand(ExecuteOpenConfigurationCommand);

            // Not awaited. The constructor returns with an empty Clients collection, and the first
            // page of 30 fills in when the search completes.
            SearchClients();
        }

        private bool CanExecuteEditDocumentCommand(object obj)
        {
            // Only a header row (EsDetalle false) of type "10" can be opened.
            // ExecuteEditDocumentCommand asks the service for invoice detail by that row's
            // NroUnico.
            if (SelectedDocument == null)
            {
                return false;
            }

            return !SelectedDocument.EsDetalle && SelectedDocument.TipoDoc == "10";
        
        }

        private bool CanExecuteReprintAdvancedPaymentsCommand (object obj)
        {
            // Enabled only while an advance row is selected, because the reprint reads its Numero
            // and NroUnico.
            return SelectedAdvancedToTake != null;
        }

        private bool CanExecuteReprintPendingDocumentsCommand(object obj)
        {
            // Enabled only while a pending document is selected, because the reprint reads its
            // NroUnico.
            return SelectedDocumentToPay != null;
        }

        private bool CanExecuteReprintDocumentOnAccountStateCommand(object obj)
        {
            // Detail rows cannot be reprinted; only a header row has the document-level NroUnico
            // the reprint passes on.
            return SelectedDocument != null && !SelectedDocument.EsDetalle;
        }

        private bool AreClientSelected(object obj)
        {
            // A client qualifies only when one is selected and its EsCredito is exactly 1. Any
            // other value disables every register command and CopyCodeCommand.
            return _selectedClient != null && _selectedClient?.EsCredito == 1;
        }

        private bool CanExecuteNextPageCommand(object obj)
        {
            // Enabled whenever the total match count from the last search exceeds 30, the page
            // size SearchClients requests.
            return _recordsFound > 30;
        }

        private bool CanExecutePreviousPageCommand(object obj)
        {
            // Disabled on the first page, so this command never takes the index below 0.
            return _currentPageIndex > 0;
        }

        private async void ExecuteEditDocumentCommand(object obj)
        {
            // Loads the invoice detail for the selected row. On success, a newly resolved
            // DocumentDetailViewModel receives the detail before its dialog opens. The dialog's
            // result is not used and nothing is reloaded afterwards.
            var resultInvoiceDetail = await _saacxcService.GetInvoicesDetail(SelectedDocument.NroUnico);
            var documentDetail = resultInvoiceDetail.DocumentDetail;
            var success = resultInvoiceDetail.Success;
            var errorMessage = resultInvoiceDetail.ErrorMessage;

            if (success)
            {
                var viewModel = _scope.ResolveNamed<DocumentDetailViewModel>("DocumentDetailViewModel");
                viewModel.Initialize(documentDetail);
                _navigationService.NavigateToDialog("DocumentDetailView", viewModel);
            }
            else
            {
                MessageBox.Show("Ocurrió un error al cargar la información del documento: " + errorMessage, "Error al cargar los datos", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private async void ExecuteReprintAdvancedPaymentsCommand(object obj)
        {
            var documentName = string.Empty;
            // The template is chosen by the advance number's prefix: "N/C" selects
            // CXC_Comprobante_NC, and any other number selects CXC_Comprobante_ANT.
            if (SelectedAdvancedToTake.Numero.StartsWith("N/C"))
            {
                documentName = "CXC_Comprobante_NC";
            }
            else
            {
                documentName = "CXC_Comprobante_ANT";
            }
            var resultGetReport = await _reportService.GetReportByName(documentName);
            var report = resultGetReport.Report;
            var success = resultGetReport.Success;
            var errorMessage = resultGetReport.ErrorMessage;
            // Two failure paths: Success false means the lookup itself failed and its message is
            // shown, while Success with a null report means no template of that name was found.
            if (success)
            {
                if (report != null)
                {
                    
                    Report fastReport = new Report
                    {
                        FileName = report.Name
                    };

                    // The stored template text is loaded into a new FastReport report named after
                    // the stored entry.
                    fastReport.LoadFromString(report.Report);
                    // Replaces the template's first data connection string with the application's,
                    // so the report reads the same database the screen uses. Index 0 is read
                    // without a check.
                    fastReport.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();
                    // The document to print is passed only as the NroUnico parameter. Prepare
                    // builds the pages and Show opens the preview.
                    fastReport.SetParameterValue("NroUnico", SelectedAdvancedToTake.NroUnico);
                    fastReport.Prepare();

                    fastReport.Show();
                }
                else
                {
                    MessageBox.Show($"Reporte {documentName} no encontrado", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show($"Error al cargar el reporte {documentName}: {errorMessage}", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }

        private async void ExecuteReprintPendingDocumentsCommand(object obj)
        {
            // Every pending document is reprinted with CXC_Comprobante_ND, whatever its type.
            var documentName = "CXC_Comprobante_ND";
            var resultGetReport = await _reportService.GetReportByName(documentName);
            var report = resultGetReport.Report;
            var success = resultGetReport.Success;
            var errorMessage = resultGetReport.ErrorMessage;
            if (success)
            {
                if (report != null)
                {

                    Report fastReport = new Report
                    {
                        FileName = report.Name
                    };

                    fastReport.LoadFromString(report.Report);
                    fastReport.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();
                    // Prints the row selected in the pending-documents list, not the one selected
                    // in the account state.
                    fastReport.SetParameterValue("NroUnico", SelectedDocumentToPay.NroUnico);
                    fastReport.Prepare();

                    fastReport.Show();
                }
                else
                {
                    MessageBox.Show($"Reporte {documentName} no encontrado", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

            }
            else
            {
                MessageBox.Show($"Error al cargar el reporte {documentName}: {errorMessage}", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

            }
        }

        private async void ExecuteReprintDocumentOnAccountStateCommand(object obj)
        {
            var documentName = string.Empty;
            // Codes 10, 20, 21, 60 and 70 share CXC_Comprobante_ND; 31 and 81 use
            // CXC_Comprobante_NC; 41 uses CXC_Comprobante_PAG; and 50 uses CXC_Comprobante_ANT. A
            // code not listed leaves documentName empty, and the lookup runs with that name.
            switch (SelectedDocument.TipoDoc)
            {
                case "10":
                    documentName = "CXC_Comprobante_ND";
                    break;
                case "20":
                case "21":
                    documentName = "CXC_Comprobante_ND";
                    break;
                case "31":
                    documentName = "CXC_Comprobante_NC";
                    break;
                case "41":
                    documentName = "CXC_Comprobante_PAG";
                    break;
                case "50":
                    documentName = "CXC_Comprobante_ANT";
                    break;
                case "60":
                    documentName = "CXC_Comprobante_ND";
                    break;
                case "70":
                    documentName = "CXC_Comprobante_ND";
                    break;
                case "81":
                    documentName = "CXC_Comprobante_NC";
                    break;
            }
            var resultGetReport = await _reportService.GetReportByName(documentName);
            var report = resultGetReport.Report;
            var success = resultGetReport.Success;
            var errorMessage = resultGetReport.ErrorMessage;
            if (success)
            {
                if (report != null)
                {
                    
                    Report fastReport = new Report
                    {
                        FileName = report.Name
                    };

                    fastReport.LoadFromString(report.Report);
                    fastReport.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();
                    // Uses the account state row's NroUnico, the same identifier the detail dialog
                    // loads by.
                    fastReport.SetParameterValue("NroUnico", SelectedDocument.NroUnico);
                    fastReport.Prepare();

                    fastReport.Show();
                }
                else
                {
                    MessageBox.Show($"Reporte {documentName} no encontrado", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

            }
            else
            {
                MessageBox.Show($"Error al cargar el reporte {documentName}: {errorMessage}", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

            }
        }

        private void ExecuteOpenConfigurationCommand(object obj)
        {
            // The configuration dialog's result is ignored and nothing on this screen is reloaded
            // afterwards.
            var viewModel = _scope.ResolveNamed<ConfiguratorViewModel>("ConfiguratorViewModel");
            _navigationService.NavigateToDialog("ConfiguratorView", viewModel);
        }

        private async void ExecuteNextPageCommand(object obj)
        {
            // The index moves before the search, so the search requests the new page. If the
            // search fails, the index stays advanced while Clients still holds the previous page.
            _currentPageIndex++;
            await SearchClients();
        }

        private async void ExecutePreviousPageCommand(object obj)
        {
            // The index moves back before the search; CanExecutePreviousPageCommand keeps this
            // from running on page 0.
            _currentPageIndex--;
            await SearchClients();
        }

        private async void ExecuteRegisterCreditNoteCommand(object obj)
        {
            // Runs only for a positive balance; with zero or negative Saldo the command does
            // nothing and shows no message. Pending documents are loaded before Initialize(1), and
            // an empty or null result string means the load succeeded. This flow matches
            // ExecuteRegisterPaysCommand except for the 1 passed here.
            if (_selectedClient.Saldo > 0)
            {
                var viewModel = (PendingDocumentsViewModel)_scope.ResolveNamed<object>("PendingDocumentsViewModel");

                var result = await viewModel.LoadPendingDocuments(SelectedClient.CodClie);
                viewModel.Initialize(1);
                if (string.IsNullOrEmpty(result))
                {
                    // A null dialog result counts as false, so only an explicit true refreshes the
                    // list.
                    if (_navigationService.NavigateToDialog("PendingDocumentsView", viewModel) ?? false)
                    {
                        // The code is read before the search because SearchClients replaces
                        // Clients. The client is then found by code in the new page and
                        // reassigned, which reloads its four lists. If the client is not on the
                        // current page, SelectedClient becomes null, SelectedClientIndex becomes
                        // -1 and the old lists stay.
                        var clientCode = SelectedClient.CodClie;
                        await SearchClients();
                        SelectedClient = Clients.FirstOrDefault(e => e.CodClie == clientCode);
                        SelectedClientIndex = Clients.IndexOf(SelectedClient);
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar los documentos pendientes: " + result, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        private async void ExecuteRegisterDebitNoteCommand(object obj)
        {
            var viewModel = (DebitNotesViewModel)_scope.ResolveNamed<object>("DebitNotesViewModel");
            // The exchange rate and client code are assigned before Initialize(1) is awaited, so
            // both are set by the time initialization starts.
            viewModel.ExchangeRate = await _saconfService.GetCurrentExchangedRate();
            viewModel.CodClie = SelectedClient.CodClie;
            await viewModel.Initialize(1);

            if (_navigationService.NavigateToDialog("DebitNotesView", viewModel) ?? false)
            {
                var clientCode = SelectedClient.CodClie;
                await SearchClients();
                SelectedClient = Clients.FirstOrDefault(e => e.CodClie == clientCode);
                SelectedClientIndex = Clients.IndexOf(SelectedClient);
            }
        }

        private async void ExecuteRegisterInvoicesCommand(object obj)
        {
            var viewModel = (DebitNotesViewModel)_scope.ResolveNamed<object>("DebitNotesViewModel");
            viewModel.ExchangeRate = await _saconfService.GetCurrentExchangedRate();
            viewModel.CodClie = SelectedClient.CodClie;
            // Same dialog, view model and setup as the debit-note flow; only the 0 passed to
            // Initialize differs.
            await viewModel.Initialize(0);
            
            if (_navigationService.NavigateToDialog("DebitNotesView", viewModel) ?? false)
            {
                var clientCode = SelectedClient.CodClie;
                await SearchClients();
                SelectedClient = Clients.FirstOrDefault(e => e.CodClie == clientCode);
                SelectedClientIndex = Clients.IndexOf(SelectedClient);
            }
        }

        private async void ExecuteRegisterPaysCommand(object obj)
        {
            // Same positive-balance gate and pending-document load as the credit-note flow,
            // initialized with 0 instead of 1.
            if (_selectedClient.Saldo > 0)
            {
                var viewModel = (PendingDocumentsViewModel)_scope.ResolveNamed<object>("PendingDocumentsViewModel");
                
                var result = await viewModel.LoadPendingDocuments(SelectedClient.CodClie);
                viewModel.Initialize(0);
                if (string.IsNullOrEmpty(result))
                {
                    if (_navigationService.NavigateToDialog("PendingDocumentsView",viewModel) ?? false)
                    {
                        var clientCode = SelectedClient.CodClie;
                        await SearchClients();
                        SelectedClient = Clients.FirstOrDefault(e => e.CodClie == clientCode);
                        SelectedClientIndex = Clients.IndexOf(SelectedClient);
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar los documentos pendientes: " + result, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
                
            }
        }

        private async void ExecuteRegisterAdvancesCommand(object obj)
        {
            var viewModel = (CompleteAdvancePayViewModel)_scope.ResolveNamed<object>("CompleteAdvancePayViewModel");
            // Unlike the debit-note flow, the client code goes into Initialize and the exchange
            // rate is assigned only after initialization has completed.
            await viewModel.Initialize(SelectedClient.CodClie);
            viewModel.ActualExchangeRate = await _saconfService.GetCurrentExchangedRate();
            if (_navigationService.NavigateToDialog("CompleteAdvancePayView", viewModel) ?? false)
            {
                var clientCode = SelectedClient.CodClie;
                await SearchClients();
                SelectedClient = Clients.FirstOrDefault(e => e.CodClie == clientCode);
                SelectedClientIndex = Clients.IndexOf(SelectedClient);
            }
        }

        private void ExecuteCopyCodeCommand(object obj)
        {
            // Copies the selected client's code to the system clipboard.
            Clipboard.SetText(SelectedClient.CodClie);
        }

        private async void ExecuteRegisterPriceRecalculationCommand(object obj)
        {
            // Sums Diferencia over the rows marked Actualizar. A total of 0 or less stops with an
            // information message, so nothing is sent when no row is marked or the marked
            // differences net to zero or below.
            if (PriceRecalculation.Where(e => e.Actualizar == true).Sum(e => e.Diferencia) <= 0)
            {
                MessageBox.Show("No hay diferencias de precios para registrar.", "Información", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            // The current user is read again here. A null or empty CodVend stops registration
            // before the exchange rate or any registration call is requested.
            var currentUser = _ssusrsService.GetCurrentUser();

            if (string.IsNullOrEmpty(currentUser.CodVend))
            {
                MessageBox.Show("El usuario actual no tiene un código de vendedor asignado, no se puede continuar.", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            var exchangeRate = await _saconfService.GetCurrentExchangedRate();

            // Amount converts the marked difference total at the current rate. Marked differences
            // of 10 and 5 at a rate of 40 give 15 * 40 = 600. NroUnicos carries the NroUnico of
            // each marked row.
            OperationPriceRecalculationDto operationPriceRecalculationDto = new()
            {
                CodClie = SelectedClient.CodClie,
                CodEsta = _saestaService.GetCurrentCodEsta(),
                CodUsua = currentUser.CodUsua,
                CodVend = currentUser.CodVend,
                ExchangeRate = exchangeRate,
                Amount = PriceRecalculation.Where(e => e.Actualizar == true).Sum(e => e.Diferencia) * exchangeRate,
                NroUnicos = PriceRecalculation.Where(e => e.Actualizar == true).Select(e => e.NroUnico).ToList()
            };
            var resultRegistration = await _saacxcService.RegisterPriceRecalculation(operationPriceRecalculationDto);
            // The NroUnico returned by the registration, not any row's own number, is what the
            // receipt report is printed for.
            var nroUnico = resultRegistration.NroUnico;
            var success = resultRegistration.Success;
            var errorMessage = resultRegistration.ErrorMessage;
            if (success)
            {
                MessageBox.Show("El recálculo de precios se ha registrado correctamente.", "Información", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                // Printing follows the success message. Only this report block is wrapped in
                // try/catch, so an exception while building the report is shown as a message
                // instead of leaving the async void handler.
                var resultGetReport = await _reportService.GetReportByName("CXC_Comprobante_ND");
                var report = resultGetReport.Report;
                var successReport = resultGetReport.Success;
                var errorReport = resultGetReport.ErrorMessage;
                if (successReport)
                {
                    if (report != null)
                    {
                        try
                        {
                            Report fastReport = new Report
                            {
                                FileName = report.Name
                            };

                            fastReport.LoadFromString(report.Report);
                            fastReport.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();
                            fastReport.SetParameterValue("NroUnico", nroUnico);
                            fastReport.Prepare();

                            fastReport.Show();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Error al cargar el reporte: " + ex.Message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Reporte CXC_Comprobante_ND no encontrado", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }

                }
                else
                {
                    MessageBox.Show("Error al cargar el reporte: " + errorReport, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
                // The client list is refreshed whether or not the receipt printed. Reselecting the
                // client by code reloads its lists, including the price recalculation rows.
                var clientCode = SelectedClient.CodClie;
                await SearchClients();
                SelectedClient = Clients.FirstOrDefault(e => e.CodClie == clientCode);
                SelectedClientIndex = Clients.IndexOf(SelectedClient);
            }
            else
            {
                MessageBox.Show("Error al registrar la recalculación de precios: " + errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void ExecuteMarkAllPriceRecalculationsCommand(object obj)
        {
            // Sets Actualizar on every loaded row, so the next registration includes all of them
            // in its sum.
            foreach (var item in PriceRecalculation)
            {
                item.Actualizar = true;
            }
        }

        public async Task SearchClients()
        {
            var filter = Filter;
            // Requests one page of 30 starting at row _currentPageIndex * 30. The filter text is
            // captured before the await and compared afterwards, so when typing starts several
            // searches, only a response for the current text is applied.
            var data = await _saclieService.GetAllClientsWithFilterAsync(filter, OnlyWithBalance, _currentPageIndex * 30, 30);
            if (filter != Filter)
                return;
            var results = data.Clients;
            var recordsFound = data.TotalRecords;
            var success = data.Success;
            var errorMessage = data.ErrorMessage;

            if (success)
            {
                // On failure this branch is skipped, so the previous Clients and _recordsFound
                // remain.
                Clients = results;
                _recordsFound = recordsFound;
            }
            else
            {
                MessageBox.Show("Error al cargar la lista de clientes: " + errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public async void LoadClientAccountState()
        {
            if (SelectedClient != null)
            {
                // The start is always midnight on the first day of the current month, moved back
                // by the chosen number of months. For example, index 1 while in month 5 gives day
                // 1 of month 2. The range ends at the current moment.
                var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
                switch (AccountStateDatesFilterValueIndex)
                {
                    case 1:
                        startDate = startDate.AddMonths(-3);
                        break;
                    case 2:
                        startDate = startDate.AddMonths(-6);
                        break;
                    case 3:
                        startDate = startDate.AddMonths(-9);
                        break;
                    case 4:
                        startDate = startDate.AddMonths(-12);
                        break;
                    case 5:
                        // Going back 500 months, a little under 42 years, is the widest range
                        // offered.
                        startDate = startDate.AddMonths(-500);
                        break;
                }
                // The client is captured before the await; if another client was selected in the
                // meantime, this result is thrown away.
                var client = SelectedClient;
                var resultAccountState = await _saacxcService.GetAccountState(SelectedClient.CodClie, startDate, DateTime.Now);
                if (client != SelectedClient)
                    return;
                var accountState = resultAccountState.accountState;
                var success = resultAccountState.Success;
                var errorMessage = resultAccountState.ErrorMessage;
                if (success)
                {
                    // A successful result with a null list leaves the previous client's rows in
                    // place.
                    if (accountState != null)
                    {
                        AccountState = new ObservableCollection<AccountStateDto>(accountState);
                        // When dollars are switched off, every new row is forced to false so the
                        // rows match the toggle; when on, the rows are left as received.
                        if (!ShowAccountStateInDollars)
                        {
                            foreach (var item in AccountState)
                            {
                                item.MostrarEnDolares = false;
                            }
                        }
                        
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar el estado de cuenta del cliente: " + errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
            }

            OnLoadedListViewData?.Invoke();
        }

        public async void LoadPendingDocuments()
        {
            // Loads the documents the client still owes, with no date range.
            if (SelectedClient != null)
            {
                // Same stale-selection guard as the account state: results for a client that is no
                // longer selected are dropped.
                var client = SelectedClient;
                var resultPendingDocuments = await _saacxcService.GetDocumentsPendingToPay(SelectedClient.CodClie);
                if (client != SelectedClient)
                    return;
                var pendingDocuments = resultPendingDocuments.PendingDocuments;
                var success = resultPendingDocuments.Success;
                var errorMessage = resultPendingDocuments.ErrorMessage;

                if (success)
                {
                    if (pendingDocuments != null)
                    {
                        // Assigning through the property also re-announces PendingAmount and
                        // ReferentialPendingAmount.
                        PendingDocumentsToPay = new ObservableCollection<PendingDocumentsDto>(pendingDocuments);
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar los documentos por pagar del cliente: " + errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
            }
        }

        public async void LoadPendingAdvances()
        {
            if (SelectedClient != null)
            {
                // Same date mapping as LoadClientAccountState, driven by the separate advances
                // index.
                var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
                switch (PendingAdvancesDatesFilterValueIndex)
                {
                    case 1:
                        startDate = startDate.AddMonths(-3);
                        break;
                    case 2:
                        startDate = startDate.AddMonths(-6);
                        break;
                    case 3:
                        startDate = startDate.AddMonths(-9);
                        break;
                    case 4:
                        startDate = startDate.AddMonths(-12);
                        break;
                    case 5:
                        startDate = startDate.AddMonths(-500);
                        break;
                }
                // Results for a client that is no longer selected are dropped.
                var client = SelectedClient;
                var resultPendingAdvances = await _saacxcService.GetAdvancesPendingToTake(SelectedClient.CodClie, startDate, DateTime.Now);
                if (client != SelectedClient)
                    return;
                var pendingAdvances = resultPendingAdvances.PendingAdvances;
                var success = resultPendingAdvances.Success;
                var errorMessage = resultPendingAdvances.ErrorMessage;
                if (success)
                {
                    if (pendingAdvances != null)
                    {
                        // Assigning through the property also re-announces AdvancesAmount and
                        // ReferentialAdvancesAmount.
                        PendingAdvancesToTake = new ObservableCollection<PendingDocumentsDto>(pendingAdvances);
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar los adelantos del cliente: " + errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
            }
        }

        public async void LoadPriceRecalculation()
        {
            if (SelectedClient != null)
            {
                // Results for a client that is no longer selected are dropped.
                var client = SelectedClient;
                var resultPriceRecalculation = await _saacxcService.GetPriceRecalculation(SelectedClient.CodClie);
                if (client != SelectedClient)
                    return;
                var priceRecalculation = resultPriceRecalculation.PriceRecalculation;
                var success = resultPriceRecalculation.Success;
                var errorMessage = resultPriceRecalculation.ErrorMessage;
                if (success)
                {
                    if (priceRecalculation != null)
                    {
                        // Replacing the collection also discards any Actualizar marks set on the
                        // previously loaded rows.
                        PriceRecalculation = new ObservableCollection<InvoicesPriceRecalculationDto>(priceRecalculation);
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar la recalculación de precios del cliente: " + errorMessage, "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                }
            }
        }
    }
}
