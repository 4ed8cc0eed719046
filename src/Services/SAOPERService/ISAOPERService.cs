/*
 * Declares a lookup of one operation type by code and a paged search by text filter. Both take
 * tipoOpe and activo and report success with a message.
 */
using Entities.SAINTEntities;
using System.Collections.ObjectModel;

namespace Services.SAOPERService
{
    public interface ISAOPERService
    {
        Task<(SAOPEREntity OperationType, bool Success, string ErrorMessage)> GetByCodOper(int tipoOpe, int activo, string codOper);
        Task<(ObservableCollection<SAOPEREntity> OperationTypes, int TotalRecords, bool Success, string ErrorMessage)> SearchOperationTypesByFilter(string filter, int skip, int tipoOpe, int activo);
    }
}
