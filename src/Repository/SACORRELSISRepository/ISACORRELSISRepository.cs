
/*
 * Contract returning a string value for a field name, in a current and a next form.
 */
namespace Repository.SACORRELSISRepository
{
    public interface ISACORRELSISRepository
    {
        Task<string> GetCurrentCorrel(string fieldName);
        Task<string> GetNextCorrel(string fieldName);
    }
}
