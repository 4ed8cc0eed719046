/*
 * Contract for fetching one SSUSRS row by CodUsua.
 */
using Entities.SAINTEntities;

namespace Repository.SSUSRSRepository
{
    public interface ISSUSRSRepository
    {
        Task<SSUSRSEntity> GetByCodUsua(string codUsua);
    }
}
