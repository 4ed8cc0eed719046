/*
 * Returns, unpaged and ordered by CodTaxs, every active SATAXES row with the exact esReten and
 * tipoIva values whose code or description contains the filter.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SATAXESRepository
{
    public class SATAXESRepository : ISATAXESRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SATAXESRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<List<SATAXESEntity>> GetAllWithFilter(string filter, int esReten, int tipoIva)
        {
            using var context = _contextFactory();
            // A null filter becomes empty, so it matches every code and only the three flag
            // conditions remain.
            filter ??= string.Empty;
            return await context.SATAXES
                .Where(e => e.Activo == 1 && e.EsReten == esReten && e.TipoIVA == tipoIva && (e.CodTaxs.Contains(filter) || e.Descrip.Contains(filter)))
                .OrderBy(e => e.CodTaxs)
                .ToListAsync();
        }
    }
}
