/*
 * Returns the repository's task unchanged, with no async, try or catch, so a repository exception
 * surfaces when the caller awaits the task and not as a failure tuple.
 */
using Repository.SACORRELSISRepository;

namespace Services.SACORRELSISService
{
    public class SACORRELSISService : ISACORRELSISService
    {
        private readonly ISACORRELSISRepository _repository;

        public SACORRELSISService(ISACORRELSISRepository repository)
        {
            _repository = repository;
        }

        public Task<string> GetCurrentCorrel(string fieldName)
        {
            return _repository.GetCurrentCorrel(fieldName);
        }

        public Task<string> GetNextCorrel(string fieldName)
        {
            return _repository.GetNextCorrel(fieldName);
        }
    }
}
