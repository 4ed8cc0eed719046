namespace Entities.APPDtos.CXC.DocumentDetailed
{
    /// <summary>
    /// Invoice header with its item lines; Status: 0 nothing dispatched, 1 partial, 2 complete
    /// </summary>
    public class DocumentDetailDto
    {
        public int NroUnico { get; set; }
        public string NumeroD { get; set; }
        public DateTime FechaE { get; set; }
        public string Document { get; set; }
        public decimal Monto { get; set; }
        public decimal MontoMEx { get; set; }
        public decimal Saldo { get; set; }
        public decimal SaldoMEx { get; set; }
        public short Status { get; set; }
        public List<DocumentDetailItemDto> Items { get; set; } = new();
    }
}
