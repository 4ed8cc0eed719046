/*
 * Row of SACORRELSIS keyed by Id; ISACORRELSISRepository takes a field name and returns string
 * values.
 */
namespace Entities.SAINTEntities
{
    public class SACORRELSISEntity
    {
        public int Id { get; set; }
        public string FieldName { get; set; }
        public string Prefijo { get; set; }
        public int ValueInt { get; set; }
        public int LenCorrel { get; set; }
    }
}
