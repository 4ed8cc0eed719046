/*
 * Row of SAITEMFAC keyed by the single column Id. TipoFac, NumeroD and NroLinea are plain columns
 * outside the key, and its decimals keep four places.
 */
namespace Entities.SAINTEntities
{
    public class SAITEMFACEntity
    {
        public int Id { get; set; }
        public string TipoFac { get; set; }
        public string NumeroD { get; set; }
        public int NroLinea { get; set; }
        public string CodItem { get; set; }
        public string Descrip1 { get; set; }
        public decimal Cantidad { get; set; }
        public decimal CantidadD { get; set; }
        public decimal TotalItem { get; set; }
        public decimal Precio { get; set; }
        public short EsServ { get; set; }
    }
}
