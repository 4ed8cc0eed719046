/*
 * Declares a paged search of payment instruments by text filter, with an optional tipoIns.
 */
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SATARJService
{
    public interface ISATARJService
    {
        Task<(ObservableCollection<SATARJEntity> PaymentInstruments, int TotalRecords, bool Success, string ErrorMessage)> SearchPaymentInstrumentsByFilter(string filter, int skip, int? tipoIns);
    }
}
