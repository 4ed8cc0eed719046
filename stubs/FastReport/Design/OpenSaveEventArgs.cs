// Stand-in for FastReport .NET (not served here): what the designer's custom open and save handlers receive.
namespace FastReport.Design
{
    public class OpenSaveDialogEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public string FileName { get; set; }
        public object Data { get; set; }
    }

    public class OpenSaveReportEventArgs : EventArgs
    {
        public Report Report { get; set; }
        public string FileName { get; set; }
        public object Data { get; set; }
    }
}
