namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// A pending invoice with a $ balance and its difference in $ at the current rate
    /// </summary>
    public class InvoicesPriceRecalculationDto : ObservableDto
    {
        private bool _actualizar;

        public int NroUnico { get; set; }
        public string NumeroD { get; set; }
        public DateTime FechaE { get; set; }
        public decimal Saldo { get; set; }
        public decimal SaldoMEx { get; set; }
        public decimal CurrentExchangeRate { get; set; }

        public decimal Diferencia => SaldoMEx - Saldo / CurrentExchangeRate;

        public bool Actualizar
        {
            get => _actualizar;
            set
            {
                _actualizar = value;
                OnPropertyChanged(nameof(Actualizar));
            }
        }
    }
}
