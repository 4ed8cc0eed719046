/*
 * Drives the dialog that finishes a customer's payment of a set of receivable invoices. It totals
 * the per-invoice DTOs in InvoicesToPay, lets the user add payment instruments and pick a vendor,
 * operation type, bank account and notes through dialogs resolved from the Autofac scope, then
 * registers everything with ISAACXCService and prints vouchers with FastReport. Initialize must
 * run first, since it stores the client code and loads the bank-account configuration. Most totals
 * are recomputed on every read, so the view sees them only when a PropertyChanged event is raised,
 * and CanExecuteCompleteOperationCommand raises several of them each time it runs.
 */
using Autofac;
using Entities.APPDtos;
using Entities.APPDtos.CXC;
using Entities.APPEntities;
using Entities.SAINTEntities;
using FastReport;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Cuentas_por_cobrar.NavigationService;
using Cuentas_por_cobrar.ViewModel.Search;
using Services.CXCConfiguratorService;
using Services.SAACXCService;
using Services.SACONFService;
using Services.SACORRELSISService;
using Services.SAESTAService;
using Services.SAOPERService;
using Services.SBCTASService;
using Services.SSUSRSService;
using Services.SAVENDService;
using Services.DatabaseService;
using Services.ReportService;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Cuentas_por_cobrar.ViewModel
{
    public class CompleteInvoicesPayViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only to resolve a fresh, named search or notes view model each time a dialog is
        /// opened.
        /// </summary>
        private readonly ILifetimeScope _scope;

        private readonly ICXCConfiguratorService _cxcConfiguratorService;
        private readonly ISACONFService _saconfService;
        private readonly INavigationService _navigationService;
        private readonly ISAACXCService _saacxcService;
        private readonly ISAESTAService _saestaService;
        private readonly ISSUSRSService _ssusrsService;
        private readonly ISACORRELSISService _sacorrelsisService;
        private readonly ISAVENDService _savendService;
        private readonly ISAOPERService _saoperService;
        private readonly ISBCTASService _sbctasService;
        private readonly IDatabaseService _databaseService;
        private readonly IReportService _reportService;

        /// <summary>
        /// Set only by Initialize; sent as the beneficiary of the payment and used to look up the
        /// client's advance balance.
        /// </summary>
        private string _codClie;
        private string _numeroD;
        private string _documentDetail;
        private DateTime _operationDate = DateTime.Now;
        private bool _applyExchangeDifference = true;
        private ObservableCollection<CxCPayDetailedDto> _invoicesToPay = new();
        private ObservableCollection<OperationPaymentInstrumentDto> _paymentInstruments = new();
        private OperationPaymentInstrumentDto _selectedPaymentInstrument;
        /// <summary>
        /// -1 stands for no selected row, matching the usual list-index convention.
        /// </summary>
        private int _selectedPaymentInstrumentIndex = -1;
        private string _ivaWithholdingNumber;
        private DateTime _ivaWithholdingDate = DateTime.Now;
        private SAOPEREntity _operationType;
        private string _codOper;
        private SAVENDEntity _vendor;
        private string _codVend;
        private bool _canSelectBankAccount;
        private string _codCta;
        private SBCTASEntity _bankAccount;
        /// <summary>
        /// The ten notes live only in these fields; ExecuteEditNotesCommand edits them and
        /// ExecuteCompleteOperationCommand copies them into the payment.
        /// </summary>
        private string _note1, _note2, _note3, _note4, _note5, _note6, _note7, _note8, _note9, _note10;
        private bool _operationTypeAreRequired;
        private bool _generateAdvancesForExcessPayments;
        private bool _printVoucher;
        private bool _printAdvancedPayment;
        private bool _printExchangeRateDifferential;
        /// <summary>
        /// Cleared while ExecuteCompleteOperationCommand is running so
        /// CanExecuteCompleteOperationCommand disables the button and a second click cannot
        /// register the same payment twice.
        /// </summary>
        private bool _canPressCompleteButton = true;

        public string NumeroD
        {
            get => _numeroD;
            set
            {
                _numeroD = value;
                OnPropertyChanged(nameof(NumeroD));
            }
        }
        public string DocumentDetail
        {
            get => _documentDetail;
            set
            {
                _documentDetail = value;
                OnPropertyChanged(nameof(DocumentDetail));
            }
        }
        public DateTime OperationDate
        {
            get => _operationDate;
            set
            {
                _operationDate = value;
                OnPropertyChanged(nameof(OperationDate));
            }
        }
        public ObservableCollection<CxCPayDetailedDto> InvoicesToPay
        {
            get => _invoicesToPay;
            set
            {
                _invoicesToPay = value;
                OnPropertyChanged(nameof(InvoicesToPay));
            }
        }
        /// <summary>
        /// The setter pushes the flag into every invoice, then assigns ExchangeRate to
        /// ActualExchangeRate, which resets each invoice's actual rate to the aggregate rate and
        /// raises ExchangeDifference and TotalAmountToPay through that setter.
        /// </summary>
        public bool ApplyExchangeDifference
        {
            get => _applyExchangeDifference;
            set
            {
                _applyExchangeDifference = value;
                foreach (CxCPayDetailedDto e in InvoicesToPay)
                    e.ApplyExchangeDifference = value;
                ActualExchangeRate = ExchangeRate;
                OnPropertyChanged(nameof(ApplyExchangeDifference));
                OnPropertyChanged(nameof(TotalAmountToPay));
            }
        }
        /// <summary>
        /// These sums are recomputed from the invoices on every read and raise no change
        /// notification of their own.
        /// </summary>
        public decimal AmountToPay => InvoicesToPay.Sum(e => e.AmountToPay);
        public decimal ReferentialAmountToPay => InvoicesToPay.Sum(e => e.ReferentialAmountToPay);
        public decimal WithholdingAmount => InvoicesToPay.Sum(e => e.WithholdingAmount);
        public decimal ReferentialWithholdingAmount => InvoicesToPay.Sum(e => e.ReferentialWithholdingAmount);
        public decimal IVAWithholdingAmount => InvoicesToPay.Sum(e => e.IVAWithholdingAmount);
        public decimal ReferentialIVAWithholdingAmount => InvoicesToPay.Sum(e => e.ReferentialIVAWithholdingAmount);
        public decimal Subtotal => InvoicesToPay.Sum(e => e.Subtotal);
        public decimal ReferentialSubtotal => InvoicesToPay.Sum(e => e.ReferentialSubtotal);
        /// <summary>
        /// Aggregate rate of the selected invoices, for example 3650 / 100 = 36.5000; it needs a
        /// non-zero ReferentialAmountToPay because decimal division by zero throws.
        /// </summary>
        public decimal ExchangeRate => Math.Round(AmountToPay / ReferentialAmountToPay, 4);
        public decimal ExchangeDifference => InvoicesToPay.Sum(e => e.ExchangeDifference);
        public decimal ActualExchangeRate
        {
            // The getter reads only the first invoice, or 0 when the list is empty; the setter
            // writes the same rounded rate to every invoice so they stay equal.
            get => Math.Round(InvoicesToPay.Select(e => e.ActualExchangeRate).FirstOrDefault(), 4);
            set
            {
                foreach (CxCPayDetailedDto e in InvoicesToPay)
                    e.ActualExchangeRate = Math.Round(value, 4);
                OnPropertyChanged(nameof(ExchangeDifference));
                OnPropertyChanged(nameof(TotalAmountToPay));
            }
        }
        public decimal TotalAmountToPay
        {
            get => InvoicesToPay.Sum(e => e.TotalAmountToPay);
            // Typing a total back-solves the rate: 3700 over a ReferentialSubtotal of 100 gives
            // 37.0000, and the getter then returns the sum the invoices compute with that rate,
            // which may differ slightly from what was typed after rounding.
            set
            {
                // A zero referential subtotal is skipped because the rate could not be derived
                // from it.
                if (ReferentialSubtotal == 0)
                    return;
                ActualExchangeRate = Math.Round(value / ReferentialSubtotal, 4);
                OnPropertyChanged(nameof(ActualExchangeRate));
            }
        }
        public ObservableCollection<OperationPaymentInstrumentDto> PaymentInstruments
        {
            get => _paymentInstruments;
            set
            {
                _paymentInstruments = value;
                OnPropertyChanged(nameof(PaymentInstruments));
            }
        }
        public OperationPaymentInstrumentDto SelectedPaymentInstrument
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
        /// <summary>
        /// Bolivar and referential totals of all payment instruments, compared against
        /// TotalAmountToPay when deciding whether the operation can complete.
        /// </summary>
        public decimal TotalPaymentInstrumentsAmount => PaymentInstruments.Sum(e => e.Amount);
        public decimal TotalPaymentInstrumentsReferentialAmount => PaymentInstruments.Sum(e => e.ReferentialAmount);
        /// <summary>
        /// The IVA withholding number and date are shown only when at least one invoice carries an
        /// IVA withholding.
        /// </summary>
        public bool ShowIVAWithholdingComponents => IVAWithholdingAmount > 0;
        public string IVAWithholdingNumber
        {
            get => _ivaWithholdingNumber;
            set
            {
                _ivaWithholdingNumber = value;
                OnPropertyChanged(nameof(IVAWithholdingNumber));
            }
        }
        public DateTime IVAWithholdingDate
        {
            get => _ivaWithholdingDate;
            set
            {
                _ivaWithholdingDate = value;
                OnPropertyChanged(nameof(IVAWithholdingDate));
            }
        }
        public SAOPEREntity OperationType
        {
            get => _operationType;
            set
            {
                _operationType = value;
                OnPropertyChanged(nameof(OperationType));
            }
        }
        public string CodOper
        {
            get => _codOper;
            set
            {
                _codOper = value;
                OnPropertyChanged(nameof(CodOper));
            }
        }
        public SAVENDEntity Vendor
        {
            get => _vendor;
            set
            {
                _vendor = value;
                OnPropertyChanged(nameof(Vendor));
            }
        }
        public string CodVend
        {
            get => _codVend;
            set
            {
                _codVend = value;
                OnPropertyChanged(nameof(CodVend));
            }
        }
        public bool CanSelectBankAccount
        {
            get => _canSelectBankAccount;
            set
            {
                _canSelectBankAccount = value;
                OnPropertyChanged(nameof(CanSelectBankAccount));
            }
        }
        public string CodCta
        {
            get => _codCta;
            set
            {
                _codCta = value;
                OnPropertyChanged(nameof(CodCta));
            }
        }
        public SBCTASEntity BankAccount
        {
            get => _bankAccount;
            set
            {
                _bankAccount = value;
                OnPropertyChanged(nameof(BankAccount));
            }
        }
        public bool OperationTypeAreRequired
        {
            get => _operationTypeAreRequired;
            set
            {
                _operationTypeAreRequired = value;
                OnPropertyChanged(nameof(OperationTypeAreRequired));
            }
        }
        public string ButtonToGenerateAdvancesForExcessPaymentsText
        {
            get
            {
                // Excess is instruments minus amount due in each currency: instruments of 4000
                // against a total of 3650 give 350.00 Bs.
                decimal amount = PaymentInstruments.Sum(e => e.Amount) - TotalAmountToPay,
                        referentialAmount = PaymentInstruments.Sum(e => e.ReferentialAmount) - ReferentialSubtotal;

                return $"Generar anticipo por excedente de pago: {amount.ToString("#,#0.00")} Bs. ({referentialAmount.ToString("#,#0.00")}$)";
            }
        }
        public bool ShowButtonToGenerateAdvancesForExcessPayments
        {
            // Both sides are rounded to two decimals so a sub-cent difference left by rate
            // rounding does not offer an advance.
            get => Math.Round(PaymentInstruments.Sum(e => e.Amount), 2) > Math.Round(TotalAmountToPay, 2);
        }
        public bool GenerateAdvancesForExcessPayments
        {
            get => _generateAdvancesForExcessPayments;
            set
            {
                _generateAdvancesForExcessPayments = value;
                OnPropertyChanged(nameof(GenerateAdvancesForExcessPayments));
            }
        }
        public bool PrintVoucher
        {
            get => _printVoucher;
            set
            {
                _printVoucher = value;
                OnPropertyChanged(nameof(PrintVoucher));
                // The two print-option buttons depend on PrintVoucher, so their visibility is
                // refreshed here.
                OnPropertyChanged(nameof(ShowPrintAdvancedPaymentButton));
                OnPropertyChanged(nameof(ShowPrintExchangeRateDifferentialButton));
            }
        }
        public bool PrintAdvancedPayment
        {
            get => _printAdvancedPayment;
            set
            {
                _printAdvancedPayment = value;
                OnPropertyChanged(nameof(PrintAdvancedPayment));
            }
        }
        public bool ShowPrintAdvancedPaymentButton
        {
            // The advance voucher option is offered only when a voucher is printed, an advance is
            // requested and there really is an overpayment.
            get => PrintVoucher && GenerateAdvancesForExcessPayments && ShowButtonToGenerateAdvancesForExcessPayments;
        }
        public bool PrintExchangeRateDifferential
        {
            get => _printExchangeRateDifferential;
            set
            {
                _printExchangeRateDifferential = value;
                OnPropertyChanged(nameof(PrintExchangeRateDifferential));
            }
        }
        public bool ShowPrintExchangeRateDifferentialButton
        {
            // The differential voucher option needs a voucher and a non-zero exchange difference
            // of either sign.
            get => PrintVoucher && ExchangeDifference != 0;
        }

        /// <summary>
        /// The total can be edited only when there is a positive subtotal to derive a rate from.
        /// </summary>
        public bool CanModifyTotalAmount => Subtotal > 0;

        public ICommand SearchAccountCommand { get; }
        public ICommand SearchVendorCommand { get; }
        public ICommand SearchOperationTypeCommand { get; }
        public ICommand SearchPaymentInstrumentsCommand { get; }
        public ICommand RemovePaymentInstrumentsCommand { get; }
        public ICommand CompleteOperationCommand { get; }
        public ICommand EditNotesCommand { get; }

        /// <summary>
        /// Raised for the view, which moves focus to the instruments list or closes the window.
        /// </summary>
        public event Action SetPaymentInstrumentsListFocus;
        public event Action CloseWindow;

        public CompleteInvoicesPayViewModel(ILifetimeScope scope, ISACONFService saconfService, 
                                            INavigationService navigationService, ISACORRELSISService sacorrelsisService, 
                                            ISAVENDService savendService, ISAOPERService saoperService, 
                                            ISAESTAService saestaService, ISSUSRSService ssusrsService, 
                                            ISAACXCService saacxcService, ICXCConfiguratorService cxcConfiguratorService, 
                                            ISBCTASService sbctasService, IDatabaseService databaseService, 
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
            _cxcConfiguratorService = cxcConfiguratorService;
            _sbctasService = sbctasService;
            _databaseService = databaseService;
            _reportService = reportService;

            // Only the instrument search, instrument removal and completion commands have
            // CanExecute predicates; the other commands are always enabled.
            SearchAccountCommand = new ViewModelCommand(ExecuteSearchAccountCommand);
            SearchPaymentInstrumentsCommand = new ViewModelCommand(ExecuteSearchPaymentInstrumentsCommand, CanExecuteSearchPaymentInstrumentsCommand);
            SearchOperationTypeCommand = new ViewModelCommand(ExecuteSearchOperationTypeCommand);
            RemovePaymentInstrumentsCommand = new ViewModelCommand(ExecuteRemovePaymentInstrumentsCommand, CanExecuteRemovePaymentInstrumentsCommand);
            CompleteOperationCommand = new ViewModelCommand(ExecuteCompleteOperationCommand, CanExecuteCompleteOperationCommand);
            EditNotesCommand = new ViewModelCommand(ExecuteEditNotesCommand);
            SearchVendorCommand = new ViewModelCommand(ExecuteSearchVendorCommand);
        }

        /// <summary>
        /// Loads the receipt number, the operation-type requirement and the bank-account mode; the
        /// CodCta and CanSelectBankAccount values it leaves decide how the bank account is filled
        /// in.
        /// </summary>
        public async Task Initialize(string codClie)
        {
            // Only shows the current receipt number; the number actually stored is taken with
            // GetNextCorrel when the operation completes.
            NumeroD = await _sacorrelsisService.GetCurrentCorrel("PrxRecibo");
            _codClie = codClie;
            
            OperationTypeAreRequired = await _saconfService.GetOperationTypeAreRequieredValue();

            (CXCConfiguratorEntity? cxcConfiguration, bool success, string errorMessage) = await _cxcConfiguratorService.GetCurrentConfiguration();

            // On a load error the message is shown and the bank-account fields keep their
            // defaults: no account and no selection.
            if (!success)
            {
                MessageBox.Show($"Error al cargar la configuración: {errorMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Without a configuration the payment is not tied to a bank account.
            if (cxcConfiguration == null)
            {
                CodCta = null;
                CanSelectBankAccount = false;
                return;
            }

            // Bank registration switched off also clears the account and hides its selection.
            if (!cxcConfiguration.RegisterInBank)
            {
                CodCta = null;
                CanSelectBankAccount = false;
                return;
            }

            // The user must pick the account for this transaction, and
            // CanExecuteCompleteOperationCommand then requires BankAccount.
            if (cxcConfiguration.TakeAccountInTransaction)
            {
                CanSelectBankAccount = true;
                return;
            }

            // Otherwise the fixed account from the configuration is used and the user is not
            // asked.
            CodCta = cxcConfiguration.CodCta;
        }

        private bool CanExecuteSearchPaymentInstrumentsCommand(object obj) =>
            TotalAmountToPay > 0;
        private bool CanExecuteRemovePaymentInstrumentsCommand(object obj) =>
            SelectedPaymentInstrument != null;

        /// <summary>
        /// Besides answering, this raises the excess-payment and instrument-total notifications,
        /// because those derived values change with the instruments and nothing else here announces
        /// them. It returns false when the instruments, rounded to two decimals, fall short of the
        /// total (3649.996 rounds to 3650.00 and passes a 3650.00 total), when the document detail,
        /// vendor, required IVA number, required bank account or required operation type is
        /// missing, or while a completion is running.
        /// </summary>
        private bool CanExecuteCompleteOperationCommand(object obj)
        {
            OnPropertyChanged(nameof(ButtonToGenerateAdvancesForExcessPaymentsText));
            OnPropertyChanged(nameof(ShowButtonToGenerateAdvancesForExcessPayments));
            OnPropertyChanged(nameof(TotalPaymentInstrumentsAmount));
            OnPropertyChanged(nameof(TotalPaymentInstrumentsReferentialAmount));

            if (Math.Round(TotalPaymentInstrumentsAmount, 2) < Math.Round(TotalAmountToPay, 2))
                return false;
            if (string.IsNullOrEmpty(DocumentDetail))
                return false;
            if (Vendor == null)
                return false;
            if (IVAWithholdingAmount != 0 && string.IsNullOrEmpty(IVAWithholdingNumber))
                return false;
            if (BankAccount == null && CanSelectBankAccount)
                return false;
            if (!_canPressCompleteButton)
                return false;
            if (OperationType == null && OperationTypeAreRequired)
                return false;
            return true;
        }

        /// <summary>
        /// Returns without opening the dialog when the search fails to initialize; the choice is
        /// read right after NavigateToDialog returns and is kept only when OperationComplete is
        /// true.
        /// </summary>
        private async void ExecuteSearchAccountCommand(object obj)
        {
            BankAccountSearchViewModel bankAccountSearchViewModel = _scope.ResolveNamed<BankAccountSearchViewModel>("BankAccountSearchViewModel");
            if (!await bankAccountSearchViewModel.Initialize(0))
                return;
            _navigationService.NavigateToDialog("BankAccountSearchView", bankAccountSearchViewModel);
            if (!bankAccountSearchViewModel.OperationComplete)
                return;
            BankAccount = bankAccountSearchViewModel.SelectedBankAccount;
            CodCta = bankAccountSearchViewModel.SelectedBankAccount.CodCta;
        }
        private async void ExecuteSearchOperationTypeCommand(object obj)
        {
            OperationTypeSearchViewModel operationTypeSearchViewModel = _scope.ResolveNamed<OperationTypeSearchViewModel>("OperationTypeSearchViewModel");
            // Passes the same 9 and 1 arguments that SearchOperationTypeByCodOper uses for a typed
            // code.
            if (!await operationTypeSearchViewModel.Initialize(9, 1))
                return;
            _navigationService.NavigateToDialog("OperationTypeSearchView", operationTypeSearchViewModel);
            if (!operationTypeSearchViewModel.OperationComplete)
                return;
            CodOper = operationTypeSearchViewModel.SelectedOperationType.CodOper;
            OperationType = operationTypeSearchViewModel.SelectedOperationType;
        }
        /// <summary>
        /// This dialog has no Initialize step, and a completed dialog without a selected seller is
        /// ignored.
        /// </summary>
        private void ExecuteSearchVendorCommand(object obj)
        {
            SellerFinderViewModel sellerFinderViewModel = _scope.ResolveNamed<SellerFinderViewModel>("SellerFinderViewModel");
            _navigationService.NavigateToDialog("SellerFinderView", sellerFinderViewModel);
            if (!sellerFinderViewModel.OperationComplete)
                return;
            if (sellerFinderViewModel.SelectedSeller == null)
                return;
            Vendor = sellerFinderViewModel.SelectedSeller;
            CodVend = sellerFinderViewModel.SelectedSeller.CodVend;
        }
        private void ExecuteEditNotesCommand(object obj)
        {
            NotesViewModel notesViewModel = _scope.ResolveNamed<NotesViewModel>("NotesViewModel");
            // Current notes are copied in so the dialog opens with them; they are copied back only
            // when OperationComplete is true, so cancelling keeps the previous notes.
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
            if (!notesViewModel.OperationComplete)
                return;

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
        private void ExecuteRemovePaymentInstrumentsCommand(object obj)
        {
            // CanExecuteRemovePaymentInstrumentsCommand keeps this from running with no selected
            // instrument.
            PaymentInstruments.Remove(SelectedPaymentInstrument);
        }
        private async void ExecuteCompleteOperationCommand(object obj)
        {
            // The flag is cleared before any await and restored on each exit path, so the button
            // stays disabled for the whole operation.
            _canPressCompleteButton = false;
            if (PaymentInstruments != null)
            {
                // Only instruments with a positive RefereLenght are checked, and a null reference
                // counts as empty: RefereLenght 6 with Refere "1234" fails because 4 < 6.
                OperationPaymentInstrumentDto? paymentInstrumentWithWrongReference = PaymentInstruments.Where(e => e.RefereLenght > 0)
                                                                                                    .FirstOrDefault(e => (e.Refere ?? "").Length < e.RefereLenght);
                if (paymentInstrumentWithWrongReference != null)
                {
                    System.Windows.Forms.MessageBox.Show($"El instrumento de pago {paymentInstrumentWithWrongReference.Descrip} requiere una referencia de {paymentInstrumentWithWrongReference.RefereLenght} caracteres.",
                                                        "Referencia requerida", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Re-enables the button so the user can fix the reference and try again.
                    _canPressCompleteButton = true;
                    return;
                }
            }

            // The payment is built only after the reference check passes, and NumeroD comes from
            // GetNextCorrel at this point; Vendor is dereferenced directly because
            // CanExecuteCompleteOperationCommand requires a vendor.
            CxCPayDto payData = new CxCPayDto
            {
                CodBene = _codClie,
                CodEsta = _saestaService.GetCurrentCodEsta(),
                CodOper = OperationType?.CodOper,
                CodUsua = _ssusrsService.GetCurrentUser().CodUsua,
                CodVend = Vendor.CodVend,
                Document = DocumentDetail,
                IVAWithholdingNumber = IVAWithholdingNumber,
                IVAWithholdingDate = IVAWithholdingDate,
                ExchangeRate = ActualExchangeRate,
                FechaE = OperationDate,
                NumeroD = await _sacorrelsisService.GetNextCorrel("PrxRecibo"),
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
                GenerateAdvancesForExcessPayments = GenerateAdvancesForExcessPayments,
                PaymentDetailed = InvoicesToPay,
                PaymentInstruments = PaymentInstruments
            };

            (int paymentOperationNroUnico, int? exchangeRateOperationNroUnico, int? excessPaymentOperationNroUnico,
                bool success, string errorMessage) = await _saacxcService.RegisterDocumentsPay(payData, CodCta);

            // On success RegisterDocumentsPay returns the unique number of the payment operation
            // plus, when they were created, those of the exchange-rate and excess-payment
            // operations, which pick the vouchers to print.
            if (success)
            {
                MessageBox.Show("Pago registrado!", "Operación completada", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // One report collects every voucher: it is prepared empty first, and each later
                // Prepare(true) appends the pages of the loaded template.
                Report reportMaster = new Report();
                reportMaster.Prepare();

                // The number is a voucher kind that picks the operation number below. Differential
                // vouchers need an exchange-rate operation and go by the sign of
                // ExchangeDifference: 12.5 selects the ND template as kind 3, -12.5 the NC
                // template as kind 4, 0 neither. Kind 5 reuses the ND template for the
                // excess-payment operation.
                List<(string reportName, bool shouldPrint, int reportType)> reportsToPrint = new List<(string reportName, bool shouldPrint, int reportType)>
                {
                    new("CXC_Comprobante_PAG", PrintVoucher, 2),                   
                    new("CXC_Comprobante_ND", PrintVoucher && PrintExchangeRateDifferential && exchangeRateOperationNroUnico != null && payData.ExchangeDifference > 0, 3),
                    new("CXC_Comprobante_NC", PrintVoucher && PrintExchangeRateDifferential && exchangeRateOperationNroUnico != null && payData.ExchangeDifference < 0, 4),
                    new("CXC_Comprobante_ND", PrintVoucher && PrintAdvancedPayment && excessPaymentOperationNroUnico != null, 5),
                };

                // Only flagged vouchers are fetched by name; a missing or failing template shows a
                // message and the loop goes on with the rest.
                foreach ((string reportName, _, int reportType) in reportsToPrint.Where(e => e.shouldPrint).ToList())
                {
                    (ReportEntity? report, bool successReport, string? reportErrorMessage) = await _reportService.GetReportByName(reportName);

                    if (successReport)
                    {
                        if (report != null)
                        {
                            reportMaster.FileName = report.Name;

                            reportMaster.LoadFromString(report.Report);

                            // Repoints the template's first connection at the current database so
                            // it reads the operation just registered.
                            reportMaster.Dictionary.Connections[0].ConnectionString = _databaseService.GetConnectionString();

                            // Kind 2 prints the payment, kind 5 the advance, and kinds 3 and 4
                            // both use the exchange-rate operation.
                            int? nroUnico = reportType switch
                            {
                                2 => paymentOperationNroUnico,
                                5 => excessPaymentOperationNroUnico,
                                _ => exchangeRateOperationNroUnico
                            };

                            reportMaster.SetParameterValue("NroUnico", nroUnico);

                            reportMaster.Prepare(true);
                        }
                        else
                            MessageBox.Show($"Reporte {reportName} no encontrado", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                        MessageBox.Show($"Error al cargar el reporte {reportName}: {reportErrorMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The preview opens only when at least one voucher produced pages, so nothing is
                // shown when no printing was requested.
                if (reportMaster.Pages.Count > 0)
                    reportMaster.ShowPrepared();

                // The window closes only after a successful registration; on failure it stays open
                // with its data so the user can retry.
                CloseWindow?.Invoke();
            }
            else
                MessageBox.Show($"Error al registrar el pago {errorMessage}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);

            _canPressCompleteButton = true;
        }
        /// <summary>
        /// Adds one instrument chosen in the search dialog, prefilled with the amount still
        /// uncovered: a total of 3650 with 3000 already entered gives 650.
        /// </summary>
        private async void ExecuteSearchPaymentInstrumentsCommand(object obj)
        {
            PaymentInstrumentSearchViewModel paymentInstrumentSearchViewModel = _scope.ResolveNamed<PaymentInstrumentSearchViewModel>("PaymentInstrumentSearchViewModel");
            if (await paymentInstrumentSearchViewModel.Initialize())
            {
                _navigationService.NavigateToDialog("PaymentInstrumentSearchView", paymentInstrumentSearchViewModel);
                if (paymentInstrumentSearchViewModel.OperationComplete)
                {
                    SATARJEntity selectedPaymentInstrument = paymentInstrumentSearchViewModel.SelectedPaymentInstrument;

                    /// Anticipo
                    if (selectedPaymentInstrument.TipoIns == 6)
                    {
                        (decimal paymentInSelectedCurrencyBalance, decimal paymentInReferentialBalance, 
                            bool success, string errorMessage) = await _saacxcService.GetAdvancesByCodClie(_codClie);

                        if (!success)
                        {
                            MessageBox.Show($"Error al cargar la información del anticipo: {errorMessage}", "ERROR", 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (paymentInSelectedCurrencyBalance > 0)
                        {
                            OperationPaymentInstrumentDto newPaymentInstrument = new OperationPaymentInstrumentDto
                            {
                                CodTarj = selectedPaymentInstrument.CodTarj,
                                TipoIns = selectedPaymentInstrument.TipoIns,
                                Descrip = selectedPaymentInstrument.Descrip,
                                RefereLenght = selectedPaymentInstrument.Minimo,
                                OriginalExchangeRate = paymentInSelectedCurrencyBalance / paymentInReferentialBalance,
                                ExchangeRate = ActualExchangeRate,
                                MaxReferentialAmount = paymentInReferentialBalance,
                                Amount = TotalAmountToPay - TotalPaymentInstrumentsAmount
                            };

                            PaymentInstruments.Add(newPaymentInstrument);
                            SelectedPaymentInstrument = newPaymentInstrument;

                            // Only a new advance row becomes the selected row.
                            SelectedPaymentInstrumentIndex = PaymentInstruments.IndexOf(newPaymentInstrument);
                        }
                    }
                    else
                    {
                        OperationPaymentInstrumentDto paymentInstrument = new OperationPaymentInstrumentDto
                        {
                            CodTarj = selectedPaymentInstrument.CodTarj,
                            TipoIns = selectedPaymentInstrument.TipoIns,
                            Descrip = selectedPaymentInstrument.Descrip,
                            Clase = selectedPaymentInstrument.Clase,
                            RefereLenght = selectedPaymentInstrument.Minimo,
                            OriginalExchangeRate = selectedPaymentInstrument.Monto,
                            ExchangeRate = selectedPaymentInstrument.Monto > 1 ?
                                           selectedPaymentInstrument.Monto :
                                           ActualExchangeRate,
                            MaxReferentialAmount = 10000000,
                            Amount = TotalAmountToPay - TotalPaymentInstrumentsAmount
                        };

                        PaymentInstruments.Add(paymentInstrument);
                    }
                }
            }

            // Focus returns to the list whether or not an instrument was added.
            SetPaymentInstrumentsListFocus?.Invoke();
        }
        /// <summary>
        /// Resolves a typed vendor code: an empty code clears Vendor, a lookup error shows a
        /// message and leaves both values unchanged, and an unknown code clears both the code and
        /// the vendor.
        /// </summary>
        public async Task SearchSellerByCodVend()
        {
            if (!string.IsNullOrEmpty(CodVend))
            {
                (SAVENDEntity? seller, bool success, string errorMessage) = await _savendService.GetSellerByCodVend(CodVend);
                
                if (!success)
                {
                    System.Windows.Forms.MessageBox.Show($"Error al cargar el vendedor: {errorMessage}");
                    return;
                }
                
                if (seller == null)
                {
                    CodVend = string.Empty;
                    Vendor = null;
                    return;
                }

                Vendor = seller;
                return;
            }

            Vendor = null;
        }
        /// <summary>
        /// Resolves a typed operation-type code with the same empty, error and not-found handling
        /// as SearchSellerByCodVend.
        /// </summary>
        public async Task SearchOperationTypeByCodOper()
        {
            if (!string.IsNullOrEmpty(CodOper))
            {
                (SAOPEREntity? operationType, bool success, string errorMessage) = await _saoperService.GetByCodOper(9, 1, CodOper);

                if (!success)
                {
                    System.Windows.Forms.MessageBox.Show($"Error al cargar el tipo de operación: {errorMessage}");
                    return;
                }

                if (operationType == null)
                {
                    CodOper = string.Empty;
                    OperationType = null;
                    return;
                }

                OperationType = operationType;
                return;
            }

            OperationType = null;
        }
        /// <summary>
        /// Resolves a typed account code with the same rules, passing the same 0 that
        /// ExecuteSearchAccountCommand gives its dialog.
        /// </summary>
        public async Task SearchBankAccountByCodCta()
        {
            if (!string.IsNullOrEmpty(CodCta))
            {
                (SBCTASEntity? sbctasEntity, bool success, string errorMessage) = await _sbctasService.SearchBankAccountByCodCta(CodCta, 0);

                if (!success)
                {
                    System.Windows.Forms.MessageBox.Show($"Error al cargar la cuenta bancaria: {errorMessage}");
                    return;
                }

                if (sbctasEntity == null)
                {
                    CodCta = string.Empty;
                    BankAccount = null;
                    return;
                }

                BankAccount = sbctasEntity;
                return;
            }

            BankAccount = null;
        }
    }
}
