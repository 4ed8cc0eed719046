/*
 * Returns the repository's list as an IEnumerable, without paging it or copying it into a
 * collection. Unlike the SAACXC list queries, a failure gives Enumerable.Empty instead of null, so
 * enumerating the result after a failure yields nothing.
 */
using Repository.SATAXESRepository;
using Entities.SAINTEntities;

namespace Services.SATAXESService
{
    public class SATAXESService : ISATAXESService
    {
        private readonly ISATAXESRepository _repository;

        public SATAXESService(ISATAXESRepository repository)
        {
            _repository = repository;
        }

        public async Task<(IEnumerable<SATAXESEntity> Withholdings, bool Success, string ErrorMessage)> GetAllWithFilter(string filter, int esReten, int tipoIva)
        {
            try
            {
                return (await _repository.GetAllWithFilter(filter, esReten, tipoIva), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (Enumerable.Empty<SATAXESEntity>(), false, ex.Message);
            }
        }
    }
}
