/*
 * Code-behind of the main menu. On load it subscribes to the view model's OnLoadedListViewData, so
 * each time list data is loaded, the account state list scrolls to its last row.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class MainMenuView : ControlBarWindow
    {
        public MainMenuView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((MainMenuViewModel)DataContext).OnLoadedListViewData += () =>
            {
                // An empty list is skipped, because Items[Count - 1] would then be Items[-1].
                if (lvAccountState.Items.Count > 0)
                {
                    lvAccountState.ScrollIntoView(lvAccountState.Items[lvAccountState.Items.Count - 1]);
                }
            };
        }
    }
}
