/*
 * Single-column SAESTA row whose key is CodEsta, fetched by SAESTARepository.
 */
namespace Entities.SAINTEntities
{
    public class SAESTAEntity
    {
        public string CodEsta { get; set; }
    }
}
