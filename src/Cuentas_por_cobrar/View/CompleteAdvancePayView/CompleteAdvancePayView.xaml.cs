/*
 * Code-behind for a window that passes user input to a CompleteAdvancePayViewModel, taken from its
 * DataContext when the window loads. When a code text box loses focus, its binding is pushed to
 * the view model first, and then the matching async lookup runs. The Enter key moves focus to the
 * next control. The view model's CloseWindow event closes the window with DialogResult true.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Cuentas_por_cobrar.View;

/// <summary>
/// Logica de interaccion para CompleteAdvancePayView.xaml
/// </summary>
public partial class CompleteAdvancePayView : Window
{
	/// <summary>
	/// Null until Window_Loaded runs, and the LostFocus handlers use it without a check.
	/// </summary>
	private CompleteAdvancePayViewModel _viewModel;
	[DllImport("user32.dll")]
	public static extern nint SendMessage(nint hWnd, int wMsg, int wParm, int lParam);
	public CompleteAdvancePayView()
	{
		InitializeComponent();
		MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
	}
	private void pnlControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		// Forwards the mouse press to the native window through its Win32 handle.
		SendMessage(new WindowInteropHelper(this).Handle, 161, 2, 0);
	}

	private void pnlControlBar_MouseEnter(object sender, MouseEventArgs e)
	{
		MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
	}

	private void btnCloseApplication_Click(object sender, RoutedEventArgs e)
	{
		Close();
	}

	private void btnMinimizeApplication_Click(object sender, RoutedEventArgs e)
	{
		WindowState = WindowState.Minimized;
	}
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // The cast throws if DataContext holds another type. A null DataContext makes the next
        // line throw.
        _viewModel = (CompleteAdvancePayViewModel)DataContext;
        _viewModel.CloseWindow += FinishOperation;
    }
    private void FinishOperation()
    {
        DialogResult = true;
        Close();
    }

    private async void tbxCodVend_LostFocus(object sender, RoutedEventArgs e)
    {
        // Pushing the text explicitly ensures the view model holds the typed code before the
        // search reads it.
        tbxCodVend.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        await _viewModel.SearchSellerByCodVend();
    }

    private async void tbxCodOper_LostFocus(object sender, RoutedEventArgs e)
    {
        tbxCodOper.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        await _viewModel.SearchOperationTypeByCodOper();
    }

    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            (Keyboard.FocusedElement as UIElement)?.MoveFocus(
              new TraversalRequest(FocusNavigationDirection.Next));
            // Marking the key handled stops Enter from also acting on the focused control.
            e.Handled = true;
        }
    }

    private async void tbxCodCta_LostFocus(object sender, RoutedEventArgs e)
    {
        tbxCodCta.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        await _viewModel.SearchBankAccountByCodCta();
    }

    /// <summary>
    /// Selecting all lets new typing replace the whole value.
    /// </summary>
    private void TextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        (sender as TextBox)?.SelectAll();
    }
}
