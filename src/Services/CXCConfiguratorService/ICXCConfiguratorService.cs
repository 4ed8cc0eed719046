/*
 * Contract that reports failures as a false Success plus an ErrorMessage instead of throwing.
 */
using Entities.APPEntities;

namespace Services.CXCConfiguratorService
{
    public interface ICXCConfiguratorService
    {
        Task<(CXCConfiguratorEntity Configuration, bool Success, string ErrorMessage)> GetCurrentConfiguration();
        Task<(bool Success, string ErrorMessage)> SaveConfiguration(CXCConfiguratorEntity configuration);
    }
}
