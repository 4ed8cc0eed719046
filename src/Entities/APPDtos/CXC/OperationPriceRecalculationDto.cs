/*
 * Carries one price recalculation: identifying codes, an exchange rate and amount, and the
 * NroUnico list of the documents covered.
 */
namespace Entities.APPDtos.CXC
{
    public class OperationPriceRecalculationDto
    {
        public string CodClie { get; set; }
        public string CodEsta { get; set; }
        public string CodUsua { get; set; }
        public string CodVend { get; set; }
        public decimal ExchangeRate { get; set; }
        public decimal Amount { get; set; }
        public List<int> NroUnicos { get; set; } = new();
    }
}
