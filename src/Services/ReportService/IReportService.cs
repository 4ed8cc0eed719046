/*
 * Contract mirroring the report repository, with each method adding a Success flag and an
 * ErrorMessage. The full list comes as an ObservableCollection, which raises change notifications.
 */
using Entities.APPEntities;
using System.Collections.ObjectModel;

namespace Services.ReportService
{
    public interface IReportService
    {
        Task<(ReportEntity Report, bool Success, string ErrorMessage)> GetReportByName(string name);
        Task<(ObservableCollection<ReportEntity> Reports, bool Success, string ErrorMessage)> GetAllReports();
        Task<(bool Success, string ErrorMessage)> AddReport(ReportEntity report);
        Task<(bool Success, string ErrorMessage)> UpdateReport(ReportEntity report);
    }
}
