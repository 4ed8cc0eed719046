/*
 * One item line of a detailed invoice, listed in DocumentDetailDto.Items; it is a plain carrier
 * with no logic.
 */
namespace Entities.APPDtos.CXC.DocumentDetailed
{
    public class DocumentDetailItemDto
    {
        public int NroLinea { get; set; }
        public string CodItem { get; set; }
        public string Descrip1 { get; set; }
        public decimal Cantidad { get; set; }
        public decimal CantidadD { get; set; }
        public decimal Precio { get; set; }
        public decimal TotalItem { get; set; }
    }
}
