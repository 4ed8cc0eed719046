/*
 * Row of SAVEND keyed by CodVend; its filtered search keeps only Activo == 1.
 */
namespace Entities.SAINTEntities
{
    public class SAVENDEntity
    {
        public string CodVend { get; set; }
        public string Descrip { get; set; }
        public short Activo { get; set; }
    }
}
