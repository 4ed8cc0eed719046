/*
 * Collects the data for a customer advance payment or credit note and registers it through the
 * receivables service. Initialize loads the next correlative number, whether an operation type is
 * required and how the bank account is chosen. Search commands open modal dialogs resolved from
 * the Autofac scope, and lookup methods resolve typed codes, to fill the vendor, operation type,
 * bank account, notes and payment instruments. The complete command checks instrument references
 * and builds a CxCAdvancePayDto from this state. On success it can print a FastReport voucher and
 * then raises CloseWindow.
 */
using Autofac;
using Cuentas_por_cobrar.NavigationService;
using Cuentas_por_cobrar.ViewModel.Search;
using Entities.APPDtos;
using Entities.APPDtos.CXC;
using Entities.APPEntities;
using Entities.SAINTEntities;
using FastReport;
using Services.CXCConfiguratorService;
using Services.DatabaseService;
using Services.ReportService;
using Services.SAACXCService;
using Services.SACONFService;
using Services.SACORRELSISService;
using Services.SAESTAService;
using Services.SAOPERService;
using Services.SAVENDService;
using Services.SBCTASService;
using Services.SSUSRSService;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using static Cuentas_por_cobrar.ViewModel.CompleteAdvancePayViewModel;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// Holds the form state for one advance-payment entry. Initialize must run before the entry is
    /// completed, because it stores the customer code that becomes the DTO's beneficiary.
    /// </summary>
    public class CompleteAdvancePayViewModel : ViewModelBase
    {
        private readonly ILifetimeScope _scope;
        private readonly ISACONFService _saconfService;
        private readonly INavigationService _navigationService;
        private readonly ISAACXCService _saacxcService;
        private readonly ICXCConfiguratorService _cxcConfiguratorService;
        private readonly ISAESTAService _saestaService;
        private readonly ISSUSRSService _ssusrsService;
        private readonly ISACORRELSISService _sacorrelsisService;
        private readonly ISAVENDService _savendService;
        private readonly ISAOPERService _saoperService;
        private readonly ISBCTASService _sbctasService;
        private readonly IDatabaseService _databaseService;
        private readonly IReportService _reportService;

        #region Atributos


        /// <summary>
        /// Customer code received in Initialize; it has no bound property and is read only when the
        /// DTO is built.
        /// </summary>
        private string _codClie;
        private string _numeroD;
        private string _documentDetail;
        /// <summary>
        /// Defaults to the moment the view model is constructed, not the moment the operation is
        /// completed.
        /// </summary>
        private DateTime _operationDate = DateTime.Now;
        private ObservableCollection<OperationPaymentInstrumentDto> _paymentInstruments = new();
        private OperationPaymentInstrumentDto _selectedPaymentInstrument;
        /// <summary>
        /// Starts at 1 so that ReferentialTotalAmountToPay can divide by it before any instrument
        /// yields a referential amount.
        /// </summary>
        private decimal _actualExchangeRate = 1;
        private SAOPEREntity _operationType;
        private string _codOper;
        private SAVENDEntity _vendor;
        private string _codVend;
        private bool _canSelectBankAccount;
        private string _codCta;
        private SBCTASEntity _bankAccount;
        /// <summary>
        /// The ten notes are kept only in private fields; ExecuteEditNotesCommand edits them and
        /// ExecuteCompleteOperationCommand copies them into the DTO.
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
        /// <summary>
        /// Set to false while a completion is in progress; CanExecuteCompleteOperationCommand reads
        /// it, which blocks a second submission during the awaits.
        /// </summary>
        private bool _canPressCompleteButton = true;

        #endregion

        #region Propiedades

        public string NumeroD
        {
            get { return _numeroD; }
            set
            {
                _numeroD = value;
                OnPropertyChanged("NumeroD");
            }
        }

        public string DocumentDetail
        {
            get { return _documentDetail; }
            set
            {
                _documentDetail = value;
                OnPropertyChanged("DocumentDetail");
            }
        }

        public DateTime OperationDate
        {
            get { return _operationDate; }
            set
            {
                _operationDate = value;
                OnPropertyChanged("OperationDate");

            }
        }

        public ObservableCollection<OperationPaymentInstrumentDto> PaymentInstruments
        {
            get { return _paymentInstruments; }
            set
            {
                _paymentInstruments = value;
                OnPropertyChanged("PaymentInstruments");
            }
        }

        public OperationPaymentInstrumentDto SelectedPaymentInstrument
        {
            get { return _selectedPaymentInstrument; }
            set
            {
                _selectedPaymentInstrument = value;
                OnPropertyChanged("SelectedPaymentInstrument");
            }
        }

        /// <summary>
        /// The label follows the instrument count: "Anticipo" when at least one instrument is
        /// listed, otherwise "Nota de crédito".
        /// </summary>
        public string DocumentEmited { get { return PaymentInstruments.Count > 0 ? "Anticipo" : "Nota de crédito"; } }

        /// <summary>
        /// This and the other computed totals below raise no change notifications of their own;
        /// CanExecuteCompleteOperationCommand raises them whenever it is evaluated.
        /// </summary>
        public decimal TotalPaymentInstrumentsAmount { get { return PaymentInstruments.Sum(e => e.Amount); } }

        public decimal TotalPaymentInstrumentsReferentialAmount { get { return PaymentInstruments.Sum(e => e.ReferentialAmount); } }


        /// <summary>
        /// This sums the same Amount values as TotalPaymentInstrumentsAmount, so both totals are
        /// always equal.
        /// </summary>
        public decimal TotalAmountToPay { get { return PaymentInstruments.Sum(e => e.Amount); } }

        /// <summary>
        /// Converts the total with the current rate, for example 300 at rate 50 gives 6. It depends
        /// on ActualExchangeRate, so that setter raises this property too.
        /// </summary>
        public decimal ReferentialTotalAmountToPay { get { return PaymentInstruments.Sum(e => e.Amount) / ActualExchangeRate; } }

        public decimal ActualExchangeRate
        {
            get { return _actualExchangeRate; }
            set
            {
                _actualExchangeRate = value;
                OnPropertyChanged("ActualExchangeRate");
                // Raised here because the referential total is derived from this rate and has no
                // backing field of its own.
                OnPropertyChanged("ReferentialTotalAmountToPay");
            }
        }

        public SAOPEREntity OperationType
        {
            get
            {
                return _operationType;
            }
            set
            {
                _operationType = value;
                OnPropertyChanged("OperationType");
            }
        }

        public string CodOper
        {
            get { return _codOper; }
            set
            {
                _codOper = value;
                OnPropertyChanged("CodOper");
            }
        }

        public SAVENDEntity Vendor
        {
            get
            {
                return _vendor;
            }
            set
            {
                _vendor = value;
                OnPropertyChanged("Vendor");
            }
        }

        public string CodVend
        {
            get { return _codVend; }
            set
            {
                _codVend = value;
                OnPropertyChanged("CodVend");
            }
        }

        public bool CanSelectBankAccount
        {
            get { return _canSelectBankAccount; }
            set
            {
                _canSelectBankAccount = value;
                OnPropertyChanged("CanSelectBankAccount");
            }
        }

        public string CodCta
        {
            get { return _codCta; }
            set
            {
                _codCta = value;
                OnPropertyChanged("CodCta");
            }
        }

        public SBCTASEntity BankAccount
        {
            get
            {
                return _bankAccount;
            }
            set
            {
                _bankAccount = value;
                OnPropertyChanged("BankAccount");
            }
        }

        public bool OperationTypeAreRequired
        {
            get { return _operationTypeAreRequired; }
            set
            {
                _operationTypeAreRequired = value;
                OnPropertyChanged("OperationTypeAreRequired");
            }
        }

        public bool PrintVoucher
        {
            get { return _printVoucher; }
            set
            {
                _printVoucher = value;
                OnPropertyChanged("PrintVoucher");
            }
        }

        #endregion

        #region Comandos

        public ICommand SearchVendorCommand { get; }
        public ICommand SearchOperationTypeCommand { get; }
        public ICommand SearchPaymentInstrumentsCommand { get; }
        public ICommand RemovePaymentInstrumentsCommand { get; }
        public ICommand CompleteOperationCommand { get; }
        public ICommand EditNotesCommand { get; }
        public ICommand SearchAccountCommand { get; }
        #endregion

        #region Eventos

        public event Action CloseWindow;

        #endregion
        /// <summary>
        /// Stores the injected services and wires the commands. Only the remove and complete
        /// commands have CanExecute guards; the search and notes commands are always enabled.
        /// </summary>
        public CompleteAdvancePayViewModel(
            ILifetimeScope scope,
            ISACONFService saconfService,
            INavigationService navigationService,
            ISACORRELSISService sacorrelsisService,
            ISAVENDService savendService,
            ISAOPERService saoperService,
            ISAESTAService saestaService,
            ISSUSRSService ssusrsService,
            ISAACXCService saacxcService,
            ICXCConfiguratorService cxcConfiguratorService,
            ISBCTASService sbctasService,
            IDatabaseService databaseService, IReportService reportService)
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
            _cxcConfiguratorService = cxcConfiguratorService;
            _sbctasService = sbctasService;
            _databaseService = databaseService;
            _reportService = reportService;

            SearchAccountCommand = new ViewModelCommand(ExecuteSearchAccountCommand);
            SearchPaymentInstrumentsCommand = new ViewModelCommand(ExecuteSearchPaymentInstrumentsCommand);
            SearchOperationTypeCommand = new ViewModelCommand(ExecuteSearchOperationTypeCommand);
            RemovePaymentInstrumentsCommand = new ViewModelCommand(ExecuteRemovePaymentInstrumentsCommand, CanExecuteRemovePaymentInstrumentsCommand);
            CompleteOperationCommand = new ViewModelCommand(ExecuteCompleteOperationCommand, CanExecuteCompleteOperationCommand);
            EditNotesCommand = new ViewModelCommand(ExecuteEditNotesCommand);
            SearchVendorCommand = new ViewModelCommand(ExecuteSearchVendorCommand);
        }

        #region Inicializar
        /// <summary>
        /// Fetches the correlative under "PrxNotaCr" into NumeroD and the operation-type
        /// requirement before it loads the receivables configuration. The configuration decides
        /// CodCta and CanSelectBankAccount through three exclusive branches.
        /// </summary>
        public async Task Initialize(string codClie)
        {
            NumeroD = await _sacorrelsisService.GetCurrentCorrel("PrxNotaCr");
            OperationTypeAreRequired = await _saconfService.GetOperationTypeAreRequieredValue();
            // The customer code is stored before the configuration load, so it is kept even when
            // the method returns early on a configuration error.
            _codClie = codClie;

            (CXCConfiguratorEntity? cxcConfiguration, bool success, string errorMessage) = await _cxcConfiguratorService.GetCurrentConfiguration();

            // On failure the bank-account fields keep their defaults: CodCta is null and selection
            // stays disabled.
            if (!success)
            {
                MessageBox.Show($"Error al cargar la configuración: {errorMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // No configuration, or no bank registration: CodCta is cleared, so RegisterAdvancePay
            // later receives a null account.
            if (cxcConfiguration == null || !cxcConfiguration.RegisterInBank)
            {
                CodCta = null;
                CanSelectBankAccount = false;
                return;
            }

            // The account is picked during the transaction: the user's selection is enabled and
            // CodCta is left for the user to fill.
            if (cxcConfiguration.TakeAccountInTransaction)
            {
                CanSelectBankAccount = true;
                return;
            }

            // Otherwise the fixed account from the configuration is used, and CanSelectBankAccount
            // stays false.
            CodCta = cxcConfiguration.CodCta;
        }

        #endregion

        #region Métodos


        private bool CanExecuteRemovePaymentInstrumentsCommand(object obj)
        {
            return SelectedPaymentInstrument != null;
        }

        /// <summary>
        /// Besides returning the enable state, this recomputes the exchange rate and refreshes
        /// every computed total, so the totals shown only update when the command's CanExecute is
        /// evaluated.
        /// </summary>
        private bool CanExecuteCompleteOperationCommand(object obj)
        {
            // Only positive referential amounts go into the divisor, while the numerator on the
            // next step sums every Amount. For example, instruments of 100/2 and 50/1 give 150 / 3
            // = 50.
            var monto = PaymentInstruments.Where(e => e.ReferentialAmount > 0).Sum(e => e.ReferentialAmount);

            // When no instrument has a positive referential amount, the previous rate is kept
            // (initially 1).
            if (monto > 0)
            {
                ActualExchangeRate = PaymentInstruments.Sum(e => e.Amount) / monto;
                OnPropertyChanged("ActualExchangeRate");
            }
            OnPropertyChanged("TotalPaymentInstrumentsAmount");
            OnPropertyChanged("TotalPaymentInstrumentsReferentialAmount");
            OnPropertyChanged("DocumentEmited");
            OnPropertyChanged("TotalAmountToPay");
            OnPropertyChanged("ReferentialTotalAmountToPay");

            // A zero total passes the rounded check, so an empty instrument list can still be
            // completed when a detail is entered. The operation type is demanded only when
            // Initialize found it required.
            return decimal.Round(TotalPaymentInstrumentsAmount, 2) >= 0
                && !string.IsNullOrEmpty(DocumentDetail)
                && _canPressCompleteButton
                && (OperationType != null || !OperationTypeAreRequired);
        }

        /// <summary>
        /// The dialog is shown only if its Initialize succeeds. The selection is read right after
        /// NavigateToDialog returns, so the code relies on the dialog having closed by then.
        /// </summary>
        private async void ExecuteSearchAccountCommand(object obj)
        {
            var bankAccountSearchViewModel = _scope.ResolveNamed<BankAccountSearchViewModel>("BankAccountSearchViewModel");
            bool initialized = await bankAccountSearchViewModel.Initialize(0);

            if (initialized)
            {
                _navigationService.NavigateToDialog("BankAccountSearchView", bankAccountSearchViewModel);
                if (bankAccountSearchViewModel.OperationComplete)
                {
                    BankAccount = bankAccountSearchViewModel.SelectedBankAccount;
                    // Setting CodCta here does not call SearchBankAccountByCodCta; the entity
                    // comes directly from the dialog.
                    CodCta = bankAccountSearchViewModel.SelectedBankAccount.CodCta;
                }
            }
        }

        /// <summary>
        /// Uses the same 9, 1 arguments that SearchOperationTypeByCodOper passes to GetByCodOper,
        /// which keeps picked codes and typed codes consistent.
        /// </summary>
        private async void ExecuteSearchOperationTypeCommand(object obj)
        {
            var operationTypeSearchViewModel = _scope.ResolveNamed<OperationTypeSearchViewModel>("OperationTypeSearchViewModel");
            var initialized = await operationTypeSearchViewModel.Initialize(9, 1);

            if (initialized)
            {
                _navigationService.NavigateToDialog("OperationTypeSearchView", operationTypeSearchViewModel);
                if (operationTypeSearchViewModel.OperationComplete)
                {
                    CodOper = operationTypeSearchViewModel.SelectedOperationType.CodOper;
                    OperationType = operationTypeSearchViewModel.SelectedOperationType;
                }
            }
        }

        /// <summary>
        /// Unlike the other searches, this dialog has no Initialize step. A completed dialog with
        /// no selected seller leaves the current vendor unchanged.
        /// </summary>
        private void ExecuteSearchVendorCommand(object obj)
        {
            var sellerFinderViewModel = _scope.ResolveNamed<SellerFinderViewModel>("SellerFinderViewModel");
            _navigationService.NavigateToDialog("SellerFinderView", sellerFinderViewModel);

            if (sellerFinderViewModel.OperationComplete && sellerFinderViewModel.SelectedSeller != null)
            {
                Vendor = sellerFinderViewModel.SelectedSeller;
                CodVend = sellerFinderViewModel.SelectedSeller.CodVend;
            }
        }

        /// <summary>
        /// The current notes are copied into the dialog and copied back only when it completes, so
        /// cancelling keeps the previous ten values.
        /// </summary>
        private void ExecuteEditNotesCommand(object obj)
        {
            var notesViewModel = _scope.ResolveNamed<NotesViewModel>("NotesViewModel");
            notesViewModel.Note1 = _note1;
            notesViewModel.Note2 = _note2;
            notesViewModel.Note3 = _note3;
            notesViewModel.Note4 = _note4;
            notesViewModel.Note5 = _note5;
            notesViewModel.Note6 = _note6;
            notesViewModel.Note7 = _note7;
            notesViewModel.Note8 = _note8;
            notesViewModel.Note9 = _note9;
            notesViewModel.Note10 = _note10;
            _navigationService.NavigateToDialog("NotesView", notesViewModel);

            if (notesViewModel.OperationComplete)
            {
                _note1 = notesViewModel.Note1;
                _note2 = notesViewModel.Note2;
                _note3 = notesViewModel.Note3;
                _note4 = notesViewModel.Note4;
                _note5 = notesViewModel.Note5;
                _note6 = notesViewModel.Note6;
                _note7 = notesViewModel.Note7;
                _note8 = notesViewModel.Note8;
                _note9 = notesViewModel.Note9;
                _note10 = notesViewModel.Note10;
            }
        }

        /// <summary>
        /// Enabled only while SelectedPaymentInstrument is not null, per
        /// CanExecuteRemovePaymentInstrumentsCommand.
        /// </summary>
        private void ExecuteRemovePaymentInstrumentsCommand(object obj)
        {
            PaymentInstruments.Remove(SelectedPaymentInstrument);
        }

        private async void ExecuteCompleteOperationCommand(object obj)
        {
            // Disables the button through the CanExecute condition for the whole asynchronous
            // flow. Both exits that reach the end of the method, and the validation exit, restore
            // it.
            _canPressCompleteButton = false;

            if(PaymentInstruments != null)
            {
                // Only instruments with TipoIns 3 and a positive RefereLenght are checked, and a
                // null Refere counts as empty. For example, RefereLenght 6 with Refere "1234"
                // (length 4) is rejected, and only the first offender is reported.
                var paymentInstrumentWithWrongReference = PaymentInstruments.Where(e => e.RefereLenght > 0).FirstOrDefault(e => ((e.Refere ?? "").Length < e.RefereLenght) && e.TipoIns == 3);

                if(paymentInstrumentWithWrongReference != null)
                {
                    MessageBox.Show($"El instrumento de pago {paymentInstrumentWithWrongReference.Descrip} requiere una referencia de {paymentInstrumentWithWrongReference.RefereLenght} caracteres.",
                     "Referencia requerida", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    _canPressCompleteButton = true;
                    return;
                }
            }

            // CodOper and CodVend are null when nothing was chosen. The rate and totals come from
            // the values last recomputed by CanExecuteCompleteOperationCommand.
            CxCAdvancePayDto advancePayDto = new CxCAdvancePayDto()
            {
                CodBene = _codClie,
                CodEsta = _saestaService.GetCurrentCodEsta(),
                CodOper = OperationType?.CodOper,
                CodUsua = _ssusrsService.GetCurrentUser().CodUsua,
                CodVend = Vendor?.CodVend,
                DocumentDetail = DocumentDetail,
                ExchangeRate = ActualExchangeRate,
                OperationDate = OperationDate,
                TotalAmount = TotalPaymentInstrumentsAmount,
                ReferentialAmount = ReferentialTotalAmountToPay,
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
                PaymentInstruments = PaymentInstruments

            };

            // CodCta goes separately from the DTO. It is null when Initialize found no bank
            // registration, otherwise it is the configured or selected account.
            var (nroUnico, result, error) = await _saacxcService.RegisterAdvancePay(advancePayDto, CodCta);
            if (result)
            {
                MessageBox.Show("Pago registrado!", "Operación completada", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Printing happens only after a successful registration, because the voucher needs
                // the nroUnico the service returned. A report error does not stop the window from
                // closing.
                if (PrintVoucher)
                {
                    var (dbReport, isValid, reportError) = await _reportService.GetReportByName("CXC_Comprobante_ANT");
                    // Si el reporte existe, lo cargamos, mostramos el mensaje de error correspondiente
                    if (isValid)
                    {
                        if (dbReport != null)
                        {


                            try
                            {
                                // Inicializa el reporte y carga el archivo
                                Report report = new Report();
                                report.FileName = dbReport.Name;  // Nombre del reporte
                                report.LoadFromString(dbReport.Report);
                                // Replaces the stored report's first connection string with the
                                // application's own, so the voucher queries the current database.
                                report.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();
                                // Passes the registration's nroUnico to the report's "NroUnico"
                                // parameter, so the voucher shows the payment just recorded.
                                report.SetParameterValue("NroUnico", nroUnico);
                                report.Prepare();
                                report.Show();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error al cargar el reporte: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // Mensaje si no encuentra el reporte CXC_Comprobante_ANT
                            MessageBox.Show("Reporte CXC_Comprobante_ANT no encontrado", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        // Mensaje de error si la llamada al servicio de reportes falla
                        MessageBox.Show("Error al cargar el reporte: " + reportError, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Raised only on a successful registration. On failure the window stays open with
                // its data for another attempt.
                CloseWindow?.Invoke();
            }
            else
            {
                MessageBox.Show("Error al registrar el pago " + error, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            _canPressCompleteButton = true;
        }

        /// <summary>
        /// Adds an instrument picked in the dialog as a new line. TipoIns 6 selections are dropped
        /// silently and nothing is added.
        /// </summary>
        private async void ExecuteSearchPaymentInstrumentsCommand(object obj)
        {
            var paymentInstrumentSearchViewModel = _scope.ResolveNamed<PaymentInstrumentSearchViewModel>("PaymentInstrumentSearchViewModel");
            bool initialized = await paymentInstrumentSearchViewModel.Initialize(null);

            if (initialized)
            {
                _navigationService.NavigateToDialog("PaymentInstrumentSearchView", paymentInstrumentSearchViewModel);
                if (paymentInstrumentSearchViewModel.OperationComplete)
                {
                    var instrument = paymentInstrumentSearchViewModel.SelectedPaymentInstrument;

                    if (instrument.TipoIns == 6)
                    {
                        return;
                    }

                    // RefereLenght comes from the instrument's Minimo and is later enforced for
                    // TipoIns 3. The rate uses the instrument's Monto only when it exceeds 1: a
                    // Monto of 1 takes the current ActualExchangeRate instead.
                    OperationPaymentInstrumentDto paymentInstrument = new OperationPaymentInstrumentDto()
                    {
                        CodTarj = instrument.CodTarj,
                        TipoIns = instrument.TipoIns,
                        Descrip = instrument.Descrip,
                        Clase = instrument.Clase,
                        RefereLenght = instrument.Minimo,
                        OriginalExchangeRate = instrument.Monto,
                        ExchangeRate = instrument.Monto > 1 ? instrument.Monto : ActualExchangeRate,
                        MaxReferentialAmount = 10000000
                    };

                    // Both totals sum Amount over the same collection, so this difference is zero
                    // and the new line starts with an Amount of 0.
                    paymentInstrument.Amount = TotalAmountToPay - TotalPaymentInstrumentsAmount;

                    // Adding to the collection changes DocumentEmited to "Anticipo" once the
                    // totals are refreshed by CanExecute.
                    PaymentInstruments.Add(paymentInstrument);
                }
            }
        }

        /// <summary>
        /// Resolves a typed vendor code. An empty code gives a blank entity, and an unknown code
        /// clears the code and gives a blank entity. A service error only shows a message and
        /// leaves Vendor and CodVend unchanged.
        /// </summary>
        public async Task SearchSellerByCodVend()
        {
            if (!string.IsNullOrEmpty(CodVend))
            {
                var (seller, result, error) = await _savendService.GetSellerByCodVend(CodVend);
                if (result)
                {
                    if (seller != null)
                    {

                        Vendor = seller;
                    }
                    else
                    {
                        CodVend = string.Empty;
                        Vendor = new SAVENDEntity();
                    }
                }
                else
                {

                    MessageBox.Show("Error al cargar el vendedor: " + error);
                }

            }
            else
            {
                // A blank SAVENDEntity is used here instead of null, unlike the bank-account and
                // operation-type lookups, which reset to null.
                Vendor = new SAVENDEntity();
            }
        }

        /// <summary>
        /// Resolves a typed account code with the same 0 argument as the account dialog's
        /// Initialize. An unknown code clears CodCta, so a null or empty account reaches
        /// RegisterAdvancePay.
        /// </summary>
        public async Task SearchBankAccountByCodCta()
        {
            if (!string.IsNullOrEmpty(CodCta))
            {

                var (bankAccount, result, error) = await _sbctasService.SearchBankAccountByCodCta(CodCta, 0);
                if (result)
                {
                    if (bankAccount != null)
                    {
                        BankAccount = bankAccount;
                    }
                    else
                    {
                        // Clearing CodCta matters because CodCta, not BankAccount, is what
                        // ExecuteCompleteOperationCommand sends to the service.
                        CodCta = string.Empty;
                        BankAccount = null;
                    }
                }
                else
                {
                    MessageBox.Show("Error al cargar la cuenta bancaria: " + error);
                }

            }
            else
            {
                BankAccount = null;
            }
        }

        /// <summary>
        /// Resolves a typed operation code. An unknown code clears both CodOper and OperationType,
        /// so the complete command stays disabled while operation types are required. A service
        /// error leaves both unchanged.
        /// </summary>
        public async Task SearchOperationTypeByCodOper()
        {
            if (!string.IsNullOrEmpty(CodOper))
            {
                var (operationType, result, error) = await _saoperService.GetByCodOper(9, 1, CodOper);
                if (result)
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

                    MessageBox.Show("Error al cargar el tipo de operación: " + error);
                }

            }
            else
            {
                OperationType = null;
            }
        }
        #endregion
    }
}
