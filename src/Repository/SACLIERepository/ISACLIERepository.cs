/*
 * Contract for a filtered, paged client search that also returns a record count.
 */
using Entities.SAINTEntities;

namespace Repository.SACLIERepository
{
    public interface ISACLIERepository
    {
        Task<(List<SACLIEEntity> Clients, int TotalRecords)> GetAllClientsWithFilterAsync(string filter, bool onlyWithBalance, int skip, int take);
    }
}
