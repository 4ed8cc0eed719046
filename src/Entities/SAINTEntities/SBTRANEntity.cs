/*
 * Movement row of SBTRAN keyed by Id. BankRepository.AddDeposit sets AOD to "A", copies Monto into
 * MtoCr, adds the row, and adds Monto to SaldoAct of the SBCTAS row whose CodCta equals CodBanc.
 */
namespace Entities.SAINTEntities
{
    public class SBTRANEntity
    {
        public int Id { get; set; }
        public string CodBanc { get; set; }
        public DateTime Fecha { get; set; }
        public string AOD { get; set; }
        public string CodEsta { get; set; }
        public string CodUsua { get; set; }
        public string CodOper { get; set; }
        public string CodBene { get; set; }
        public string Descripcion { get; set; }
        public string Documento { get; set; }
        public int NroPpal { get; set; }
        public decimal Monto { get; set; }
        public decimal MtoCr { get; set; }
    }
}
