/*
 * Contract in two halves. Queries are keyed by a client code (some also by a date range) or by a
 * document's NroUnico. Register methods take a DTO and return int results, and the nullable
 * members of the returned tuples may have no value. Only RegisterDocumentsPay and
 * RegisterAdvancePay also take codCta.
 */
using Entities.APPDtos.CXC;
using Entities.APPDtos.CXC.DocumentDetailed;

namespace Repository.SAACXCRepository
{
    public interface ISAACXCRepository
    {
        Task<List<AccountStateDto>> GetAccountState(string codClie, DateTime from, DateTime to);
        Task<List<PendingDocumentsDto>> GetDocumentsPendingToPay(string codClie);
        Task<List<PendingDocumentsDto>> GetAdvancesPendingToTake(string codClie, DateTime from, DateTime to);
        Task<List<InvoicesPriceRecalculationDto>> GetPriceRecalculation(string codClie);
        Task<List<InvoicesToPayDto>> GetInvoicesToPayByCodClie(string codClie);
        Task<(decimal Balance, decimal ReferentialBalance)> GetAdvancesByCodClie(string codClie);
        Task<DocumentDetailDto> GetInvoicesDetail(int nroUnico);
        Task<(int Payment, int? ExchangeDifference, int? ExcessAdvance)> RegisterDocumentsPay(CxCPayDto pay, string codCta);
        Task<(int CreditNote, int? ExchangeDifference)> RegisterCreditNotes(CxCPayDto pay);
        Task<int> RegisterAdvancePay(CxCAdvancePayDto advance, string codCta);
        Task<int> RegisterPriceRecalculation(OperationPriceRecalculationDto priceRecalculation);
        Task<int> RegisterDebitNotes(CxCDebitNoteDto debitNote);
    }
}
