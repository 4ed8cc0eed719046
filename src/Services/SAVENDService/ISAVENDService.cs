/*
 * Declares a paged seller search by text filter and a lookup of one seller by codVend, each
 * reporting success and a message.
 */
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SAVENDService
{
    public interface ISAVENDService
    {
        Task<(ObservableCollection<SAVENDEntity> Sellers, int TotalRecords, bool Success, string ErrorMessage)> GetAllSellersWithFilterAsync(string filter, int skip);
        Task<(SAVENDEntity Seller, bool Success, string ErrorMessage)> GetSellerByCodVend(string codVend);
    }
}
