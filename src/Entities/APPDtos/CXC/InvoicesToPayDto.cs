/*
 * One pending document in the payment grid. It holds the typed payment and withholdings in
 * whichever currency MostrarEnDivisas selects. Toggling that flag rescales the three typed amounts
 * by Factor so they keep their value, and raises notices for every shown amount. Changing
 * Retenciones also raises WithholdingTaxAmountChanged with the document's NroUnico.
 */
namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// A pending document to pay; Saldo and the typed amounts are in $ when MostrarEnDivisas, else in Bs
    /// </summary>
    public class InvoicesToPayDto : ObservableDto
    {
        /// <summary>
        /// Starts true, so a new row shows SaldoMEx and expects typed amounts in that currency.
        /// </summary>
        private bool _mostrarEnDivisas = true;
        private decimal _montoAbonado;
        private decimal _retenciones;
        private decimal _retencionIVA;

        public int NroUnico { get; set; }
        public string TipoDoc { get; set; }
        public string NumeroD { get; set; }
        public DateTime FechaE { get; set; }
        public decimal SaldoBs { get; set; }
        public decimal SaldoMEx { get; set; }
        public decimal Factor { get; set; }
        public decimal BaseImpo { get; set; }
        public decimal TExento { get; set; }
        public decimal BaseImpoServicios { get; set; }
        public IList<OperationWithholdingsDto> Withholdings { get; set; }

        public event Action<int> WithholdingTaxAmountChanged;

        public bool MostrarEnDivisas
        {
            get => _mostrarEnDivisas;
            set
            {
                if (_mostrarEnDivisas == value)
                    return;
                // Example: with a Factor of 40, 400 Bs typed become 400 * 1/40 = 10 when switching
                // to divisas, and 10 * 40 = 400 when switching back. Factor must be non-zero
                // before switching to divisas.
                var rate = value ? 1 / Factor : Factor;
                _mostrarEnDivisas = value;
                // The backing fields are scaled directly, so neither the setter guards nor
                // WithholdingTaxAmountChanged run during a currency switch.
                _montoAbonado *= rate;
                _retenciones *= rate;
                _retencionIVA *= rate;
                OnPropertyChanged(nameof(MostrarEnDivisas), nameof(Saldo), nameof(MontoAbonado), nameof(Retenciones), nameof(RetencionIVA), nameof(SaldoPendiente));
            }
        }

        public decimal Saldo => MostrarEnDivisas ? SaldoMEx : SaldoBs;

        public decimal MontoAbonado
        {
            get => _montoAbonado;
            set
            {
                _montoAbonado = value;
                OnPropertyChanged(nameof(MontoAbonado), nameof(SaldoPendiente));
            }
        }

        public decimal Retenciones
        {
            get => _retenciones;
            set
            {
                // The equality check stops an unchanged value from raising notices or
                // WithholdingTaxAmountChanged.
                if (_retenciones == value)
                    return;
                _retenciones = value;
                OnPropertyChanged(nameof(Retenciones), nameof(SaldoPendiente));
                WithholdingTaxAmountChanged?.Invoke(NroUnico);
            }
        }

        public decimal RetencionIVA
        {
            get => _retencionIVA;
            set
            {
                _retencionIVA = value;
                OnPropertyChanged(nameof(RetencionIVA), nameof(SaldoPendiente));
            }
        }

        /// <summary>
        /// Example: a Saldo of 100 with 60 paid, 5 withheld and 3 of IVA withholding leaves 32
        /// pending.
        /// </summary>
        public decimal SaldoPendiente => Saldo - MontoAbonado - Retenciones - RetencionIVA;
    }
}
