/*
 * Fetches the configuration record from the repository again on every call and returns one field:
 * Factor, or whether ObliOper is nonzero. Exceptions are not caught here and reach the caller.
 */
using Repository.SACONFRepository;

namespace Services.SACONFService
{
    public class SACONFService : ISACONFService
    {
        private readonly ISACONFRepository _repository;

        public SACONFService(ISACONFRepository repository)
        {
            _repository = repository;
        }

        public async Task<decimal> GetCurrentExchangedRate()
        {
            return (await _repository.GetConfiguration()).Factor;
        }

        public async Task<bool> GetOperationTypeAreRequieredValue()
        {
            return (await _repository.GetConfiguration()).ObliOper != 0;
        }
    }
}
