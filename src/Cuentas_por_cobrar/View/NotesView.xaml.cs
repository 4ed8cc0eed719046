/*
 * Notes dialog: accepting flags the bound NotesViewModel as complete, then closes through the
 * inherited CloseWindow, which sets DialogResult true.
 */
using Cuentas_por_cobrar.ViewModel;
using System.Windows;

namespace Cuentas_por_cobrar.View
{
    public partial class NotesView : ControlBarWindow
    {
        public NotesView()
        {
            InitializeComponent();
        }

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            ((NotesViewModel)DataContext).OperationComplete = true;
            CloseWindow();
        }
    }
}
