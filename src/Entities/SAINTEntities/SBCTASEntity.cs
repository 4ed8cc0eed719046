/*
 * Account row of SBCTAS keyed by CodCta; BankRepository raises SaldoAct by each deposit's Monto.
 */
namespace Entities.SAINTEntities
{
    public class SBCTASEntity
    {
        public string CodCta { get; set; }
        public string Descripcion { get; set; }
        public int IEA { get; set; }
        public decimal SaldoAct { get; set; }
    }
}
