/*
 * Row of SAPAGCXC keyed by NroUnico; FechaE is nullable and every decimal amount is stored as
 * decimal(28, 4).
 */
namespace Entities.SAINTEntities
{
    public class SAPAGCXCEntity
    {
        /// <summary>
        /// EF Core treats this int single-column key as generated on add by convention, so a new
        /// row left at 0 gets its value from the database.
        /// </summary>
        public int NroUnico { get; set; }
        public string CodSucu { get; set; }
        public string CodClie { get; set; }
        public int NroPpal { get; set; }
        public int NroRegi { get; set; }
        public string TipoCxc { get; set; }
        public decimal MontoDocA { get; set; }
        public decimal Monto { get; set; }
        public string NumeroD { get; set; }
        public string Descrip { get; set; }
        public DateTime? FechaE { get; set; }
        public short EsReten { get; set; }
        public decimal BaseReten { get; set; }
        public string CodRete { get; set; }
        public decimal BaseImpo { get; set; }
        public decimal TExento { get; set; }
        public decimal RetenIVA { get; set; }
    }
}
