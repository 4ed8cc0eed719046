/*
 * Implements ILicenseRepository with no members, so it adds no behavior.
 */
namespace Repository.LicenseRepository
{
    public class LicenseRepository : ILicenseRepository
    {
    }
}
