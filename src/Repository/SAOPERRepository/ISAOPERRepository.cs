/*
 * Contract for finding one SAOPER row by type, active flag and code, and for a paged filtered
 * search.
 */
using Entities.SAINTEntities;

namespace Repository.SAOPERRepository
{
    public interface ISAOPERRepository
    {
        Task<SAOPEREntity> GetByCodOper(int tipoOpe, int activo, string codOper);
        Task<(List<SAOPEREntity> OperationTypes, int TotalRecords)> SearchOperationTypesByFilter(string filter, int skip, int tipoOpe, int activo);
    }
}
