/*
 * Declares a lookup of one bank account by codCta and a paged account search by filter, both
 * taking iea and reporting success and a message.
 */
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SBCTASService
{
    public interface ISBCTASService
    {
        Task<(SBCTASEntity BankAccount, bool Success, string ErrorMessage)> SearchBankAccountByCodCta(string codCta, int iea);
        Task<(ObservableCollection<SBCTASEntity> BankAccounts, int TotalRecords, bool Success, string ErrorMessage)> SearchBankAccountsByFilter(string filter, int skip, int iea);
    }
}
