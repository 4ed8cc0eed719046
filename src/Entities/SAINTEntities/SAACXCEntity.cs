/*
 * Row of the SAACXC table, keyed by NroUnico in ApplicationDbContext. The context's column-type
 * loop maps every decimal here (Factor, the Monto and Saldo amounts, RetenIVA, BaseImpo, TExento)
 * to decimal(28, 4), so the database keeps four decimal places for them.
 */
namespace Entities.SAINTEntities
{
    public class SAACXCEntity
    {
        /// <summary>
        /// EF Core treats this single int key as generated on add by convention, so a new row left
        /// at 0 gets its value from the database when saved.
        /// </summary>
        public int NroUnico { get; set; }
        public string CodSucu { get; set; }
        public string CodClie { get; set; }
        public DateTime FechaI { get; set; }
        public DateTime FechaE { get; set; }
        public string CodEsta { get; set; }
        public string CodUsua { get; set; }
        public string CodOper { get; set; }
        public string CodVend { get; set; }
        public string NumeroD { get; set; }
        public string NroCtrol { get; set; }
        public string TipoCxc { get; set; }
        public decimal Factor { get; set; }
        public decimal MontoMEx { get; set; }
        public decimal SaldoMEx { get; set; }
        public string Document { get; set; }
        public string Notas1 { get; set; }
        public string Notas2 { get; set; }
        public string Notas3 { get; set; }
        public string Notas4 { get; set; }
        public string Notas5 { get; set; }
        public string Notas6 { get; set; }
        public string Notas7 { get; set; }
        public string Notas8 { get; set; }
        public string Notas9 { get; set; }
        public string Notas10 { get; set; }
        public decimal Monto { get; set; }
        public decimal MontoNeto { get; set; }
        public decimal RetenIVA { get; set; }
        public decimal Saldo { get; set; }
        public decimal BaseImpo { get; set; }
        public decimal TExento { get; set; }
        public short EsReten { get; set; }
    }
}
