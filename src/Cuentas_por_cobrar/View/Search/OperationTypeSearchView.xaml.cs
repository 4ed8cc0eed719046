/*
 * Code-behind of the operation type search window. On load it wires the view model's CloseWindow
 * to plain Close, which leaves DialogResult unset, and focuses the filter box.
 */
using Cuentas_por_cobrar.ViewModel.Search;
using System.Windows;

namespace Cuentas_por_cobrar.View.Search
{
    public partial class OperationTypeSearchView : ControlBarWindow
    {
        public OperationTypeSearchView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((OperationTypeSearchViewModel)DataContext).CloseWindow += Close;
            tbxFilter.Focus();
        }
    }
}
