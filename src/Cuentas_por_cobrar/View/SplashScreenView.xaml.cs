/*
 * Code-behind of the splash window; once loaded, it awaits the view model's Initialize, which
 * decides which window opens next.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class SplashScreenView : ControlBarWindow
    {
        public SplashScreenView()
        {
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await ((SplashScreenViewModel)DataContext).Initialize();
        }
    }
}
