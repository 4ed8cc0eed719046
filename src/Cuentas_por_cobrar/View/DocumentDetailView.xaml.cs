/*
 * Code-behind of the invoice detail window; it only builds its XAML.
 */
namespace Cuentas_por_cobrar.View
{
    public partial class DocumentDetailView : ControlBarWindow
    {
        public DocumentDetailView()
        {
            InitializeComponent();
        }
    }
}
