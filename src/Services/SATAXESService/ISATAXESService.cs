/*
 * Declares an unpaged withholdings query by text filter, esReten and tipoIva.
 */
using Entities.SAINTEntities;

namespace Services.SATAXESService
{
    public interface ISATAXESService
    {
        Task<(IEnumerable<SATAXESEntity> Withholdings, bool Success, string ErrorMessage)> GetAllWithFilter(string filter, int esReten, int tipoIva);
    }
}
