/*
 * Carries everything needed to register one pending client document: the codes for client, seller,
 * operation, station and user, the document and control numbers, the issue date, the amount with
 * its referential amount and exchange rate, and ten free note lines. Nothing in this class ties
 * Amount, ReferentialAmount and ExchangeRate together.
 */
namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// Debit note (DocumentType 1) or invoice (DocumentType 0) registered as a pending document of a client
    /// </summary>
    public class CxCDebitNoteDto
    {
        public int DocumentType { get; set; }
        public string CodClie { get; set; }
        public string CodVend { get; set; }
        public string CodOper { get; set; }
        public string CodEsta { get; set; }
        public string CodUsua { get; set; }
        public string Document { get; set; }
        public string NroCtrol { get; set; }
        public DateTime FechaE { get; set; }
        public decimal Amount { get; set; }
        public decimal ReferentialAmount { get; set; }
        public decimal ExchangeRate { get; set; }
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
    }
}
