/*
 * Carries one advance payment for a client. It holds the identifying codes, the document detail,
 * the exchange rate and date, the total and referential amounts, ten free note lines and the
 * payment instruments used. It has no logic of its own.
 */
namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// Advance (or credit note when it has no instruments) registered for a client
    /// </summary>
    public class CxCAdvancePayDto
    {
        public string CodBene { get; set; }
        public string CodEsta { get; set; }
        public string CodOper { get; set; }
        public string CodUsua { get; set; }
        public string CodVend { get; set; }
        public string DocumentDetail { get; set; }
        public decimal ExchangeRate { get; set; }
        public DateTime OperationDate { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ReferentialAmount { get; set; }
        public string Note1 { get; set; }
        public string Note2 { get; set; }
        public string Note3 { get; set; }
        public string Note4 { get; set; }
        public string Note5 { get; set; }
        public string Note6 { get; set; }
        public string Note7 { get; set; }
        public string Note8 { get; set; }
        public string Note9 { get; set; }
        public string Note10 { get; set; }
        /// <summary>
        /// This starts as an empty list, so an operation without instruments has an empty
        /// PaymentInstruments rather than null.
        /// </summary>
        public IList<OperationPaymentInstrumentDto> PaymentInstruments { get; set; } = new List<OperationPaymentInstrumentDto>();
    }
}
