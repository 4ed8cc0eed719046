/*
 * Row of SATAXES keyed by CodTaxs; SATAXESRepository requires Activo == 1 and exact EsReten and
 * TipoIVA values.
 */
namespace Entities.SAINTEntities
{
    public class SATAXESEntity
    {
        public string CodTaxs { get; set; }
        public string Descrip { get; set; }
        public decimal MtoTax { get; set; }
        public short Activo { get; set; }
        public short EsReten { get; set; }
        public short TipoIVA { get; set; }
    }
}
