/*
 * Forwards filter, skip and the nullable tipoIns unchanged, so a null tipoIns reaches the
 * repository as null. The returned page is copied into an ObservableCollection with the
 * repository's total count. An exception gives an empty collection, a total of 0 and the
 * exception's message.
 */
using Repository.SATARJRepository;
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SATARJService
{
    public class SATARJService : ISATARJService
    {
        private readonly ISATARJRepository _repository;

        public SATARJService(ISATARJRepository repository)
        {
            _repository = repository;
        }

        public async Task<(ObservableCollection<SATARJEntity> PaymentInstruments, int TotalRecords, bool Success, string ErrorMessage)> SearchPaymentInstrumentsByFilter(string filter, int skip, int? tipoIns)
        {
            try
            {
                var (paymentInstruments, totalRecords) = await _repository.SearchPaymentInstrumentsByFilter(filter, skip, tipoIns);
                return (new ObservableCollection<SATARJEntity>(paymentInstruments), totalRecords, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (new ObservableCollection<SATARJEntity>(), 0, false, ex.Message);
            }
        }
    }
}
