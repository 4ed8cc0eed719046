/*
 * Dialog window that closes itself when its RequestReportNameViewModel, taken from DataContext on
 * load, raises CloseWindow; the custom control bar passes presses to Windows and has its own close
 * button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Cuentas_por_cobrar.ViewModel.ReportControls;

namespace Cuentas_por_cobrar.View.ReportControls
{
    public partial class RequestReportNameView : Window
    {
        // Link: https://learn.microsoft.com/es-mx/windows/win32/winmsg/wm-nchittest
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParm, int lParam);

        RequestReportNameViewModel _viewModel;

        public RequestReportNameView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel = (RequestReportNameViewModel)this.DataContext;
            // DataContext is read only once the window has loaded, and the cast throws if it holds
            // another type.
            _viewModel.CloseWindow += () => { this.Close(); };
        }

        #region ControlBar
        private void pnlControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the left-button press to Windows as a native message on this window's own
            // handle.
            SendMessage(new WindowInteropHelper(this).Handle, 161, 2, 0);
        }

        private void pnlControlBar_MouseEnter(object sender, MouseEventArgs e)
        {
            // Caps the height at the primary screen's maximized height.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        private void btnCloseApplication_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
