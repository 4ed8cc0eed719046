
/*
 * Declares two configuration reads: an exchange rate and an operation flag.
 */
namespace Services.SACONFService
{
    public interface ISACONFService
    {
        Task<decimal> GetCurrentExchangedRate();
        Task<bool> GetOperationTypeAreRequieredValue();
    }
}
