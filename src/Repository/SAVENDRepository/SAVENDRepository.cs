/*
 * Searches active SAVEND rows by code or description in pages of thirty ordered by Descrip, and
 * fetches one row by exact code.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SAVENDRepository
{
    public class SAVENDRepository : ISAVENDRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SAVENDRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<(List<SAVENDEntity> Sellers, int TotalRecords)> GetAllSellersWithFilterAsync(string filter, int skip)
        {
            using var context = _contextFactory();
            filter ??= string.Empty;
            var query = context.SAVEND.Where(e => e.Activo == 1 && (e.CodVend.Contains(filter) || e.Descrip.Contains(filter)));
            var total = await query.CountAsync();
            var sellers = await query.OrderBy(e => e.Descrip).Skip(skip).Take(30).ToListAsync();
            // Counts the matches left from skip onward: 70 matches with skip 60 gives 10, the same
            // as this last page.
            return (sellers, total - skip);
        }

        public async Task<SAVENDEntity> GetSellerByCodVend(string codVend)
        {
            using var context = _contextFactory();
            // No Activo filter here, so an inactive row is still found; null when none matches.
            return await context.SAVEND.FirstOrDefaultAsync(e => e.CodVend == codVend);
        }
    }
}
