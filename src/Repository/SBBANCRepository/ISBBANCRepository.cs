/*
 * Namespace of the SBBANC repository interface, which declares no members.
 */
namespace Repository.SBBANCRepository
{
    public interface ISBBANCRepository
    {
    }
}
