/*
 * Searches active SATARJ rows whose CodTarj or Descrip contain the filter, ten per page, ordered
 * by CodTarj.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.SAINTEntities;

namespace Repository.SATARJRepository
{
    public class SATARJRepository : ISATARJRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SATARJRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<(List<SATARJEntity> PaymentInstruments, int TotalRecords)> SearchPaymentInstrumentsByFilter(string filter, int skip, int? tipoIns)
        {
            using var context = _contextFactory();
            filter ??= string.Empty;
            var query = context.SATARJ.Where(e => e.Activo == 1 && (e.CodTarj.Contains(filter) || e.Descrip.Contains(filter)));
            // A null tipoIns keeps every type; a value keeps only rows whose TipoIns equals it.
            if (tipoIns.HasValue)
            {
                query = query.Where(e => e.TipoIns == tipoIns.Value);
            }
            var total = await query.CountAsync();
            var paymentInstruments = await query.OrderBy(e => e.CodTarj).Skip(skip).Take(10).ToListAsync();
            // With 12 matches and skip 10, two rows come back and the reported total is 2.
            return (paymentInstruments, total - skip);
        }
    }
}
