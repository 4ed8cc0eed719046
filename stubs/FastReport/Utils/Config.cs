// Stand-in for FastReport .NET (not served here): the settings the program sets at its start.
using FastReport.Design;

namespace FastReport.Utils
{
    public static class Config
    {
        public static ReportSettings ReportSettings { get; } = new();
        public static DesignerSettings DesignerSettings { get; } = new();
    }

    public class ReportSettings
    {
        public bool ShowProgress { get; set; }
        public Language DefaultLanguage { get; set; }
    }

    public class DesignerSettings
    {
        public bool ShowInTaskbar { get; set; }
        /// <summary>
        /// This stub never raises these events, unlike FastReport, whose designer raises them on
        /// open and save.
        /// </summary>
        public event EventHandler<OpenSaveDialogEventArgs> CustomOpenDialog;
        public event EventHandler<OpenSaveReportEventArgs> CustomOpenReport;
        public event EventHandler<OpenSaveDialogEventArgs> CustomSaveDialog;
        public event EventHandler<OpenSaveReportEventArgs> CustomSaveReport;
    }
}
