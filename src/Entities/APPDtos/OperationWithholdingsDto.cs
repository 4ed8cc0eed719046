/*
 * One withholding on a paid document; ApplyDocuments records Retencion as the amount with CodTaxs,
 * TaxBase and Descrip.
 */
namespace Entities.APPDtos
{
    public class OperationWithholdingsDto
    {
        public string CodTaxs { get; set; }
        public string Descrip { get; set; }
        public decimal MtoTax { get; set; }
        public decimal TaxBase { get; set; }
        public decimal Retencion { get; set; }
    }
}
