/*
 * Passes report reads and writes to the repository and turns any exception they raise into a false
 * Success with the exception's message. Reads return the data alongside the flag, so callers check
 * Success before trusting an empty or null result.
 */
using Repository.ReportRepository;
using Entities.APPEntities;
using System.Collections.ObjectModel;

namespace Services.ReportService
{
    public class ReportService : IReportService
    {
        private readonly IReportRepository _repository;

        public ReportService(IReportRepository repository)
        {
            _repository = repository;
        }

        public async Task<(ReportEntity Report, bool Success, string ErrorMessage)> GetReportByName(string name)
        {
            try
            {
                // A missing report gives (null, true, empty): a null Report with Success true
                // means not found, not a failure.
                return (await _repository.GetReportByName(name), true, string.Empty);
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        public async Task<(ObservableCollection<ReportEntity> Reports, bool Success, string ErrorMessage)> GetAllReports()
        {
            try
            {
                // The repository list is copied into a new ObservableCollection, keeping its Name
                // order.
                return (new ObservableCollection<ReportEntity>(await _repository.GetAllReports()), true, string.Empty);
            }
            catch (Exception ex)
            {
                // On failure an empty collection comes back instead of null, so only Success tells
                // it apart from an empty table.
                return (new ObservableCollection<ReportEntity>(), false, ex.Message);
            }
        }

        public async Task<(bool Success, string ErrorMessage)> AddReport(ReportEntity report)
        {
            try
            {
                await _repository.AddReport(report);
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        public async Task<(bool Success, string ErrorMessage)> UpdateReport(ReportEntity report)
        {
            try
            {
                // The report's ID decides which row is overwritten, following the repository's
                // Update.
                await _repository.UpdateReport(report);
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
