/*
 * Input of a payment or credit note registration: the header fields become the new SAACXC
 * document, PaymentDetailed lists the documents to lower, and PaymentInstruments the means of
 * payment. SAACXCRepository reads CodBene as the client code. ExchangeDifference sums the
 * per-document differences; in ApplyDocuments a positive sum creates a debit note, a negative one
 * a credit note, and zero creates none.
 */
namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// Payment or credit note operation over a client's documents
    /// </summary>
    public class CxCPayDto
    {
        public string CodBene { get; set; }
        public string CodEsta { get; set; }
        public string CodOper { get; set; }
        public string CodUsua { get; set; }
        public string CodVend { get; set; }
        public string Document { get; set; }
        public string NumeroD { get; set; }
        public string NroCtrol { get; set; }
        public string IVAWithholdingNumber { get; set; }
        public DateTime IVAWithholdingDate { get; set; }
        public decimal ExchangeRate { get; set; }
        public DateTime FechaE { get; set; }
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
        /// When true, RegisterDocumentsPay turns instrument amounts above the paid total into an
        /// advance.
        /// </summary>
        public bool GenerateAdvancesForExcessPayments { get; set; }
        /// <summary>
        /// Both lists start empty, so a DTO with no details sums to 0.
        /// </summary>
        public IList<CxCPayDetailedDto> PaymentDetailed { get; set; } = new List<CxCPayDetailedDto>();
        public IList<OperationPaymentInstrumentDto> PaymentInstruments { get; set; } = new List<OperationPaymentInstrumentDto>();

        public decimal ExchangeDifference => PaymentDetailed.Sum(e => e.ExchangeDifference);
    }
}
