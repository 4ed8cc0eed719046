/*
 * The license service contract declares no members.
 */
namespace Services.LicenseService
{
    public interface ILicenseService
    {
    }
}
