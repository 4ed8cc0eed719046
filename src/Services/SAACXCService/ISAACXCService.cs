/*
 * Declares the client account operations, most of them keyed by a client code and
 * GetInvoicesDetail by a document number: queries of account state, pending documents and
 * advances, price recalculations and invoices to pay, and registration of payments, credit and
 * debit notes, advances and price recalculations. Every method returns a tuple whose Success flag
 * and ErrorMessage tell whether the other values can be used, so callers test Success instead of
 * catching exceptions.
 */
using Entities.APPDtos.CXC;
using Entities.APPDtos.CXC.DocumentDetailed;

namespace Services.SAACXCService
{
    public interface ISAACXCService
    {
        Task<(IEnumerable<AccountStateDto> accountState, bool Success, string ErrorMessage)> GetAccountState(string codClie, DateTime from, DateTime to);
        Task<(IEnumerable<PendingDocumentsDto> PendingDocuments, bool Success, string ErrorMessage)> GetDocumentsPendingToPay(string codClie);
        Task<(IEnumerable<PendingDocumentsDto> PendingAdvances, bool Success, string ErrorMessage)> GetAdvancesPendingToTake(string codClie, DateTime from, DateTime to);
        Task<(IEnumerable<InvoicesPriceRecalculationDto> PriceRecalculation, bool Success, string ErrorMessage)> GetPriceRecalculation(string codClie);
        Task<(IEnumerable<InvoicesToPayDto> InvoicesToPay, bool Success, string ErrorMessage)> GetInvoicesToPayByCodClie(string codClie);
        Task<(decimal Balance, decimal ReferentialBalance, bool Success, string ErrorMessage)> GetAdvancesByCodClie(string codClie);
        Task<(DocumentDetailDto DocumentDetail, bool Success, string ErrorMessage)> GetInvoicesDetail(int nroUnico);
        /// <summary>
        /// Besides the number of the registered payment, the result carries nullable numbers for an
        /// exchange-difference document and an excess-advance document.
        /// </summary>
        Task<(int NroUnico, int? ExchangeDifferenceNroUnico, int? ExcessAdvanceNroUnico, bool Success, string ErrorMessage)> RegisterDocumentsPay(CxCPayDto pay, string codCta);
        Task<(int NroUnico, int? ExchangeDifferenceNroUnico, bool Success, string ErrorMessage)> RegisterCreditNotes(CxCPayDto pay);
        Task<(int NroUnico, bool Success, string ErrorMessage)> RegisterAdvancePay(CxCAdvancePayDto advance, string codCta);
        Task<(int NroUnico, bool Success, string ErrorMessage)> RegisterPriceRecalculation(OperationPriceRecalculationDto priceRecalculation);
        Task<(int NroUnico, bool Success, string ErrorMessage)> RegisterDebitNotes(CxCDebitNoteDto debitNote);
    }
}
