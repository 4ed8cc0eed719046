/*
 * Contract for a paged SAVEND search and a lookup by CodVend.
 */
using Entities.SAINTEntities;

namespace Repository.SAVENDRepository
{
    public interface ISAVENDRepository
    {
        Task<(List<SAVENDEntity> Sellers, int TotalRecords)> GetAllSellersWithFilterAsync(string filter, int skip);
        Task<SAVENDEntity> GetSellerByCodVend(string codVend);
    }
}
