/*
 * Configurator window that closes itself when the close button is clicked or when its view model
 * raises CloseWindow.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View;

public partial class ConfiguratorView : Window
{
	public ConfiguratorView()
    {
		InitializeComponent();
		MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
	}
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        (DataContext as ConfiguratorViewModel).CloseWindow += () =>
        {
            this.Close();
        };
    }

    private void btnCloseApplication_Click(object sender, RoutedEventArgs e)
	{
        this.Close();
	}
}
