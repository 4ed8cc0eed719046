/*
 * Forwards operation-type queries to the repository and folds any exception into the returned
 * tuple. GetByCodOper passes its three arguments through and returns the repository's entity, or
 * null on failure. SearchOperationTypesByFilter takes skip but no page size, so the page length is
 * whatever the repository returns. That page is copied into an ObservableCollection with the total
 * count, or replaced by an empty collection and 0 on failure.
 */
using Repository.SAOPERRepository;
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SAOPERService
{
    public class SAOPERService : ISAOPERService
    {
        private readonly ISAOPERRepository _repository;

        public SAOPERService(ISAOPERRepository repository)
        {
            _repository = repository;
        }

        public async Task<(SAOPEREntity OperationType, bool Success, string ErrorMessage)> GetByCodOper(int tipoOpe, int activo, string codOper)
        {
            try
            {
                return (await _repository.GetByCodOper(tipoOpe, activo, codOper), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(ObservableCollection<SAOPEREntity> OperationTypes, int TotalRecords, bool Success, string ErrorMessage)> SearchOperationTypesByFilter(string filter, int skip, int tipoOpe, int activo)
        {
            try
            {
                var (operationTypes, totalRecords) = await _repository.SearchOperationTypesByFilter(filter, skip, tipoOpe, activo);
                return (new ObservableCollection<SAOPEREntity>(operationTypes), totalRecords, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (new ObservableCollection<SAOPEREntity>(), 0, false, ex.Message);
            }
        }
    }
}
