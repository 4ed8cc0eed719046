/*
 * Searches active clients whose CodClie, Descrip or ID3 contain the filter, optionally only those
 * with Saldo above zero. Results are ordered by Descrip and paged by skip and take.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SACLIERepository
{
    public class SACLIERepository : ISACLIERepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SACLIERepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<(List<SACLIEEntity> Clients, int TotalRecords)> GetAllClientsWithFilterAsync(string filter, bool onlyWithBalance, int skip, int take)
        {
            using var context = _contextFactory();
            // A null filter becomes empty, which every client code contains, so it lists all
            // active clients.
            filter ??= string.Empty;
            var query = context.SACLIE.Where(e => e.Activo == 1 &&
                (e.CodClie.Contains(filter) || e.Descrip.Contains(filter) || e.ID3.Contains(filter)));
            if (onlyWithBalance)
            {
                query = query.Where(e => e.Saldo > 0);
            }
            var total = await query.CountAsync();
            var clients = await query.OrderBy(e => e.Descrip).Skip(skip).Take(take).ToListAsync();
            // Returns the number of matches left from skip onward: 45 matches with skip 30 gives
            // 15.
            return (clients, total - skip);
        }
    }
}
