/*
 * One document line of a payment. Bs amounts are converted to referential ones by dividing by
 * OriginalExchangeRate. Subtotal is the amount paid after both withholdings. When
 * ApplyExchangeDifference is on, ExchangeDifference values the referential subtotal at the change
 * in rate, and TotalAmountToPay adds that difference. Only ActualExchangeRate and the flag raise
 * change notices.
 */
namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// One document inside a payment or credit note operation; amounts in Bs unless "Referential"
    /// </summary>
    public class CxCPayDetailedDto : ObservableDto
    {
        private decimal _actualExchangeRate;
        private bool _applyExchangeDifference;

        public string TipoDoc { get; set; }
        public int NroUnico { get; set; }
        public string NumeroD { get; set; }
        public decimal ExemptAmount { get; set; }
        public decimal TaxBase { get; set; }
        public decimal DocumentAmount { get; set; }
        public decimal AmountToPay { get; set; }
        public decimal WithholdingAmount { get; set; }
        public decimal IVAWithholdingAmount { get; set; }
        public decimal OriginalExchangeRate { get; set; }
        public IList<OperationWithholdingsDto> Withholdings { get; set; }

        public decimal ActualExchangeRate
        {
            get => _actualExchangeRate;
            set
            {
                _actualExchangeRate = value;
                OnPropertyChanged(nameof(ActualExchangeRate), nameof(ExchangeDifference), nameof(TotalAmountToPay));
            }
        }

        public bool ApplyExchangeDifference
        {
            get => _applyExchangeDifference;
            set
            {
                _applyExchangeDifference = value;
                OnPropertyChanged(nameof(ApplyExchangeDifference), nameof(ExchangeDifference), nameof(TotalAmountToPay));
            }
        }

        /// <summary>
        /// Every referential value divides by OriginalExchangeRate, so that rate must be non-zero
        /// before any of them is read.
        /// </summary>
        public decimal ReferentialAmountToPay => AmountToPay / OriginalExchangeRate;
        public decimal ReferentialWithholdingAmount => WithholdingAmount / OriginalExchangeRate;
        public decimal ReferentialIVAWithholdingAmount => IVAWithholdingAmount / OriginalExchangeRate;
        public decimal Subtotal => AmountToPay - WithholdingAmount - IVAWithholdingAmount;
        public decimal ReferentialSubtotal => Subtotal / OriginalExchangeRate;
        /// <summary>
        /// Example: AmountToPay 1200, withholdings 150 and 50, original rate 10 give a Subtotal of
        /// 1000 and a referential subtotal of 100. An actual rate of 12 adds 100 * 2 = 200, for a
        /// total of 1200. A lower actual rate gives a negative difference.
        /// </summary>
        public decimal ExchangeDifference => ApplyExchangeDifference ? ReferentialSubtotal * (ActualExchangeRate - OriginalExchangeRate) : 0;
        public decimal TotalAmountToPay => Subtotal + ExchangeDifference;
    }
}
