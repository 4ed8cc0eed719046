/*
 * Contract for a synchronous lookup of one SAESTA row by CodEsta.
 */
using Entities.SAINTEntities;

namespace Repository.SAESTARepository
{
    public interface ISAESTARepository
    {
        SAESTAEntity GetByCodEsta(string codEsta);
    }
}
