/*
 * Row of SATARJ keyed by CodTarj; SATARJRepository searches only Activo == 1 rows, optionally
 * narrowed by TipoIns.
 */
namespace Entities.SAINTEntities
{
    public class SATARJEntity
    {
        public string CodTarj { get; set; }
        public string Descrip { get; set; }
        public string Clase { get; set; }
        public short Activo { get; set; }
        public short TipoIns { get; set; }
        public decimal Monto { get; set; }
        public short Minimo { get; set; }
    }
}
