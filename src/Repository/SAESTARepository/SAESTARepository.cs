/*
 * Looks up a SAESTA row by code synchronously, unlike the async repositories beside it, so the
 * caller's thread waits for the query.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SAESTARepository
{
    public class SAESTARepository : ISAESTARepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SAESTARepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public SAESTAEntity GetByCodEsta(string codEsta)
        {
            using var context = _contextFactory();
            // Null when the code is unknown.
            return context.SAESTA.FirstOrDefault(e => e.CodEsta == codEsta);
        }
    }
}
