/*
 * Contract for reading the current configuration row, null when none exists, and for saving it.
 */
using Entities.APPEntities;

namespace Repository.CXCConfiguratorRepository
{
    public interface ICXCConfiguratorRepository
    {
        Task<CXCConfiguratorEntity> GetCurrentConfiguration();
        Task SaveConfiguration(CXCConfiguratorEntity configuration);
    }
}
