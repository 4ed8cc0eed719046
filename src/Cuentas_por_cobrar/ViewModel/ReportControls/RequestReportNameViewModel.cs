/*
 * Asks for a report name and checks through the report service whether a report with that name
 * already exists. A free name, or an existing name the user agrees to replace, sets
 * OperationCompleted and raises CloseWindow.
 */
using Entities.APPEntities;
using Services.ReportService;
using System;
using System.Windows.Forms;
using System.Windows.Input;
using Cuentas_por_cobrar;
namespace Cuentas_por_cobrar.ViewModel.ReportControls
{
    public class RequestReportNameViewModel : ViewModelBase
    {
        private string _reportName;
        private readonly IReportService _reportService;

        public string ReportName
        {
            get
            {
                return _reportName;
            }
            set
            {
                _reportName = value;
                OnPropertyChanged(nameof(ReportName));
            }
        }
        public bool OperationCompleted { get; set; } = false;
        public ICommand AcceptCommand { get; }
        public event Action CloseWindow;
        public RequestReportNameViewModel(
            IReportService reportService)
        {
            _reportService = reportService;
            AcceptCommand = new ViewModelCommand(ExecuteAcceptCommand, CanExecuteAcceptCommand);
        }
        private bool CanExecuteAcceptCommand(object obj)
        {
            // A blank or whitespace-only name keeps the Accept command disabled.
            return !string.IsNullOrWhiteSpace(ReportName);
        }
        private async void ExecuteAcceptCommand(object obj)
        {
            var (report, operationSuccessful, operationMessage) = await _reportService.GetReportByName(ReportName);
            if (operationSuccessful)
            {
                // A successful lookup that returns no report means the name is free, so the window
                // closes without asking.
                if (report == null)
                {
                    this.OperationCompleted = true;
                    CloseWindow?.Invoke();
                }
                else
                {
                    // Choosing No leaves the window open with OperationCompleted false, so the
                    // user can enter another name.
                    DialogResult replaceFileDialogResult = MessageBox.Show($"{ReportName} ya existe. ¿Desea reemplazarlo?", "Reemplazar", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (replaceFileDialogResult == DialogResult.Yes)
                    {
                        this.OperationCompleted = true;
                        CloseWindow?.Invoke();
                    }
                }
            }
            else
            {
                // A failed lookup shows the service's message and leaves the window open with
                // OperationCompleted unchanged.
                MessageBox.Show("Error al buscar reporte: " + operationMessage, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
    }
}
