/*
 * Opens windows registered by name in the Autofac scope. Each window gets a view model that is
 * either passed in or resolved under the view name plus "Model". Dialogs open modally over the
 * main window. New windows become the main window and, by default, close the previous one first.
 */
using Autofac;
using System.Windows;

namespace Cuentas_por_cobrar.NavigationService
{
    public class NavigationService : INavigationService
    {
        private readonly ILifetimeScope _scope;

        public NavigationService(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public bool? NavigateToDialog(string viewName, object viewModel)
        {
            var window = _scope.ResolveNamed<Window>(viewName);
            // With a null viewModel, a view named "Login" would resolve its view model as
            // "LoginModel".
            var dialogViewModel = viewModel ?? _scope.ResolveNamed<object>($"{viewName}Model");

            window.DataContext = dialogViewModel;
            window.Owner = Application.Current.MainWindow;
            window.ShowInTaskbar = false;
            return window.ShowDialog();
        }
        public void NavigateToNewWindow(string viewName, object viewModel=null, bool closeCurrentWindow = true)
        {
            var window = _scope.ResolveNamed<Window>(viewName);
            var dialogViewModel = viewModel ?? _scope.ResolveNamed<object>($"{viewName}Model");

            window.DataContext = dialogViewModel;
            if (closeCurrentWindow && Application.Current.MainWindow!=null)
            {
                Application.Current.MainWindow.Close();
            }
            // Set before Show so that later dialogs opened by NavigateToDialog use this window as
            // their owner.
            Application.Current.MainWindow = window;
            window.Show();
        }
    }
}
