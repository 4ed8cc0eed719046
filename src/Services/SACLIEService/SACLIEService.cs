/*
 * Searches clients by a text filter, optionally only those with a balance, by passing skip and
 * take to the repository and copying the returned page into an ObservableCollection. TotalRecords
 * is passed through from the repository as it stands.
 */
using Repository.SACLIERepository;
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SACLIEService
{
    public class SACLIEService : ISACLIEService
    {
        private readonly ISACLIERepository _repository;

        public SACLIEService(ISACLIERepository repository)
        {
            _repository = repository;
        }

        public async Task<(ObservableCollection<SACLIEEntity> Clients, int TotalRecords, bool Success, string ErrorMessage)> GetAllClientsWithFilterAsync(string filter, bool onlyWithBalance, int skip, int take)
        {
            try
            {
                var (clients, totalRecords) = await _repository.GetAllClientsWithFilterAsync(filter, onlyWithBalance, skip, take);
                return (new ObservableCollection<SACLIEEntity>(clients), totalRecords, true, string.Empty);
            }
            catch (Exception ex)
            {
                // Unlike the SAACXC list queries, a failure gives an empty collection, not null,
                // and a total of 0.
                return (new ObservableCollection<SACLIEEntity>(), 0, false, ex.Message);
            }
        }
    }
}
