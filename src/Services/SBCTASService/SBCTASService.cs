/*
 * Forwards bank-account queries to the repository, passes iea to both unchanged, and folds any
 * exception into the tuple. The single lookup returns the repository's entity, or null with the
 * message on failure. The search copies the page fetched from skip into an ObservableCollection
 * beside the repository's total, or gives an empty collection and 0 on failure. Only Success tells
 * an empty match from an error.
 */
using Repository.SBCTASRepository;
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SBCTASService
{
    public class SBCTASService : ISBCTASService
    {
        private readonly ISBCTASRepository _repository;

        public SBCTASService(ISBCTASRepository repository)
        {
            _repository = repository;
        }

        public async Task<(SBCTASEntity BankAccount, bool Success, string ErrorMessage)> SearchBankAccountByCodCta(string codCta, int iea)
        {
            try
            {
                return (await _repository.SearchBankAccountByCodCta(codCta, iea), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(ObservableCollection<SBCTASEntity> BankAccounts, int TotalRecords, bool Success, string ErrorMessage)> SearchBankAccountsByFilter(string filter, int skip, int iea)
        {
            try
            {
                var (bankAccounts, totalRecords) = await _repository.SearchBankAccountsByFilter(filter, skip, iea);
                return (new ObservableCollection<SBCTASEntity>(bankAccounts), totalRecords, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (new ObservableCollection<SBCTASEntity>(), 0, false, ex.Message);
            }
        }
    }
}
