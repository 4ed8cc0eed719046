/*
 * Finds SAOPER rows of a given TipoOpe and Activo value, either by exact CodOper or by a text
 * filter on code and description. Each call creates and disposes its own context.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SAOPERRepository
{
    public class SAOPERRepository : ISAOPERRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SAOPERRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<SAOPEREntity> GetByCodOper(int tipoOpe, int activo, string codOper)
        {
            using var context = _contextFactory();
            return await context.SAOPER.FirstOrDefaultAsync(e => e.TipoOpe == tipoOpe && e.Activo == activo && e.CodOper == codOper);
        }

        public async Task<(List<SAOPEREntity> OperationTypes, int TotalRecords)> SearchOperationTypesByFilter(string filter, int skip, int tipoOpe, int activo)
        {
            using var context = _contextFactory();
            // A null filter becomes empty, so every code matches and only the type and active
            // filters apply.
            filter ??= string.Empty;
            var query = context.SAOPER.Where(e => e.TipoOpe == tipoOpe && e.Activo == activo && (e.CodOper.Contains(filter) || e.Descrip.Contains(filter)));
            var total = await query.CountAsync();
            var operationTypes = await query.OrderBy(e => e.CodOper).Skip(skip).Take(10).ToListAsync();
            // Counts the matches left from skip onward: 23 matches with skip 10 gives 13, while
            // the page holds at most ten.
            return (operationTypes, total - skip);
        }
    }
}
