/*
 * Code-behind of the report configurator; after loading, the view model's CloseWindow event ends
 * it through the base CloseWindow, which sets DialogResult to true.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class ReportsConfiguratorView : ControlBarWindow
    {
        public ReportsConfiguratorView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((ReportsConfiguratorViewModel)DataContext).CloseWindow += CloseWindow;
        }
    }
}
