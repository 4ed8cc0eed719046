/*
 * Code-behind for a payment-completion dialog that drives keyboard entry and keeps focus on the
 * payment-instrument list. Code fields push their text to the view model on losing focus and then
 * await a matching lookup. The view model holds the state and raises events that the window turns
 * into focus moves or a close with a true DialogResult. Keys handled at window level give
 * Enter-to-advance and Escape-to-finish behaviour, while the list handles Delete and F1 itself.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Cuentas_por_cobrar.View;

public partial class CompleteInvoicesPayView : Window
{
	/// <summary>
	/// Assigned only in Window_Loaded, so the lost-focus handlers assume Loaded has already run.
	/// </summary>
	private CompleteInvoicesPayViewModel _viewModel;
	[DllImport("user32.dll")]
	public static extern nint SendMessage(nint hWnd, int wMsg, int wParm, int lParam);

	public CompleteInvoicesPayView()
	{
		InitializeComponent();
		tbxDocumentDetail.Focus();
		// Caps the window at the primary screen's maximized height so a borderless window does not
		// grow past the work area.
		MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
	}

	private void pnlControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		// Passes the mouse press on the control bar to the native window handle through the
		// imported SendMessage.
		SendMessage(new WindowInteropHelper(this).Handle, 161, 2, 0);
	}
	private void pnlControlBar_MouseEnter(object sender, MouseEventArgs e)
	{
		// Recomputed on entering the bar in case the primary screen's height has changed since
		// construction.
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
        // Throws an InvalidCastException if DataContext is not this view model, so it must be set
        // before Loaded fires.
        _viewModel = (CompleteInvoicesPayViewModel)DataContext;
        _viewModel.CloseWindow += FinishOperation;
        _viewModel.SetPaymentInstrumentsListFocus += () =>
        {
            // An empty list gets no focus change at all.
            if (lvPaymentInstruments.Items.Count > 0)
            {
                lvPaymentInstruments.Focus();
                // Forces layout so the last row's container exists before scrolling to it and
                // fetching it.
                lvPaymentInstruments.UpdateLayout();

                lvPaymentInstruments.ScrollIntoView(lvPaymentInstruments.Items[lvPaymentInstruments.Items.Count - 1]);

                // The container can still be null if the row was not generated, in which case only
                // the selection changes.
                ListViewItem lastItem = lvPaymentInstruments.ItemContainerGenerator.ContainerFromIndex(lvPaymentInstruments.Items.Count - 1) as ListViewItem;
                lvPaymentInstruments.SelectedIndex = lvPaymentInstruments.Items.Count - 1;
                if (lastItem != null)
                {
                    TextBox textBox = FindVisualChild<TextBox>(lastItem);
                    if (textBox != null)
                    {
                        textBox.Focus();
                    }
                }
            }
        };
    }
    private void FinishOperation()
    {
        DialogResult = true;
        Close();
    }

    private async void tbxCodVend_LostFocus(object sender, RoutedEventArgs e)
    {
        // Writes the typed text into the bound property first so the awaited search reads the
        // current value.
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
        // Enter moves focus to the next control, except on the search button, where it runs that
        // button's command instead.
        if (e.Key == Key.Enter)
        {
            var focusedElement = Keyboard.FocusedElement as FrameworkElement;
            if (focusedElement?.Name == "btnSearchPaymentInstrument")
            {
                btnSearchPaymentInstrument.Command.Execute(null);
            }
            else
            {
                focusedElement?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            e.Handled = true;
        }
        else if (e.Key == Key.Escape)
        {
            // Escape finishes the operation when the complete command allows it; otherwise it
            // closes without setting DialogResult.
            if (btnCompleteOperation.Command.CanExecute(null))
            {
                btnCompleteOperation.Command.Execute(null);
            }
            else
            {
                this.Close();
            }
            e.Handled = true;
        }
    }

    private void lvPaymentInstruments_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Always targets the last row, not the newly selected one, so changing the selection sends
        // focus back to the last entry's text box.
        ListViewItem lastItem = lvPaymentInstruments.ItemContainerGenerator.ContainerFromIndex(lvPaymentInstruments.Items.Count - 1) as ListViewItem;
        if (lastItem != null)
        {
            TextBox textBox = FindVisualChild<TextBox>(lastItem);
            if (textBox != null)
            {
                textBox.Focus();
            }
        }
    }

    /// <summary>
    /// Depth-first search that returns the first enabled match; a disabled match is skipped and its
    /// own children are searched, so a disabled TextBox holding an enabled TextBox yields the inner
    /// one.
    /// </summary>
    private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T && child is UIElement uiElement && uiElement.IsEnabled)
            {
                return (T)child;
            }

            var result = FindVisualChild<T>(child);
            if (result != null)
                return result;
        }
        // Null when nothing matches, which callers check before focusing.
        return null;
    }


    private void lvPaymentInstruments_GotFocus(object sender, RoutedEventArgs e)
    {
        // While the list has focus, text labels replace the icons; LostFocus reverses this.
        tblTextSearchPaymentInstrument.Visibility = Visibility.Visible;
        tblTextRemovePaymentInstrument.Visibility = Visibility.Visible;
        iconSearchPaymentInstrument.Visibility = Visibility.Collapsed;
        iconRemovePaymentInstrument.Visibility = Visibility.Collapsed;
    }

    private void lvPaymentInstruments_LostFocus(object sender, RoutedEventArgs e)
    {
        tblTextSearchPaymentInstrument.Visibility = Visibility.Collapsed;
        tblTextRemovePaymentInstrument.Visibility = Visibility.Collapsed;
        iconSearchPaymentInstrument.Visibility = Visibility.Visible;
        iconRemovePaymentInstrument.Visibility = Visibility.Visible;
    }

    private void lvPaymentInstruments_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The event is not marked handled, so Delete and F1 still reach the list after the
        // commands run.
        if (e.Key == Key.Delete)
        {
            if (btnDeletePaymentInstrument.Command.CanExecute(null))
            {
                btnDeletePaymentInstrument.Command.Execute(null);
            }
        }
        else if (e.Key == Key.F1)
        {
            btnSearchPaymentInstrument.Command.Execute(null);
        }
    }
    private void lvPaymentInstrumentsTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        (sender as TextBox)?.SelectAll();
    }


    private async void tbxCodCta_LostFocus(object sender, RoutedEventArgs e)
    {
        // Same pattern as the other code fields: update the source, then await the lookup.
        tbxCodCta.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        await _viewModel.SearchBankAccountByCodCta();
    }

    private void TextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        (sender as TextBox)?.SelectAll();
    }
}
