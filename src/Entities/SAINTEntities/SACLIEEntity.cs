/*
 * Client row of SACLIE keyed by CodClie; SACLIERepository keeps only Activo == 1 and, when asked,
 * only Saldo > 0.
 */
namespace Entities.SAINTEntities
{
    public class SACLIEEntity
    {
        public string CodClie { get; set; }
        public string Descrip { get; set; }
        public string ID3 { get; set; }
        public short Activo { get; set; }
        public short EsCredito { get; set; }
        public decimal Saldo { get; set; }
        public decimal PagosA { get; set; }
    }
}
