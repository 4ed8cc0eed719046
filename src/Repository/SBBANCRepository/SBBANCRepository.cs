/*
 * The SBBANC repository class implements that empty interface and holds no members.
 */
namespace Repository.SBBANCRepository
{
    public class SBBANCRepository : ISBBANCRepository
    {
    }
}
