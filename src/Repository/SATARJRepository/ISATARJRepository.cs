/*
 * Contract for a paged SATARJ search by text, optionally narrowed by tipoIns.
 */
using Entities.SAINTEntities;

namespace Repository.SATARJRepository
{
    public interface ISATARJRepository
    {
        Task<(List<SATARJEntity> PaymentInstruments, int TotalRecords)> SearchPaymentInstrumentsByFilter(string filter, int skip, int? tipoIns);
    }
}
