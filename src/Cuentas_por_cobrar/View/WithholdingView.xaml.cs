/*
 * Code-behind of the withholding window; its view model's CloseWindow ends it through the base
 * CloseWindow, setting DialogResult to true.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class WithholdingView : ControlBarWindow
    {
        public WithholdingView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((WithholdingViewModel)DataContext).CloseWindow += CloseWindow;
        }
    }
}
