/*
 * Fetches one SSUSRS row by code through a short-lived context.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SSUSRSRepository
{
    public class SSUSRSRepository : ISSUSRSRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SSUSRSRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<SSUSRSEntity> GetByCodUsua(string codUsua)
        {
            using var context = _contextFactory();
            // The whole row comes back, Password column included; null when no user has that code.
            return await context.SSUSRS.FirstOrDefaultAsync(e => e.CodUsua == codUsua);
        }
    }
}
