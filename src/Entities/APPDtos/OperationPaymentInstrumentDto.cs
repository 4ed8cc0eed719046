/*
 * Keeps a payment instrument's Bs Amount and ReferentialAmount in step. Setting either one
 * recomputes the other through ExchangeRate, and changing the rate recomputes the referential
 * amount from the current Amount. Every path caps the referential amount at MaxReferentialAmount,
 * and when the cap applies, Amount is pulled down to match.
 */
namespace Entities.APPDtos
{
    /// <summary>
    /// Payment instrument of an operation: Amount (Bs) and ReferentialAmount ($) follow each other through ExchangeRate
    /// </summary>
    public class OperationPaymentInstrumentDto : ObservableDto
    {
        private decimal _amount;
        private decimal _referentialAmount;
        /// <summary>
        /// Starts at 1, so Amount and ReferentialAmount are equal until a rate is set.
        /// </summary>
        private decimal _exchangeRate = 1;

        public string CodTarj { get; set; }
        public int TipoIns { get; set; }
        public string Descrip { get; set; }
        public string Clase { get; set; }
        public string Refere { get; set; }
        public int RefereLenght { get; set; }
        public decimal OriginalExchangeRate { get; set; }
        public decimal MaxReferentialAmount { get; set; }

        public decimal ExchangeRate
        {
            get => _exchangeRate;
            set
            {
                _exchangeRate = value;
                OnPropertyChanged(nameof(ExchangeRate));
                // Running the Amount setter again recalculates the referential amount at the new
                // rate and applies the cap.
                Amount = _amount;
            }
        }

        public decimal Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                // A rate of 0 gives a referential amount of 0 instead of dividing by zero.
                _referentialAmount = ExchangeRate == 0 ? 0 : value / ExchangeRate;
                if (_referentialAmount > MaxReferentialAmount)
                {
                    // Example: rate 40, max 50 and Amount 2400 give 60, which is above 50, so the
                    // referential setter stores 50 and Amount becomes 2000.
                    ReferentialAmount = MaxReferentialAmount;
                    return;
                }
                OnPropertyChanged(nameof(Amount), nameof(ReferentialAmount));
            }
        }

        public decimal ReferentialAmount
        {
            get => _referentialAmount;
            set
            {
                _referentialAmount = Math.Min(value, MaxReferentialAmount);
                _amount = _referentialAmount * ExchangeRate;
                OnPropertyChanged(nameof(Amount), nameof(ReferentialAmount));
            }
        }
    }
}
