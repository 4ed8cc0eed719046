using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Cuentas_por_cobrar.View
{
    /// <summary>
    /// Borderless window of the program: dragged by its pnlControlBar and closed by its close button
    /// </summary>
    public class ControlBarWindow : Window
    {
        // Link: https://learn.microsoft.com/es-mx/windows/win32/winmsg/wm-nchittest
        [DllImport("user32.dll")]
        public static extern nint SendMessage(nint hWnd, int wMsg, int wParm, int lParam);

        public ControlBarWindow()
        {
            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        protected void pnlControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SendMessage(new WindowInteropHelper(this).Handle, 161, 2, 0);
        }

        protected void pnlControlBar_MouseEnter(object sender, MouseEventArgs e)
        {
            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
        }

        protected void btnCloseApplication_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Ends a dialog whose operation completed
        /// </summary>
        protected void CloseWindow()
        {
            DialogResult = true;
            Close();
        }
    }
}
