using System.Windows.Input;
using Entities.APPDtos.CXC;
using Services.SAACXCService;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autofac;
using FastReport;
using Cuentas_por_cobrar.NavigationService;
using System;
using System.Collections.Generic;
using System.Linq;
using Cuentas_por_cobrar.View;
using System.Collections.ObjectModel;
using Utilities;
using Entities.APPDtos;
using Services.SACONFService;
using Services.ReportService;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// ViewModel that lists the pending documents of a client and starts either their payment
    /// or the registration of a credit note
    /// </summary>
    public class PendingDocumentsViewModel : ViewModelBase
    {
        /// <summary>
        /// Operation type code with which the view is initialized
        /// </summary>
        private int _internalOperationType;

        /// <summary>
        /// Contains the collection of invoices pending payment
        /// </summary>
        private ObservableCollection<InvoicesToPayDto> _invoicesToPay;

        /// <summary>
        /// Gets or sets the collection of invoices pending payment
        /// </summary>
        public ObservableCollection<InvoicesToPayDto> InvoicesToPay
        {
            get => _invoicesToPay;

            set
            {
                _invoicesToPay = value;
                OnPropertyChanged("InvoicesToPay");
            }
        }

        /// <summary>
        /// Gets or sets a instance of <see cref="InvoicesToPayDto"/> which represents the selected 
        /// invoice to pay
        /// </summary>
        private InvoicesToPayDto _selectedInvoiceToPay = new InvoicesToPayDto();

        /// <summary>
        /// Client code of the loaded pending documents
        /// </summary>
        private string _codClie;

        /// <summary>
        /// Gets or sets a <see cref="InvoicesToPayDto"/> object which represents the selected
        /// invoice to pay
        /// </summary>
        public InvoicesToPayDto SelectedInvoiceToPay
        {
            get => _selectedInvoiceToPay;

            set
            {
                // The handler is detached from the previous invoice before it is replaced, so only
                // the current selection opens the withholding dialog. Both sides are null-checked
                // because the selection can be cleared.
                if (_selectedInvoiceToPay != null)
                {
                    _selectedInvoiceToPay.WithholdingTaxAmountChanged -= WithholdingAmountChanged;
                }

                _selectedInvoiceToPay = value;

                if (value != null)
                {
                    value.WithholdingTaxAmountChanged += WithholdingAmountChanged;
                }

                OnPropertyChanged("SelectedInvoiceToPay");
            }
        }

        /// <summary>
        /// Backing field for the 'AmountInDollars' property.
        /// </summary>
        private bool _amountInDollars = true;

        /// <summary>
        /// Boolean value indicating if the amounts should be shown in dollars
        /// </summary>
        public bool AmountInDollars
        {
            get => _amountInDollars;

            set
            {
                _amountInDollars = value;
                OnPropertyChanged("AmountInDollars");

                // InvoicesToPay is null until LoadPendingDocuments succeeds, so this setter must
                // not run before then.
                foreach (var invoice in InvoicesToPay)
                {
                    invoice.MostrarEnDivisas = value;
                }
            }
        }

        /// <summary>
        /// Gets a booelan value indicating if the withholding data, amounts, and actions should be shown
        /// </summary>
        public bool ShowWithholdingColumns
        {
            get 
            {
                // Only operation type 0 is a payment. Any other value means credit notes, which
                // have no withholdings.
                if (_internalOperationType != 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the name associated with the currently executed operation
        /// </summary>
        public string OperationName
        {
            get
            {
                if (_internalOperationType != 0)
                {
                    return "Notas de crédito";
                }

                return "Pagos o abonos a cuentas";
            }
        }

        /// <summary>
        /// Gets the total amount paid for the whole list of invoices
        /// </summary>
        public decimal TotalAmountPaid
        {
            get => InvoicesToPay.Sum(e => e.MontoAbonado);
        }

        /// <summary>
        /// Gets the total withholdings amount
        /// </summary>
        public decimal TotalWithholdingsAmount
        {
            get => InvoicesToPay.Sum(e => e.Retenciones);
        }

        /// <summary>
        /// Gets the total amount for the IVA withholding
        /// </summary>

        public decimal TotalIVAWithholdingAmount
        {
            get => InvoicesToPay.Sum(e => e.RetencionIVA);
        }

        /// <summary>
        /// Gets or sets the total amount to pay for the whole list of invoices
        /// </summary>
        public decimal TotalAmountToPay 
        {
            // Always reads 0, so the bound field never shows a running total and only works as an
            // input that spreads an amount over the invoices.
            get => 0;

            set
            {
                // Zero or negative input changes no invoice. It only raises the notification.
                if (value > 0)
                {
                    // The amount is applied in list order. Each invoice receives at most
                    // SaldoPendiente + MontoAbonado, read before the assignment. Invoices reached
                    // after the amount is used up are set to 0, which clears anything entered
                    // there before.
                    foreach (var invoice in InvoicesToPay)
                    {
                        invoice.MontoAbonado = value > invoice.SaldoPendiente + invoice.MontoAbonado ? invoice.SaldoPendiente + invoice.MontoAbonado : value;
                        value -= value > invoice.SaldoPendiente + invoice.MontoAbonado ? invoice.SaldoPendiente + invoice.MontoAbonado : value;
                    }
                }

                OnPropertyChanged("TotalAmountToPay");
            }
        }

        /// <summary>
        /// Gets the total pending amount for the whole list of invoices
        /// </summary>
        public decimal TotalPendingAmount
        {
            get => InvoicesToPay.Sum(e => e.SaldoPendiente);
        }

        /// <summary>
        /// Gets the command that completes the payment of a document / invoice
        /// </summary>
        public ICommand CompletePayCommand { get; }

        /// <summary>
        /// Raised when the window must be closed.
        /// </summary>
        public event Action CloseWindow;

        /// <summary>
        /// Unit of work of the service associated with CxC (Accounts receivable)
        /// </summary>
        private readonly ISAACXCService _saacxcService;

        /// <summary>
        /// Service for handling the navigation between different views of the application
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Controls the services life cycle.
        /// </summary>
        private readonly ILifetimeScope _scope;

        /// <summary>
        /// Unit of work of the service associated with CONF
        /// </summary>
        private readonly ISACONFService _saconfService;

        /// <summary>
        /// Constructor of the ViewModel
        /// </summary>
        /// <param name="saacxcService"></param>
        /// <param name="navigationService"></param>
        /// <param name="scope"></param>
        /// <param name="saconfService"></param>
        public PendingDocumentsViewModel(
            ISAACXCService saacxcService,
            INavigationService navigationService,
            ILifetimeScope scope,
            ISACONFService saconfService)
        {
            _saacxcService = saacxcService;
            _navigationService = navigationService;
            _scope = scope;
            _saconfService = saconfService;

            CompletePayCommand = new ViewModelCommand(ExecuteCompletePayCommand, CanExecuteCompletePayCommand);
        }

        /// <summary>
        /// Initializes the view by using the required parameters
        /// </summary>
        /// <param name="operationType"></param>
        public void Initialize(int operationType)
        {
            _internalOperationType = operationType;
        }

        /// <summary>
        /// Validates if the command associated with completing the payment process should be enable
        /// or not based upon the total amounts
        /// </summary>
        /// <param name="obj"> It won't be used </param>
        /// <returns></returns>
        private bool CanExecuteCompletePayCommand(object obj)
        {
            // The totals raise no notification of their own. The view sees them refreshed each
            // time the command's state is requeried.
            OnPropertyChanged("TotalAmountPaid");
            OnPropertyChanged("TotalWithholdingsAmount");
            OnPropertyChanged("TotalIVAWithholdingAmount");
            OnPropertyChanged("TotalPendingAmount");

            // Enabled only when at least one invoice has a positive combined payment, withholding
            // and IVA withholding.
            return InvoicesToPay.Sum(e => e.MontoAbonado + e.Retenciones + e.RetencionIVA) > 0;
        }

        /// <summary>
        /// Completes the payment operation and opens the next view
        /// </summary>
        /// <param name="obj"> It won't be used </param>
        private async void ExecuteCompletePayCommand(object obj)
        {
            // One current rate is read and applied to every detail row.
            var actualRate = await _saconfService.GetCurrentExchangedRate();

            var invoicesDetailed = new List<CxCPayDetailedDto>();

            // Only invoices with a positive combined amount are sent. ToList takes a snapshot
            // before the loop.
            foreach (var invoice in InvoicesToPay.Where(e => (e.MontoAbonado + e.Retenciones + e.RetencionIVA) > 0).ToList())
            {
                // NumeroD loses its first four characters, so it must be at least four long.
                // Amounts shown in dollars are converted back with the invoice's own Factor, e.g.
                // 10 at Factor 36 gives 360.
                invoicesDetailed.Add(new CxCPayDetailedDto
                {
                    TipoDoc = invoice.TipoDoc,
                    NroUnico = invoice.NroUnico,
                    NumeroD = invoice.NumeroD.Substring(4, invoice.NumeroD.Length - 4),
                    ExemptAmount = invoice.TExento,
                    TaxBase = invoice.BaseImpo,
                    DocumentAmount = invoice.MostrarEnDivisas ? invoice.Saldo * invoice.Factor : invoice.Saldo,
                    AmountToPay = invoice.MostrarEnDivisas ? (invoice.MontoAbonado + invoice.Retenciones + invoice.RetencionIVA) * invoice.Factor : (invoice.MontoAbonado + invoice.Retenciones + invoice.RetencionIVA),
                    WithholdingAmount = invoice.MostrarEnDivisas ? invoice.Retenciones * invoice.Factor : invoice.Retenciones,
                    IVAWithholdingAmount = invoice.MostrarEnDivisas ? invoice.RetencionIVA * invoice.Factor : invoice.RetencionIVA,
                    OriginalExchangeRate = invoice.Factor,
                    ActualExchangeRate = actualRate,
                    ApplyExchangeDifference = true,
                    Withholdings = invoice.Withholdings
                });
            }

            // The same details feed either the credit-note dialog or the payment dialog. Each is
            // resolved by name and cast, so that registration must return the matching type.
            if (_internalOperationType != 0)
            {
                var viewModel = (CreditNotesViewModel)_scope.ResolveNamed<object>("CreditNotesViewModel");
                viewModel.InvoicesToPay = new ObservableCollection<CxCPayDetailedDto>(invoicesDetailed);

                await viewModel.Initialize(_codClie);

                // This window closes only when the dialog returns true. If the dialog is
                // cancelled, the entered amounts stay here.
                if (_navigationService.NavigateToDialog("CreditNotesView", viewModel) == true)
                {
                    CloseWindow?.Invoke();
                }
            }
            else
            {
                var viewModel = (CompleteInvoicesPayViewModel)_scope.ResolveNamed<object>("CompleteInvoicesPayViewModel");
                viewModel.InvoicesToPay = new ObservableCollection<CxCPayDetailedDto>(invoicesDetailed);

                await viewModel.Initialize(_codClie);

                if (_navigationService.NavigateToDialog("CompleteInvoicesPayView", viewModel) == true)
                {
                    CloseWindow?.Invoke();
                }
            }
        }

        /// <summary>
        /// Loads all the documents pending payment of a client
        /// </summary>
        /// <param name="codClie"> The client code from which the documents are going to be ontained </param>
        public async Task<string> LoadPendingDocuments(string codClie)
        {
            // The client code is kept even if the query fails, because the next view is
            // initialized with it.
            _codClie = codClie;

            var (pendingInvoices, success, outMessage) = await _saacxcService.GetInvoicesToPayByCodClie(codClie);

            // On failure the previous list is kept. The message is returned in both cases for the
            // caller to show.
            if (success)
            {
                InvoicesToPay = new ObservableCollection<InvoicesToPayDto>(pendingInvoices);
            }

            return outMessage;
        }

        /// <summary>
        /// Triggers the withholding view and shows it in order to enably the user to configure the
        /// whole withholding proccess.
        /// </summary>
        /// <param name="nroUnico"></param>
        private void WithholdingAmountChanged(int nroUnico)
        {
            // The event comes from an invoice in this list, so the lookup is expected to find it.
            var invoice = _invoicesToPay.FirstOrDefault(e => e.NroUnico == nroUnico);

            // A positive service tax base takes precedence over the general one.
            var taxBase = invoice.BaseImpoServicios > decimal.Zero ? invoice.BaseImpoServicios : invoice.BaseImpo;

            if (taxBase > 0)
            {
                var viewModel = _scope.ResolveNamed<WithholdingViewModel>("WithholdingViewModel");
                viewModel.Withholdings = new ObservableCollection<OperationWithholdingsDto>(invoice.Withholdings ?? new List<OperationWithholdingsDto>());
                viewModel.TaxBase = taxBase;
                // The cap is in the same currency as the withholding dialog: pending balance plus
                // current withholdings, times Factor when shown in dollars. For example, (90 + 10)
                // × 36 gives 3600.
                viewModel.MaxAmount = invoice.MostrarEnDivisas ? (invoice.SaldoPendiente + invoice.Retenciones) * invoice.Factor : invoice.SaldoPendiente + invoice.Retenciones;

                var result = _navigationService.NavigateToDialog("WithholdingView", viewModel) == true;

                // Detached while Retenciones is written back, so that the write does not re-enter
                // this handler.
                invoice.WithholdingTaxAmountChanged -= WithholdingAmountChanged;

                // If the dialog is cancelled, the earlier withholdings are kept, and Retenciones
                // is still recomputed from them below.
                if (result)
                {
                    invoice.Withholdings = viewModel.Withholdings;
                }

                // The dialog works in local currency, so the sum is divided by Factor when shown
                // in dollars, e.g. 3600 / 36 gives 100. Factor must be nonzero in that case.
                var amount = invoice.Withholdings != null ? invoice.Withholdings.Sum(e => e.Retencion) : 0;

                invoice.Retenciones = invoice.MostrarEnDivisas ? amount / invoice.Factor : amount;

                invoice.WithholdingTaxAmountChanged += WithholdingAmountChanged;
            }
            else
            {
                MessageBox.Show("El monto base imponible debe ser mayor a cero para aplicar una retención.", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // No withholding applies without a positive tax base, so the typed amount is
                // cleared.
                invoice.Retenciones = 0m;
            }
        }
    }
}
