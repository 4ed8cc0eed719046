/*
 * Row of SAOPER keyed by CodOper; SAOPERRepository filters it by TipoOpe and Activo.
 */
namespace Entities.SAINTEntities
{
    public class SAOPEREntity
    {
        public string CodOper { get; set; }
        public string Descrip { get; set; }
        public int TipoOpe { get; set; }
        public short Activo { get; set; }
    }
}
