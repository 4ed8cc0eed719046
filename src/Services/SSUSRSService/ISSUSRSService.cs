/*
 * Declares a login check by user code and password, and access to the logged-in user.
 */
using Entities.SAINTEntities;
using Utilities.CryptographyUtility;

namespace Services.SSUSRSService
{
    public interface ISSUSRSService
    {
        Task<(bool Success, string ErrorMessage)> Login(string codUsua, string password);
        SSUSRSEntity GetCurrentUser();
    }
}
