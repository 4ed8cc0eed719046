/*
 * Row of SAIPACXC keyed by NroUnico. FechaE is nullable, so a row may carry no date, and Monto,
 * Factor and MontoMEx are stored as decimal(28, 4).
 */
namespace Entities.SAINTEntities
{
    public class SAIPACXCEntity
    {
        public int NroUnico { get; set; }
        public string CodSucu { get; set; }
        public int NroPpal { get; set; }
        public string CodTarj { get; set; }
        public string Descrip { get; set; }
        public string NumeroD { get; set; }
        public int TipoPag { get; set; }
        public DateTime? FechaE { get; set; }
        public decimal Monto { get; set; }
        public decimal Factor { get; set; }
        public string Refere { get; set; }
        public decimal MontoMEx { get; set; }
    }
}
