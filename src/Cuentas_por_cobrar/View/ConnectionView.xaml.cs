/*
 * Code-behind of the connection settings window; it only builds its XAML.
 */
namespace Cuentas_por_cobrar.View
{
    public partial class ConnectionView : ControlBarWindow
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
