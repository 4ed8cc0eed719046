/*
 * Contract for reading one report by name or all of them in name order, and for adding or updating
 * one.
 */
using Entities.APPEntities;

namespace Repository.ReportRepository
{
    public interface IReportRepository
    {
        Task<ReportEntity> GetReportByName(string name);
        Task<List<ReportEntity>> GetAllReports();
        Task AddReport(ReportEntity report);
        Task UpdateReport(ReportEntity report);
    }
}
