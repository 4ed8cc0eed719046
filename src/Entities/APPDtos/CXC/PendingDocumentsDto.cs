namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// A document with balance in the main menu lists; Numero is the kind's prefix and NumeroD
    /// </summary>
    public class PendingDocumentsDto
    {
        public int NroUnico { get; set; }
        public string Numero { get; set; }
        public DateTime FechaE { get; set; }
        public string Document { get; set; }
        public decimal Saldo { get; set; }
        public decimal SaldoMEx { get; set; }
    }
}
