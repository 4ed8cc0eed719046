/*
 * Contract listing active SATAXES rows for given flag values and a text filter.
 */
using Entities.SAINTEntities;

namespace Repository.SATAXESRepository
{
    public interface ISATAXESRepository
    {
        Task<List<SATAXESEntity>> GetAllWithFilter(string filter, int esReten, int tipoIva);
    }
}
