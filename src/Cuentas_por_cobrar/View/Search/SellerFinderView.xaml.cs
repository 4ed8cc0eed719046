/*
 * Runs a seller search window bound to a SellerFinderViewModel. Every text change goes straight
 * into Filter, but the search runs only after typing pauses. A WinForms timer provides the
 * debounce: each change restarts it, and its Tick stops it before awaiting
 * SearchSellersWithFilter. The window closes after setting OperationComplete, to true when a
 * seller is selected and to false on cancel or Enter; selecting with no seller shows a message and
 * keeps the window open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Cuentas_por_cobrar.View.Search
{
    public partial class SellerFinderView : Window
    {
        // Link: https://learn.microsoft.com/es-mx/windows/win32/winmsg/wm-nchittest
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParm, int lParam);

        /// <summary>
        /// This timer raises Tick through the UI thread's message loop, so the handler can use the
        /// view model and controls directly.
        /// </summary>
        System.Windows.Forms.Timer timerSearch = new System.Windows.Forms.Timer();

        public SellerFinderView()
        {
            InitializeComponent();
            this.timerSearch.Tick += new EventHandler(this.timerSearch_Tick);
            // Sets the pause length; for example, keys at 0, 200 and 400 ms each restart the
            // countdown, giving one search at about 750 ms.
            this.timerSearch.Interval = 350;
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        #region ControlBar
        private void pnlControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes a press on the control bar to Win32 through the native window handle, so the
            // system handles it instead of WPF.
            SendMessage(new WindowInteropHelper(this).Handle, 161, 2, 0);
        }

        private void pnlControlBar_MouseEnter(object sender, MouseEventArgs e)
        {
            // Reapplies the height cap on each entry, so it follows any change in the primary
            // screen since construction.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }
        #endregion

        private void tbxSearchBar_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ((ViewModel.Search.SellerFinderViewModel)this.DataContext).Filter = tbxSearchBar.Text;
            // Stopping and then starting restarts the countdown, so only the last change in a
            // burst triggers a search.
            timerSearch.Stop();
            timerSearch.Start();
        }

        private async void timerSearch_Tick(object sender, EventArgs e)
        {
            var viewModel = (ViewModel.Search.SellerFinderViewModel)this.DataContext;
            // The timer is stopped before the await, so it cannot tick again during the search; a
            // keystroke made while searching starts it again.
            timerSearch.Stop();
            await viewModel.SearchSellersWithFilter();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ((ViewModel.Search.SellerFinderViewModel)this.DataContext).OperationComplete = false;
            this.Close();
        }

        private void btnSelectService_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = (ViewModel.Search.SellerFinderViewModel)this.DataContext;

            // Without a selected seller the window stays open and only shows the message.
            if (viewModel.SelectedSeller != null)
            {
                viewModel.OperationComplete = true;
                this.Close();
                return;
            }
            System.Windows.Forms.MessageBox.Show("Seleccione un servicio para continuar.", "Información", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click reuses the select path, including its message when no row is
            // selected.
            this.btnSelectService_Click(btnSelectService, e);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter anywhere closes the window as a cancel, with OperationComplete false, even
                // when a row is selected; the key is not marked handled.
                this.btnCancel_Click(btnCancel, e);
            }
        }

        private void tbxSearchBar_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Tab)
            {
                // Tab from the search box sends focus straight to the results grid.
                dgSellers.Focus();
            }
        }

        private void dgSellers_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Tab inside the grid acts as select, so with no row selected it shows the
                // message.
                btnSelectService_Click(btnSelectService, e);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbxSearchBar.Focus();
        }
    }
}
