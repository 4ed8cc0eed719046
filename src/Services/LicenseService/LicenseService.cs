/*
 * The license service class implements that contract and holds no members.
 */
namespace Services.LicenseService
{
    public class LicenseService : ILicenseService
    {
    }
}
