/*
 * Lets the user pick a withholding from the dgWithholdings grid, filtered through tbxFilter, and
 * confirm it. Down moves focus from the filter into the grid. From there, Tab, double-click and
 * the Select button all run btnSelect_Click. That handler closes with DialogResult true only once
 * the view model holds a SelectedWithholding.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Cuentas_por_cobrar.ViewModel.Search;

namespace Cuentas_por_cobrar.View.Search
{
    public partial class WithholdingSearchView : Window
    {
        // Link: https://learn.microsoft.com/es-mx/windows/win32/winmsg/wm-nchittest
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParm, int lParam);

        WithholdingSearchViewModel _viewModel;

        public WithholdingSearchView()
        {
            InitializeComponent();
            // The cap is set here and again whenever the pointer enters the control bar.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        #region ControlBar
        private void pnlControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SendMessage(new WindowInteropHelper(this).Handle, 161, 2, 0);
        }

        private void pnlControlBar_MouseEnter(object sender, MouseEventArgs e)
        {
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        private void btnCloseApplication_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // The model's SelectedWithholding decides the outcome; with none, the window stays
            // open and only a warning is shown.
            if (_viewModel.SelectedWithholding != null)
            {
                this.DialogResult = true; // OK
                this.Close();
            }
            else
            {
                MessageBox.Show(
                    "Seleccione una retención antes de continuar.", 
                    "Selección requerida", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Warning
                );
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // _viewModel is null until this runs, so btnSelect_Click relies on the window having
            // loaded before any selection is confirmed.
            _viewModel = (WithholdingSearchViewModel)this.DataContext;
            tbxFilter.Focus();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter closes the window directly, without the selection check, leaving DialogResult
            // unset.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                this.Close();
                return;
            }

            if (e.Key == Key.Tab)
            {
                var current = Keyboard.FocusedElement as FrameworkElement;
                // Focus inside the grid usually sits on a DataGridCell rather than on the grid
                // itself, so both are checked; Tab there confirms the selection instead of leaving
                // the grid.
                if (current?.Name == "dgWithholdings" || current?.GetType().Name == "DataGridCell")
                {
                    btnSelect_Click(btnSelect, e);
                }

                else if (current != null)
                {
                    current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // Marked handled in every Tab case so WPF's default tab navigation does not move
                // focus a second time.
                e.Handled = true;
            }
        }

        private void tbxFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                var current = Keyboard.FocusedElement as UIElement;
                if (current != null)
                {
                    current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                e.Handled = true;
            }
        }

        private void dgWithholdings_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering a grid that has rows but no selection picks the first row, so a following
            // Tab or Select has something to confirm.
            if (dgWithholdings.SelectedIndex < 0 && dgWithholdings.Items.Count > 0)
            {
                dgWithholdings.SelectedIndex = 0;
            }
        }

        private void dgWithholdings_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelect_Click(sender, e);
            e.Handled = true;
        }
    }
}
