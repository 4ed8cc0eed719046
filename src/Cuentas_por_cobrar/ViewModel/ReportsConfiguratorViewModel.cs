/*
 * Lists the saved reports and lets the user either edit them in the FastReport designer or pick
 * one to return. OperationType selects the mode and is exposed to the view as IsManaging and
 * IsPicking. Initialize must run first to fill Reports, and it runs again after each designer
 * session to reload the list. Picking sets OperationComplete and raises CloseWindow, so the caller
 * can then read SelectedReport.
 */
using Entities.APPEntities;
using FastReport;
using Services.ReportService;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// The saved reports: managed (OperationType 0, opens the designer on the selected or a new report)
    /// or picked for the designer's Open (OperationType 1)
    /// </summary>
    public class ReportsConfiguratorViewModel : ViewModelBase
    {
        #region Campos
        /// <summary>
        /// A value of 0 means managing and 1 means picking; any other value makes both IsManaging
        /// and IsPicking false.
        /// </summary>
        private int _operationType;
        private ObservableCollection<ReportEntity> _reports = new();
        private ReportEntity _selectedReport;
        private readonly IReportService _reportService;
        #endregion
        #region Propiedades
        public int OperationType
        {
            get { return _operationType; }
            // IsManaging and IsPicking are raised here as well, because they are computed from
            // OperationType.
            set { _operationType = value; OnPropertyChanged(nameof(OperationType)); OnPropertyChanged(nameof(IsManaging)); OnPropertyChanged(nameof(IsPicking)); }
        }
        public bool IsManaging => OperationType == 0;
        public bool IsPicking => OperationType == 1;
        /// <summary>
        /// This is a plain property with no change notice; in this class only ExecuteSelectCommand
        /// sets it to true.
        /// </summary>
        public bool OperationComplete { get; set; }
        public ObservableCollection<ReportEntity> Reports
        {
            get { return _reports; }
            set { _reports = value; OnPropertyChanged(nameof(Reports)); }
        }
        public ReportEntity SelectedReport
        {
            get { return _selectedReport; }
            set { _selectedReport = value; OnPropertyChanged(nameof(SelectedReport)); }
        }
        #endregion
        #region Comandos
        public ICommand SelectCommand { get; }
        public ICommand DesignReportCommand { get; }
        public ICommand NewReportCommand { get; }
        #endregion
        #region Eventos
        public event Action CloseWindow;
        #endregion

        public ReportsConfiguratorViewModel(IReportService reportService)
        {
            _reportService = reportService;

            SelectCommand = new ViewModelCommand(ExecuteSelectCommand, e => SelectedReport != null);
            DesignReportCommand = new ViewModelCommand(e => OpenDesigner(SelectedReport), e => SelectedReport != null);
            // There is no predicate, so a new report can be started at any time, even with nothing
            // selected.
            NewReportCommand = new ViewModelCommand(e => OpenDesigner(null));
        }

        public async Task<bool> Initialize()
        {
            // Reports is replaced only when the call succeeds; on failure the old list stays, an
            // error box is shown, and false is returned.
            var (reports, success, message) = await _reportService.GetAllReports();
            if (!success)
            {
                // This is the Windows Forms MessageBox, from the System.Windows.Forms import, not
                // the WPF one.
                MessageBox.Show($"Error al cargar los reportes: {message}", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Reports = reports;
            return true;
        }

        #region métodos ejecución
        private void ExecuteSelectCommand(object? obj)
        {
            OperationComplete = true;
            CloseWindow?.Invoke();
        }
        /// <summary>
        /// This is async void because it runs from command lambdas. Initialize only runs after
        /// Design returns, and it then reloads the list from the service.
        /// </summary>
        private async void OpenDesigner(ReportEntity reportEntity)
        {
            var report = new Report();
            // With an entity, its name and its stored report text are loaded so the designer opens
            // that report; with null, the designer starts from an empty Report.
            if (reportEntity != null)
            {
                report.FileName = reportEntity.Name;
                report.LoadFromString(reportEntity.Report);
            }
            report.Design();
            await Initialize();
        }
        #endregion
    }
}
