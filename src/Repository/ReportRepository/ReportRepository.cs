/*
 * Stores named reports in CXC_Reports; each call creates and disposes its own context, so nothing
 * stays tracked between calls.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.APPEntities;

namespace Repository.ReportRepository
{
    public class ReportRepository : IReportRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public ReportRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<ReportEntity> GetReportByName(string name)
        {
            using var context = _contextFactory();
            // Null when no report has that name.
            return await context.Reports.FirstOrDefaultAsync(e => e.Name == name);
        }

        public async Task<List<ReportEntity>> GetAllReports()
        {
            using var context = _contextFactory();
            return await context.Reports.OrderBy(e => e.Name).ToListAsync();
        }

        public async Task AddReport(ReportEntity report)
        {
            using var context = _contextFactory();
            context.Reports.Add(report);
            await context.SaveChangesAsync();
        }

        public async Task UpdateReport(ReportEntity report)
        {
            using var context = _contextFactory();
            // Update marks every column of the passed object as modified, so the object must carry
            // all fields. Its ID picks the row that is overwritten, and an ID of 0 makes EF insert
            // it instead.
            context.Reports.Update(report);
            await context.SaveChangesAsync();
        }
    }
}
