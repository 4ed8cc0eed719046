/*
 * View model of the dialog that registers a client's invoice (_documentType 0) or debit note (any
 * other value). Initialize must run first: it fixes the kind, shows the next correlative for it
 * and reads whether an operation type is required. The user fills the fields, picks a seller and
 * operation type either through finder dialogs or by typing codes that the view resolves on lost
 * focus, and may edit ten notes in a separate dialog. Completing builds a CxCDebitNoteDto, asks
 * the SAACXC service to register it, optionally shows a FastReport voucher, and raises CloseWindow
 * on success.
 */
using Autofac;
using Cuentas_por_cobrar.NavigationService;
using Cuentas_por_cobrar.ViewModel.Search;
using Entities.APPDtos.CXC;
using Entities.SAINTEntities;
using FastReport;
using Services.DatabaseService;
using Services.ReportService;
using Services.SAACXCService;
using Services.SACONFService;
using Services.SACORRELSISService;
using Services.SAESTAService;
using Services.SAOPERService;
using Services.SAVENDService;
using Services.SSUSRSService;
using System.Windows.Forms;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// Registers a pending invoice (operation 0) or debit note (operation 1) of a client
    /// </summary>
    public class DebitNotesViewModel : ViewModelBase
    {
        #region Campos
        /// <summary>
        /// 0 means invoice; set by Initialize, it chooses OperationName, the correlative field and
        /// the DTO's DocumentType.
        /// </summary>
        private int _documentType;
        private string _numeroD;
        private string _nroCtrol;
        private string _documentDetail;
        private DateTime _operationDate = DateTime.Now;
        private decimal _amount;
        /// <summary>
        /// Starts at 1 so ReferentialAmount equals Amount until a rate is entered.
        /// </summary>
        private decimal _exchangeRate = 1;
        private SAOPEREntity _operationType;
        private string _codOper;
        private SAVENDEntity _vendor;
        private string _codVend;
        /// <summary>
        /// Ten notes kept only in fields; ExecuteEditNotesCommand copies them to and from
        /// NotesViewModel, and they are sent with the document.
        /// </summary>
        private string _note1, _note2, _note3, _note4, _note5, _note6, _note7, _note8, _note9, _note10;
        private bool _operationTypeAreRequired;
        private bool _printVoucher;
        /// <summary>
        /// Blocks a second click while a registration is awaiting.
        /// </summary>
        private bool _canPressCompleteButton = true;
        private readonly ILifetimeScope _scope;
        private readonly ISACONFService _saconfService;
        private readonly INavigationService _navigationService;
        private readonly ISAACXCService _saacxcService;
        private readonly ISAESTAService _saestaService;
        private readonly ISSUSRSService _ssusrsService;
        private readonly ISACORRELSISService _sacorrelsisService;
        private readonly ISAVENDService _savendService;
        private readonly ISAOPERService _saoperService;
        private readonly IDatabaseService _databaseService;
        private readonly IReportService _reportService;
        #endregion
        #region Propiedades
        /// <summary>
        /// Client the document belongs to; assigned from outside, as no method here sets it.
        /// </summary>
        public string CodClie { get; set; }
        public string OperationName => _documentType == 0 ? "Facturas" : "Notas de débito";
        public string NumeroD
        {
            get { return _numeroD; }
            set { _numeroD = value; OnPropertyChanged(nameof(NumeroD)); }
        }
        public string NroCtrol
        {
            get { return _nroCtrol; }
            set { _nroCtrol = value; OnPropertyChanged(nameof(NroCtrol)); }
        }
        public string DocumentDetail
        {
            get { return _documentDetail; }
            set { _documentDetail = value; OnPropertyChanged(nameof(DocumentDetail)); }
        }
        public DateTime OperationDate
        {
            get { return _operationDate; }
            set { _operationDate = value; OnPropertyChanged(nameof(OperationDate)); }
        }
        public decimal ExchangeRate
        {
            get { return _exchangeRate; }
            // Both notifications are raised because ReferentialAmount is computed from
            // ExchangeRate.
            set { _exchangeRate = value; OnPropertyChanged(nameof(ExchangeRate)); OnPropertyChanged(nameof(ReferentialAmount)); }
        }
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; OnPropertyChanged(nameof(Amount)); OnPropertyChanged(nameof(ReferentialAmount)); }
        }
        /// <summary>
        /// Amount in the reference currency: Amount / ExchangeRate, or 0 when the rate is 0.
        /// Setting it writes Amount back: with rate 40, setting 25 gives Amount 1000, and Amount's
        /// setter raises both notifications.
        /// </summary>
        public decimal ReferentialAmount
        {
            get { return ExchangeRate == 0 ? 0 : Amount / ExchangeRate; }
            set { Amount = value * ExchangeRate; }
        }
        public SAOPEREntity OperationType
        {
            get { return _operationType; }
            set { _operationType = value; OnPropertyChanged(nameof(OperationType)); }
        }
        public string CodOper
        {
            get { return _codOper; }
            set { _codOper = value; OnPropertyChanged(nameof(CodOper)); }
        }
        public SAVENDEntity Vendor
        {
            get { return _vendor; }
            set { _vendor = value; OnPropertyChanged(nameof(Vendor)); }
        }
        public string CodVend
        {
            get { return _codVend; }
            set { _codVend = value; OnPropertyChanged(nameof(CodVend)); }
        }
        /// <summary>
        /// Read from configuration by Initialize; when true, completion needs an OperationType.
        /// </summary>
        public bool OperationTypeAreRequired
        {
            get { return _operationTypeAreRequired; }
            set { _operationTypeAreRequired = value; OnPropertyChanged(nameof(OperationTypeAreRequired)); }
        }
        /// <summary>
        /// When true, a successful registration shows the voucher report.
        /// </summary>
        public bool PrintVoucher
        {
            get { return _printVoucher; }
            set { _printVoucher = value; OnPropertyChanged(nameof(PrintVoucher)); }
        }
        #endregion
        #region Comando
        public ICommand SearchVendorCommand { get; }
        public ICommand SearchOperationTypeCommand { get; }
        public ICommand CompleteOperationCommand { get; }
        public ICommand EditNotesCommand { get; }
        #endregion
        #region Eventos
        /// <summary>
        /// Raised after a successful registration; the view answers it by closing with DialogResult
        /// true.
        /// </summary>
        public event Action CloseWindow;
        #endregion
        public DebitNotesViewModel(ILifetimeScope scope,
            ISACONFService saconfService,
            INavigationService navigationService,
            ISACORRELSISService sacorrelsisService,
            ISAVENDService savendService,
            ISAOPERService saoperService,
            ISAESTAService saestaService,
            ISSUSRSService ssusrsService,
            ISAACXCService saacxcService,
            IDatabaseService databaseService,
            IReportService reportService)
        {
            _scope = scope;
            _saconfService = saconfService;
            _navigationService = navigationService;
            _sacorrelsisService = sacorrelsisService;
            _savendService = savendService;
            _saoperService = saoperService;
            _saestaService = saestaService;
            _ssusrsService = ssusrsService;
            _saacxcService = saacxcService;
            _databaseService = databaseService;
            _reportService = reportService;

            // Only CompleteOperationCommand has a can-execute check; the other commands are always
            // enabled.
            SearchOperationTypeCommand = new ViewModelCommand(ExecuteSearchOperationTypeCommand);
            CompleteOperationCommand = new ViewModelCommand(ExecuteCompleteOperationCommand, CanExecuteCompleteOperationCommand);
            EditNotesCommand = new ViewModelCommand(ExecuteEditNotesCommand);
            SearchVendorCommand = new ViewModelCommand(ExecuteSearchVendorCommand);
        }

        #region Métodos iniciales
        /// <summary>
        /// Must be awaited before the dialog is used. NumeroD only displays the current
        /// correlative; it is not sent in the DTO, and the repository takes its own number from the
        /// same field when saving.
        /// </summary>
        public async Task Initialize(int documentType)
        {
            _documentType = documentType;
            OnPropertyChanged(nameof(OperationName));
            NumeroD = await _sacorrelsisService.GetCurrentCorrel(documentType == 0 ? "PrxFact" : "PrxNotaDb");
            OperationTypeAreRequired = await _saconfService.GetOperationTypeAreRequieredValue();
        }
        #endregion
        #region Métodos de condición
        private bool CanExecuteCompleteOperationCommand(object? obj)
        {
            // All must hold: positive Amount, non-empty detail and control number, a seller, no
            // registration in progress, and an operation type unless configuration waives it.
            // Example: with OperationTypeAreRequired false, a null OperationType still passes.
            return Amount > 0 &&
                !string.IsNullOrEmpty(DocumentDetail) &&
                !string.IsNullOrEmpty(NroCtrol) &&
                Vendor != null &&
                _canPressCompleteButton &&
                (OperationType != null || !OperationTypeAreRequired);
        }
        #endregion
        #region Ejecución de comandos
        private async void ExecuteCompleteOperationCommand(object? obj)
        {
            // Cleared first so a repeated click cannot register a second document during the
            // await; set again at the end on both outcomes.
            _canPressCompleteButton = false;
            // Vendor is non-null here because the can-execute check demands it; CodOper stays null
            // when no operation type was chosen and none is required.
            CxCDebitNoteDto debitNote = new()
            {
                DocumentType = _documentType,
                CodClie = CodClie,
                CodEsta = _saestaService.GetCurrentCodEsta(),
                CodOper = OperationType?.CodOper,
                CodUsua = _ssusrsService.GetCurrentUser().CodUsua,
                CodVend = Vendor.CodVend,
                Document = DocumentDetail,
                NroCtrol = NroCtrol,
                FechaE = OperationDate,
                Amount = Amount,
                ReferentialAmount = ReferentialAmount,
                ExchangeRate = ExchangeRate,
                Note1 = _note1,
                Note2 = _note2,
                Note3 = _note3,
                Note4 = _note4,
                Note5 = _note5,
                Note6 = _note6,
                Note7 = _note7,
                Note8 = _note8,
                Note9 = _note9,
                Note10 = _note10
            };

            // nroUnico is the new document's number, used below as the report parameter.
            var (nroUnico, success, message) = await _saacxcService.RegisterDebitNotes(debitNote);

            if (success)
            {
                MessageBox.Show("Documento registrado!", "Operación completada", MessageBoxButtons.OK, MessageBoxIcon.Information);

                if (PrintVoucher)
                {
                    // The voucher layout is fetched by name; a failed fetch and a missing report
                    // give different messages.
                    var (report, reportSuccess, reportMessage) = await _reportService.GetReportByName("CXC_Comprobante_ND");
                    if (reportSuccess && report != null)
                    {
                        Report fastReport = new() { FileName = report.Name };
                        fastReport.LoadFromString(report.Report);
                        // The stored layout's first connection is pointed at the application's
                        // database before preparing.
                        fastReport.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();
                        fastReport.SetParameterValue("NroUnico", nroUnico);
                        fastReport.Prepare();
                        fastReport.Show();
                    }
                    else
                    {
                        MessageBox.Show($"Error al cargar el reporte CXC_Comprobante_ND: {(reportSuccess ? "no encontrado" : reportMessage)}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Closing happens even when the voucher could not be loaded, because the document
                // is already saved.
                CloseWindow?.Invoke();
            }
            else
            {
                MessageBox.Show($"Error al registrar el documento {message}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            _canPressCompleteButton = true;
        }
        private void ExecuteSearchVendorCommand(object? obj)
        {
            // The finder is resolved by name from the Autofac scope and read as soon as
            // NavigateToDialog returns; the seller is taken only when the finder reports
            // completion.
            var viewModel = _scope.ResolveNamed<SellerFinderViewModel>("SellerFinderViewModel");
            _navigationService.NavigateToDialog("SellerFinderView", viewModel);
            if (viewModel.OperationComplete && viewModel.SelectedSeller != null)
            {
                Vendor = viewModel.SelectedSeller;
                // CodVend is synced so the code box shows the picked seller.
                CodVend = viewModel.SelectedSeller.CodVend;
            }
        }
        private void ExecuteEditNotesCommand(object? obj)
        {
            // Copies the ten notes into the editor and back only if accepted; cancelling keeps the
            // previous notes.
            var viewModel = _scope.ResolveNamed<NotesViewModel>("NotesViewModel");
            (viewModel.Note1, viewModel.Note2, viewModel.Note3, viewModel.Note4, viewModel.Note5) = (_note1, _note2, _note3, _note4, _note5);
            (viewModel.Note6, viewModel.Note7, viewModel.Note8, viewModel.Note9, viewModel.Note10) = (_note6, _note7, _note8, _note9, _note10);

            _navigationService.NavigateToDialog("NotesView", viewModel);

            if (viewModel.OperationComplete)
            {
                (_note1, _note2, _note3, _note4, _note5) = (viewModel.Note1, viewModel.Note2, viewModel.Note3, viewModel.Note4, viewModel.Note5);
                (_note6, _note7, _note8, _note9, _note10) = (viewModel.Note6, viewModel.Note7, viewModel.Note8, viewModel.Note9, viewModel.Note10);
            }
        }
        private async void ExecuteSearchOperationTypeCommand(object? obj)
        {
            var viewModel = _scope.ResolveNamed<OperationTypeSearchViewModel>("OperationTypeSearchViewModel");

            // 9 and 1 go to Initialize as the kind and active filters, the same pair
            // SearchOperationTypeByCodOper uses; the dialog opens only if the first page loaded.
            if (await viewModel.Initialize(9, 1))
            {
                _navigationService.NavigateToDialog("OperationTypeSearchView", viewModel);
                if (viewModel.OperationComplete)
                {
                    // SelectedOperationType is non-null here because the finder's select command
                    // requires it.
                    CodOper = viewModel.SelectedOperationType.CodOper;
                    OperationType = viewModel.SelectedOperationType;
                }
            }
        }
        #endregion
        #region métodos de ayuda
        /// <summary>
        /// Called by the view after the code box loses focus. An empty code clears Vendor; a lookup
        /// error keeps the previous seller and shows the message; an unknown code clears both the
        /// code and Vendor.
        /// </summary>
        public async Task SearchSellerByCodVend()
        {
            if (string.IsNullOrEmpty(CodVend))
            {
                Vendor = null;
                return;
            }
            var (seller, success, message) = await _savendService.GetSellerByCodVend(CodVend);
            if (!success)
            {
                MessageBox.Show($"Error al cargar el vendedor: {message}");
                return;
            }
            if (seller == null)
            {
                // Clearing the code shows the user it was not found, as Vendor becomes null below.
                CodVend = string.Empty;
            }
            Vendor = seller;
        }
        /// <summary>
        /// Same rules as SearchSellerByCodVend, filtered by the same 9 and 1 the finder uses, so
        /// typed and picked types come from the same set.
        /// </summary>
        public async Task SearchOperationTypeByCodOper()
        {
            if (string.IsNullOrEmpty(CodOper))
            {
                OperationType = null;
                return;
            }
            var (operationType, success, message) = await _saoperService.GetByCodOper(9, 1, CodOper);
            if (!success)
            {
                MessageBox.Show($"Error al cargar el tipo de operación: {message}");
                return;
            }
            if (operationType == null)
            {
                CodOper = string.Empty;
            }
            OperationType = operationType;
        }
        #endregion
    }
}
