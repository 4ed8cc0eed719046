/*
 * Forwards seller queries to the repository and folds any exception into the tuple. The search
 * passes only filter and skip, so the page length is the repository's. It copies the page into an
 * ObservableCollection with its total, or gives an empty collection and 0 on failure.
 * GetSellerByCodVend returns the repository's entity as it is, or null with the message on
 * failure.
 */
using Repository.SAVENDRepository;
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SAVENDService
{
    public class SAVENDService : ISAVENDService
    {
        private readonly ISAVENDRepository _repository;

        public SAVENDService(ISAVENDRepository repository)
        {
            _repository = repository;
        }

        public async Task<(ObservableCollection<SAVENDEntity> Sellers, int TotalRecords, bool Success, string ErrorMessage)> GetAllSellersWithFilterAsync(string filter, int skip)
        {
            try
            {
                var (sellers, totalRecords) = await _repository.GetAllSellersWithFilterAsync(filter, skip);
                return (new ObservableCollection<SAVENDEntity>(sellers), totalRecords, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (new ObservableCollection<SAVENDEntity>(), 0, false, ex.Message);
            }
        }

        public async Task<(SAVENDEntity Seller, bool Success, string ErrorMessage)> GetSellerByCodVend(string codVend)
        {
            try
            {
                return (await _repository.GetSellerByCodVend(codVend), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }
    }
}
