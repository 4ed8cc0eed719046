/*
 * Wraps the configuration repository so that callers get a success flag and an error message
 * instead of an exception.
 */
using Repository.CXCConfiguratorRepository;
using Entities.APPEntities;

namespace Services.CXCConfiguratorService
{
    public class CXCConfiguratorService : ICXCConfiguratorService
    {
        private readonly ICXCConfiguratorRepository _repository;

        public CXCConfiguratorService(ICXCConfiguratorRepository repository)
        {
            _repository = repository;
        }

        public async Task<(CXCConfiguratorEntity Configuration, bool Success, string ErrorMessage)> GetCurrentConfiguration()
        {
            try
            {
                // With no stored row the result is (null, true, empty), so a null Configuration
                // with Success true means nothing has been saved yet, not a failure.
                return (await _repository.GetCurrentConfiguration(), true, string.Empty);
            }
            catch (Exception ex)
            {
                // Only the exception's Message is kept.
                return (null, false, ex.Message);
            }
        }

        public async Task<(bool Success, string ErrorMessage)> SaveConfiguration(CXCConfiguratorEntity configuration)
        {
            try
            {
                await _repository.SaveConfiguration(configuration);
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
