/*
 * Contract for staging a deposit in a context the caller supplies; nothing is saved until the
 * caller saves that context.
 */
using Entities.SAINTEntities;
using Repository.DBContextFolder;

namespace Repository.BankRepository
{
    public interface IBankRepository
    {
        void AddDeposit(ApplicationDbContext context, SBTRANEntity movement);
    }
}
