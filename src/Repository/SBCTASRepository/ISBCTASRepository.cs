/*
 * Contract for finding an SBCTAS row by code and IEA value, and for a paged search within one IEA
 * value.
 */
using Entities.SAINTEntities;

namespace Repository.SBCTASRepository
{
    public interface ISBCTASRepository
    {
        Task<SBCTASEntity> SearchBankAccountByCodCta(string codCta, int iea);
        Task<(List<SBCTASEntity> BankAccounts, int TotalRecords)> SearchBankAccountsByFilter(string filter, int skip, int iea);
    }
}
