/*
 * Code-behind of the pending documents window. On load it lets the view model close it as a
 * completed dialog and shows or hides both withholding columns.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class PendingDocumentsView : ControlBarWindow
    {
        public PendingDocumentsView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = (PendingDocumentsViewModel)DataContext;
            viewModel.CloseWindow += CloseWindow;

            // ShowWithholdingColumns is read once here, so a later change to it does not update
            // the columns; Collapsed also removes their width.
            var withholdingColumnsVisibility = viewModel.ShowWithholdingColumns ? Visibility.Visible : Visibility.Collapsed;
            colWithholdings.Visibility = withholdingColumnsVisibility;
            colIVAWithholding.Visibility = withholdingColumnsVisibility;
        }
    }
}
