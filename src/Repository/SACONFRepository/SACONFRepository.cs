/*
 * Reads the first SACONF row through a context that is disposed on return.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SACONFRepository
{
    public class SACONFRepository : ISACONFRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SACONFRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<SACONFEntity> GetConfiguration()
        {
            using var context = _contextFactory();
            // FirstAsync throws InvalidOperationException when SACONF has no rows, instead of
            // returning null.
            return await context.SACONF.FirstAsync();
        }
    }
}
