/*
 * Declares a paged client search that returns the clients, a total count, a success flag and a
 * message.
 */
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SACLIEService
{
    public interface ISACLIEService
    {
        Task<(ObservableCollection<SACLIEEntity> Clients, int TotalRecords, bool Success, string ErrorMessage)> GetAllClientsWithFilterAsync(string filter, bool onlyWithBalance, int skip, int take);
    }
}
