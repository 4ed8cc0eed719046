
/*
 * Declares two string lookups by field name, GetCurrentCorrel and GetNextCorrel.
 */
namespace Services.SACORRELSISService
{
    public interface ISACORRELSISService
    {
        Task<string> GetCurrentCorrel(string fieldName);
        Task<string> GetNextCorrel(string fieldName);
    }
}
