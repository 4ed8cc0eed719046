/*
 * Contract for opening named views with a view model, either modally or as the new main window.
 */
namespace Cuentas_por_cobrar.NavigationService
{
    public interface INavigationService
    {
        bool? NavigateToDialog(string viewName, object viewModel);
        void NavigateToNewWindow(string viewName, object viewModel,bool closeCurrentWindow=true);
    }
}
