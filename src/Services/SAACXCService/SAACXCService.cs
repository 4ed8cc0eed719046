/*
 * Wraps each call of the repository injected through the constructor in a tuple, with Success true
 * and an empty ErrorMessage when the call completes. Any exception from the repository is caught
 * and returned as Success false with the exception's message, so no exception leaves these
 * methods. The values then take defaults: null for lists and details, 0 for numbers and amounts,
 * and null for the optional document numbers. The service keeps no state besides the repository
 * and adds no checks, so every argument reaches the repository unchanged.
 */
using Entities.APPDtos.CXC;
using Entities.APPDtos.CXC.DocumentDetailed;
using Repository.SAACXCRepository;

namespace Services.SAACXCService
{
    public class SAACXCService : ISAACXCService
    {
        /// <summary>
        /// This is the only dependency, and it is stored without a null check, so a null repository
        /// shows up only as a failed tuple carrying the NullReferenceException message.
        /// </summary>
        private readonly ISAACXCRepository _repository;

        public SAACXCService(ISAACXCRepository repository)
        {
            _repository = repository;
        }

        public async Task<(IEnumerable<AccountStateDto> accountState, bool Success, string ErrorMessage)> GetAccountState(string codClie, DateTime from, DateTime to)
        {
            try
            {
                // The await sits inside the try, so a faulted repository task is caught here as
                // well as an exception thrown before the task is returned.
                return (await _repository.GetAccountState(codClie, from, to), true, string.Empty);
            }
            catch (Exception ex)
            {
                // On failure the list is null, not empty, so a caller that enumerates it without
                // testing Success throws.
                return (null, false, ex.Message);
            }
        }

        public async Task<(IEnumerable<PendingDocumentsDto> PendingDocuments, bool Success, string ErrorMessage)> GetDocumentsPendingToPay(string codClie)
        {
            try
            {
                return (await _repository.GetDocumentsPendingToPay(codClie), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(IEnumerable<PendingDocumentsDto> PendingAdvances, bool Success, string ErrorMessage)> GetAdvancesPendingToTake(string codClie, DateTime from, DateTime to)
        {
            try
            {
                return (await _repository.GetAdvancesPendingToTake(codClie, from, to), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(IEnumerable<InvoicesPriceRecalculationDto> PriceRecalculation, bool Success, string ErrorMessage)> GetPriceRecalculation(string codClie)
        {
            try
            {
                return (await _repository.GetPriceRecalculation(codClie), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(IEnumerable<InvoicesToPayDto> InvoicesToPay, bool Success, string ErrorMessage)> GetInvoicesToPayByCodClie(string codClie)
        {
            try
            {
                return (await _repository.GetInvoicesToPayByCodClie(codClie), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(decimal Balance, decimal ReferentialBalance, bool Success, string ErrorMessage)> GetAdvancesByCodClie(string codClie)
        {
            try
            {
                // The repository returns a two-value tuple, which is widened here with the success
                // flag and the empty message.
                var (balance, referentialBalance) = await _repository.GetAdvancesByCodClie(codClie);
                return (balance, referentialBalance, true, string.Empty);
            }
            catch (Exception ex)
            {
                // Both amounts fall back to 0, so a failure looks like a real zero balance unless
                // Success is tested.
                return (0, 0, false, ex.Message);
            }
        }

        public async Task<(DocumentDetailDto DocumentDetail, bool Success, string ErrorMessage)> GetInvoicesDetail(int nroUnico)
        {
            try
            {
                // A failure here gives a null detail.
                return (await _repository.GetInvoicesDetail(nroUnico), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(int NroUnico, int? ExchangeDifferenceNroUnico, int? ExcessAdvanceNroUnico, bool Success, string ErrorMessage)> RegisterDocumentsPay(CxCPayDto pay, string codCta)
        {
            try
            {
                // All three numbers come from one repository call; if it throws, none of them
                // reaches the caller, which gets 0 and two nulls.
                var (nroUnico, exchangeDifference, excessAdvance) = await _repository.RegisterDocumentsPay(pay, codCta);
                return (nroUnico, exchangeDifference, excessAdvance, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (0, null, null, false, ex.Message);
            }
        }

        public async Task<(int NroUnico, int? ExchangeDifferenceNroUnico, bool Success, string ErrorMessage)> RegisterCreditNotes(CxCPayDto pay)
        {
            try
            {
                // This follows the payment path, but with no excess-advance number.
                var (nroUnico, exchangeDifference) = await _repository.RegisterCreditNotes(pay);
                return (nroUnico, exchangeDifference, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (0, null, false, ex.Message);
            }
        }

        public async Task<(int NroUnico, bool Success, string ErrorMessage)> RegisterAdvancePay(CxCAdvancePayDto advance, string codCta)
        {
            try
            {
                return (await _repository.RegisterAdvancePay(advance, codCta), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (0, false, ex.Message);
            }
        }

        public async Task<(int NroUnico, bool Success, string ErrorMessage)> RegisterPriceRecalculation(OperationPriceRecalculationDto priceRecalculation)
        {
            try
            {
                return (await _repository.RegisterPriceRecalculation(priceRecalculation), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (0, false, ex.Message);
            }
        }

        public async Task<(int NroUnico, bool Success, string ErrorMessage)> RegisterDebitNotes(CxCDebitNoteDto debitNote)
        {
            try
            {
                return (await _repository.RegisterDebitNotes(debitNote), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (0, false, ex.Message);
            }
        }
    }
}
