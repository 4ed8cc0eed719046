/*
 * Builds a credit note for one client against the invoices in InvoicesToPay and registers it
 * through ISAACXCService. Initialize must run first: it stores the client code, shows the current
 * correlative for notes and reads whether an operation type is required. The user fills the header
 * directly or through lookup dialogs for vendor, operation type and notes, while totals are
 * derived on demand from the invoice list. On completion a CxCPayDto is built, the next
 * correlative is taken and the note is registered. Depending on the print flags, one or more
 * vouchers are then merged into a single FastReport preview before CloseWindow is raised.
 */
using Autofac;
using Cuentas_por_cobrar.NavigationService;
using Cuentas_por_cobrar.ViewModel.Search;
using Entities.APPDtos.CXC;
using Entities.APPEntities;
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
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    public class CreditNotesViewModel : ViewModelBase
    {
        #region Campos
        /// <summary>
        /// Client code set by Initialize and sent as CodBene. It has no property, so only
        /// Initialize changes it.
        /// </summary>
        private string _codClie;
        private string _numeroD;
        private string _nroCtrol;
        private string _documentDetail;
        private DateTime _operationDate = DateTime.Now;
        private bool _applyExchangeDifference = true;
        private SAOPEREntity _operationType;
        private string _codOper;
        private SAVENDEntity _vendor;
        private string _codVend;
        /// <summary>
        /// Created empty so the summing properties below work before any list is assigned.
        /// </summary>
        private ObservableCollection<CxCPayDetailedDto> _invoicesToPay = new();
        /// <summary>
        /// The ten notes exist only in fields. They are edited through the notes dialog and copied
        /// into the payment data on completion.
        /// </summary>
        private string _note1;
        private string _note2;
        private string _note3;
        private string _note4;
        private string _note5;
        private string _note6;
        private string _note7;
        private string _note8;
        private string _note9;
        private string _note10;
        private bool _operationTypeAreRequired;
        private bool _printVoucher;
        private bool _printExchangeRateDifferential;
        /// <summary>
        /// Prevents a second completion while one is running. ExecuteCompleteOperationCommand
        /// clears it at its start and restores it at its end.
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
        public ObservableCollection<CxCPayDetailedDto> InvoicesToPay
        {
            get { return _invoicesToPay; }
            set { _invoicesToPay = value; OnPropertyChanged(nameof(InvoicesToPay)); }
        }
        /// <summary>
        /// Pushes the flag into every invoice currently in the list, then notifies
        /// TotalAmountToPay, since each invoice's total is summed from its own state. Invoices
        /// added to the list later are not touched by this setter.
        /// </summary>
        public bool ApplyExchangeDifference
        {
            get { return _applyExchangeDifference; }
            set
            {
                _applyExchangeDifference = value;
                foreach (var invoice in InvoicesToPay)
                {
                    invoice.ApplyExchangeDifference = value;
                }
                OnPropertyChanged(nameof(ApplyExchangeDifference));
                OnPropertyChanged(nameof(TotalAmountToPay));
            }
        }
        /// <summary>
        /// These totals have no backing field and are recomputed from the list on every read. They
        /// refresh in the view only when some setter raises their names.
        /// </summary>
        public decimal AmountToPay { get { return InvoicesToPay.Sum(e => e.AmountToPay); } }
        public decimal ReferentialAmountToPay { get { return InvoicesToPay.Sum(e => e.ReferentialAmountToPay); } }
        /// <summary>
        /// Ratio of the two sums. Example: amounts 100 and 200 against referential amounts 10 and
        /// 10 give 300 / 20 = 15.
        /// </summary>
        public decimal ExchangeRate => AmountToPay / ReferentialAmountToPay;
        public decimal ExchangeDifference => InvoicesToPay.Sum(e => e.ExchangeDifference);
        /// <summary>
        /// The getter reads the first invoice's rate, or 0 for an empty list. The setter writes the
        /// same rate into every invoice, so after any assignment all invoices share one rate.
        /// </summary>
        public decimal ActualExchangeRate 
        {
            get { return InvoicesToPay.Select(e => e.ActualExchangeRate).FirstOrDefault(); }
            set
            {
                foreach (var item in InvoicesToPay)
                {
                    item.ActualExchangeRate = value;
                }
                OnPropertyChanged(nameof(ExchangeDifference));
                OnPropertyChanged(nameof(TotalAmountToPay));
            }
        }
        public decimal TotalAmountToPay { get => InvoicesToPay.Sum(e => e.TotalAmountToPay); }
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
        public bool OperationTypeAreRequired
        {
            get { return _operationTypeAreRequired; }
            set { _operationTypeAreRequired = value; OnPropertyChanged(nameof(OperationTypeAreRequired)); }
        }
        public bool PrintVoucher
        {
            get { return _printVoucher; }
            set
            {
                _printVoucher = value;
                OnPropertyChanged(nameof(PrintVoucher));
                OnPropertyChanged(nameof(ShowPrintExchangeRateDifferentialButton));
            }
        }
        public bool PrintExchangeRateDifferential 
        {
            get { return _printExchangeRateDifferential; }
            set { _printExchangeRateDifferential = value; OnPropertyChanged(nameof(PrintExchangeRateDifferential)); }
        }
        /// <summary>
        /// Its change notification is raised from the PrintVoucher setter.
        /// </summary>
        public bool ShowPrintExchangeRateDifferentialButton => PrintVoucher && ExchangeDifference != 0;
        #endregion
        #region Comando
        public ICommand SearchVendorCommand { get; }
        public ICommand SearchOperationTypeCommand { get; }
        public ICommand CompleteOperationCommand { get; }
        public ICommand EditNotesCommand { get; }
        #endregion
        #region Eventos
        /// <summary>
        /// Raised after a successful registration, once the report preview call has returned.
        /// </summary>
        public event Action CloseWindow;
        #endregion
        public CreditNotesViewModel(ILifetimeScope scope,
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

            SearchOperationTypeCommand = new ViewModelCommand(ExecuteSearchOperationTypeCommand);
            CompleteOperationCommand = new ViewModelCommand(ExecuteCompleteOperationCommand, CanExecuteCompleteOperationCommand);
            EditNotesCommand = new ViewModelCommand(ExecuteEditNotesCommand);
            SearchVendorCommand = new ViewModelCommand(ExecuteSearchVendorCommand);
        }

        #region Métodos iniciales
        public async Task Initialize(string codClie)
        {
            // Only displays the current correlative. The number actually saved with the note is
            // requested with GetNextCorrel when the operation completes.
            NumeroD = await _sacorrelsisService.GetCurrentCorrel("PrxNotaCr");
            OperationTypeAreRequired = await _saconfService.GetOperationTypeAreRequieredValue();
            _codClie = codClie;
        }
        #endregion
        #region Métodos de condición
        /// <summary>
        /// DocumentDetail, NroCtrol and Vendor must all be set, and no completion may be running.
        /// The operation type is needed only when OperationTypeAreRequired is true. Example:
        /// everything filled, OperationType null and OperationTypeAreRequired false gives true.
        /// </summary>
        private bool CanExecuteCompleteOperationCommand(object? obj)
        {
            if (!string.IsNullOrEmpty(DocumentDetail) &&
                !string.IsNullOrEmpty(NroCtrol) &&
                Vendor != null &&
                _canPressCompleteButton == true)
            {
                if(OperationType != null || OperationTypeAreRequired == false)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Ejecución de comandos
        private async void ExecuteCompleteOperationCommand(object? obj)
        {
            _canPressCompleteButton = false;
            // CodOper stays null when no operation type is chosen. IVAWithholdingNumber is empty
            // and its date is the current time. The shared ActualExchangeRate is sent as the rate
            // for the whole payment.
            CxCPayDto payData = new()
            {
                CodBene = _codClie,
                CodEsta = _saestaService.GetCurrentCodEsta(),
                CodOper = OperationType != null ? OperationType.CodOper : null,
                CodUsua = _ssusrsService.GetCurrentUser().CodUsua,
                CodVend = Vendor.CodVend,
                Document = DocumentDetail,
                IVAWithholdingNumber = string.Empty,
                IVAWithholdingDate = DateTime.Now,
                ExchangeRate = ActualExchangeRate,
                FechaE = OperationDate,
                NumeroD = await _sacorrelsisService.GetNextCorrel("PrxNotaCr"),
                NroCtrol = NroCtrol,
                Note1 = _note1,
                Note2 = _note2,
                Note3 = _note3,
                Note4 = _note4,
                Note5 = _note5,
                Note6 = _note6,
                Note7 = _note7,
                Note8 = _note8,
                Note9 = _note9,
                Note10 = _note10,
                PaymentDetailed = InvoicesToPay,
            };

            // Returns two identifiers: one for the credit note and an optional one for the
            // exchange difference operation. Both are used below as the NroUnico report parameter.
            var (creditNoteOperationNroUnico, exchangeRateOperationNroUnico, success, message) = await _saacxcService.RegisterCreditNotes(payData);

            if (success)
            {
                MessageBox.Show($"Pago registrado!",
                    "Operación completada", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // An empty report is prepared first so each later Prepare(true) appends its pages
                // to one shared preview.
                Report reportMaster = new();
                reportMaster.Prepare();

                // Row 0 prints the credit note voucher whenever PrintVoucher is on. Rows 1 and 2
                // print the exchange difference document only when both print flags are on and an
                // identifier was returned. A positive difference picks CXC_Comprobante_ND and a
                // negative one CXC_Comprobante_NC. A difference of zero picks neither, so at most
                // one of those two rows runs.
                var reportsRequested = new List<(string Name, bool PrintReport, int Index)>
                {
                    ("CXC_Comprobante_NC", PrintVoucher, 0),
                    ("CXC_Comprobante_ND", PrintVoucher && PrintExchangeRateDifferential && exchangeRateOperationNroUnico.HasValue && payData.ExchangeDifference > 0, 1),
                    ("CXC_Comprobante_NC", PrintVoucher && PrintExchangeRateDifferential && exchangeRateOperationNroUnico.HasValue && payData.ExchangeDifference < 0, 2),
                };

                foreach (var (name, printReport, index) in reportsRequested)
                {
                    if (!printReport)
                    {
                        continue;
                    }
                    // A report that fails to load or is missing shows an error and is skipped. The
                    // remaining requested reports are still processed.
                    var (report, reportSuccess, reportMessage) = await _reportService.GetReportByName(name);
                    if (reportSuccess)
                    {
                        if (report != null)
                        {
                            reportMaster.FileName = report.Name;
                            reportMaster.LoadFromString(report.Report);
                            // The stored report's first data connection is replaced with the
                            // application's current connection string before preparing.
                            reportMaster.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();

                            // Index 0 uses the credit note identifier; the other rows use the
                            // exchange difference identifier.
                            int? nroUnico = index == 0 ? creditNoteOperationNroUnico : exchangeRateOperationNroUnico;
                            reportMaster.SetParameterValue("NroUnico", nroUnico);
                            // Passing true appends this report's pages to those already prepared
                            // instead of replacing them.
                            reportMaster.Prepare(true);
                        }
                        else
                        {
                            MessageBox.Show($"Reporte {name} no encontrado",
                            "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show($"Error al cargar el reporte {name}: {reportMessage}",
                        "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // The preview opens only when at least one report added pages. If none were
                // requested or all failed, the window closes without a preview.
                if (reportMaster.Pages.Count > 0)
                {
                    reportMaster.ShowPrepared();
                }

                CloseWindow?.Invoke();
            }
            else
            {
                MessageBox.Show($"Error al registrar el pago {message}",
                    "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Re-enabled after both outcomes, so the user can retry after a failed registration.
            _canPressCompleteButton = true;
           
        }
        private void ExecuteSearchVendorCommand(object? obj)
        {
            var viewModel = _scope.ResolveNamed<SellerFinderViewModel>("SellerFinderViewModel");
            _navigationService.NavigateToDialog("SellerFinderView", viewModel);
            // The vendor is taken only when the dialog completed with a selection. Otherwise the
            // current Vendor and CodVend are kept.
            if (viewModel.OperationComplete && viewModel.SelectedSeller != null)
            {
                Vendor = viewModel.SelectedSeller;
                CodVend = viewModel.SelectedSeller.CodVend;
            }
        }
        private void ExecuteEditNotesCommand(object? obj)
        {
            var viewModel = _scope.ResolveNamed<NotesViewModel>("NotesViewModel");
            // Current notes are copied into the dialog and copied back only when it completes, so
            // cancelling leaves the previous notes untouched.
            viewModel.Note1 = _note1;
            viewModel.Note2 = _note2;
            viewModel.Note3 = _note3;
            viewModel.Note4 = _note4;
            viewModel.Note5 = _note5;
            viewModel.Note6 = _note6;
            viewModel.Note7 = _note7;
            viewModel.Note8 = _note8;
            viewModel.Note9 = _note9;
            viewModel.Note10 = _note10;

            _navigationService.NavigateToDialog("NotesView", viewModel);

            if (viewModel.OperationComplete)
            {
                _note1 = viewModel.Note1;
                _note2 = viewModel.Note2;
                _note3 = viewModel.Note3;
                _note4 = viewModel.Note4;
                _note5 = viewModel.Note5;
                _note6 = viewModel.Note6;
                _note7 = viewModel.Note7;
                _note8 = viewModel.Note8;
                _note9 = viewModel.Note9;
                _note10 = viewModel.Note10;
            }
        }
        private async void ExecuteSearchOperationTypeCommand(object? obj)
        {
            var viewModel = _scope.ResolveNamed<OperationTypeSearchViewModel>("OperationTypeSearchViewModel");

            // The arguments 9 and 1 match those passed to GetByCodOper in
            // SearchOperationTypeByCodOper.
            if (await viewModel.Initialize(9, 1))
            {
                _navigationService.NavigateToDialog("OperationTypeSearchView", viewModel);
                if (viewModel.OperationComplete)
                {
                    CodOper = viewModel.SelectedOperationType.CodOper;
                    OperationType = viewModel.SelectedOperationType;
                }
            }
        }
        #endregion
        #region métodos de ayuda
        /// <summary>
        /// Resolves a typed vendor code. A found seller sets Vendor, while an unknown code clears
        /// both CodVend and Vendor. A service error shows a message and leaves both unchanged. An
        /// empty code clears only Vendor.
        /// </summary>
        public async Task SearchSellerByCodVend()
        {
            if (!string.IsNullOrEmpty(CodVend))
            {
                var (seller, success, message) = await _savendService.GetSellerByCodVend(CodVend);
                if (success)
                {
                    if (seller != null)
                    {
                        Vendor = seller;
                    }
                    else
                    {
                        CodVend = string.Empty;
                        Vendor = null;
                    }
                }
                else
                {
                    MessageBox.Show($"Error al cargar el vendedor: {message}");
                }
            }
            else
            {
                Vendor = null;
            }
        }
        /// <summary>
        /// Works like SearchSellerByCodVend, but for operation types. An unknown code clears
        /// CodOper and OperationType, an error keeps both, and an empty code clears only
        /// OperationType.
        /// </summary>
        public async Task SearchOperationTypeByCodOper()
        {
            if (!string.IsNullOrEmpty(CodOper))
            {
                var (operationType, success, message) = await _saoperService.GetByCodOper(9, 1, CodOper);
                if (success)
                {
                    if (operationType != null)
                    {
                        OperationType = operationType;
                    }
                    else
                    {
                        CodOper = string.Empty;
                        OperationType = null;
                    }
                }
                else
                {
                    MessageBox.Show($"Error al cargar el tipo de operación: {message}");
                }
            }
            else
            { OperationType = null; }
        }
        #endregion
    }
}
