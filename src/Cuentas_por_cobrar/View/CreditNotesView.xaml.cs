/*
 * Code-behind of the credit note window. When loaded, it takes its view model from DataContext,
 * lets that view model close the window as a completed dialog, and focuses the document field.
 * When the seller or operation code box loses focus, it sends the typed text to the view model and
 * then asks it to look that code up.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Cuentas_por_cobrar.View
{
    public partial class CreditNotesView : ControlBarWindow
    {
        private CreditNotesViewModel _viewModel;

        public CreditNotesView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel = (CreditNotesViewModel)DataContext;
            // The base CloseWindow sets DialogResult to true before closing, so the caller sees
            // the dialog as completed.
            _viewModel.CloseWindow += CloseWindow;
            tbxDocumentDetail.Focus();
        }

        private async void tbxCodVend_LostFocus(object sender, RoutedEventArgs e)
        {
            // The text is pushed to the view model first so that the search uses the value just
            // typed.
            tbxCodVend.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            await _viewModel.SearchSellerByCodVend();
        }

        private async void tbxCodOper_LostFocus(object sender, RoutedEventArgs e)
        {
            tbxCodOper.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            await _viewModel.SearchOperationTypeByCodOper();
        }
    }
}
