/*
 * Contract for reading one SACONF configuration row.
 */
using Entities.SAINTEntities;

namespace Repository.SACONFRepository
{
    public interface ISACONFRepository
    {
        Task<SACONFEntity> GetConfiguration();
    }
}
