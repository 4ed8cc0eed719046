using Entities.SAINTEntities;
using Repository.DBContextFolder;

namespace Repository.BankRepository
{
    /// <summary>
    /// Writes bank movements inside the context (and transaction) of the operation that causes them
    /// </summary>
    public class BankRepository : IBankRepository
    {
        /// <summary>
        /// Adds a deposit (a credit) to the account and raises its balance
        /// </summary>
        public void AddDeposit(ApplicationDbContext context, SBTRANEntity movement)
        {
            var account = context.SBCTAS.First(e => e.CodCta == movement.CodBanc);
            movement.AOD = "A";
            movement.MtoCr = movement.Monto;
            context.SBTRAN.Add(movement);
            account.SaldoAct += movement.Monto;
        }
    }
}
