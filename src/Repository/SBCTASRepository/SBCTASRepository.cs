/*
 * Finds SBCTAS rows restricted to one IEA value, either by exact CodCta or by a filter on code and
 * description in pages of ten. Each call uses its own disposed context.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SBCTASRepository
{
    public class SBCTASRepository : ISBCTASRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SBCTASRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<SBCTASEntity> SearchBankAccountByCodCta(string codCta, int iea)
        {
            using var context = _contextFactory();
            // Null when the code exists only under another IEA value.
            return await context.SBCTAS.FirstOrDefaultAsync(e => e.CodCta == codCta && e.IEA == iea);
        }

        public async Task<(List<SBCTASEntity> BankAccounts, int TotalRecords)> SearchBankAccountsByFilter(string filter, int skip, int iea)
        {
            using var context = _contextFactory();
            filter ??= string.Empty;
            var query = context.SBCTAS.Where(e => e.IEA == iea && (e.CodCta.Contains(filter) || e.Descripcion.Contains(filter)));
            var total = await query.CountAsync();
            var bankAccounts = await query.OrderBy(e => e.CodCta).Skip(skip).Take(10).ToListAsync();
            // Counts the matches left from skip onward: 15 matches with skip 10 gives 5, equal to
            // this page's size.
            return (bankAccounts, total - skip);
        }
    }
}
