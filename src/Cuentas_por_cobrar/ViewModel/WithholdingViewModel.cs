/*
 * Edits the list of withholdings for one document. Add opens a withholding search dialog and, when
 * that dialog returns true, appends a row computed from the chosen concept. Remove drops the
 * selected row. TotalWithholding is raised again after each change, and Accept stays disabled
 * while the total exceeds MaxAmount. The caller should set TaxBase and MaxAmount before rows are
 * added, because each row copies TaxBase at the moment it is added.
 */
using Autofac;
using Cuentas_por_cobrar.NavigationService;
using Cuentas_por_cobrar.ViewModel.Search;
using Entities.APPDtos;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// The withholdings (ISLR) of a document: each one is the tax base times the concept's rate
    /// </summary>
    public class WithholdingViewModel : ViewModelBase
    {
        #region Campos
        private ObservableCollection<OperationWithholdingsDto> _withholdings = new();
        private OperationWithholdingsDto _selectedWithholding;
        private decimal _taxBase;
        private decimal _maxAmount;
        private readonly ILifetimeScope _scope;
        private readonly INavigationService _navigationService;
        #endregion
        #region Propiedades
        public ObservableCollection<OperationWithholdingsDto> Withholdings
        {
            get { return _withholdings; }
            set { _withholdings = value; OnPropertyChanged(nameof(Withholdings)); OnPropertyChanged(nameof(TotalWithholding)); }
        }
        public OperationWithholdingsDto SelectedWithholding
        {
            get { return _selectedWithholding; }
            set { _selectedWithholding = value; OnPropertyChanged(nameof(SelectedWithholding)); }
        }
        public decimal TaxBase
        {
            get { return _taxBase; }
            set { _taxBase = value; OnPropertyChanged(nameof(TaxBase)); }
        }
        public decimal MaxAmount
        {
            get { return _maxAmount; }
            set { _maxAmount = value; OnPropertyChanged(nameof(MaxAmount)); }
        }
        /// <summary>
        /// This is summed on every read. Changes to the collection do not raise this property by
        /// themselves, so the add and remove commands raise it explicitly.
        /// </summary>
        public decimal TotalWithholding => Withholdings.Sum(e => e.Retencion);
        #endregion
        #region Comandos
        public ICommand AddWithholdingCommand { get; }
        public ICommand RemoveWithholdingCommand { get; }
        public ICommand AcceptCommand { get; }
        #endregion
        #region Eventos
        public event Action CloseWindow;
        #endregion

        public WithholdingViewModel(ILifetimeScope scope, INavigationService navigationService)
        {
            _scope = scope;
            _navigationService = navigationService;

            AddWithholdingCommand = new ViewModelCommand(ExecuteAddWithholdingCommand);
            RemoveWithholdingCommand = new ViewModelCommand(ExecuteRemoveWithholdingCommand, e => SelectedWithholding != null);
            // Accept only raises CloseWindow; the view turns that into a DialogResult of true.
            AcceptCommand = new ViewModelCommand(e => CloseWindow?.Invoke(), e => TotalWithholding <= MaxAmount);
        }

        #region métodos ejecución
        private void ExecuteAddWithholdingCommand(object? obj)
        {
            // A search view model is resolved from the Autofac scope by name each time a row is
            // added, and it is passed to the dialog.
            var viewModel = _scope.ResolveNamed<WithholdingSearchViewModel>("WithholdingSearchViewModel");

            if (_navigationService.NavigateToDialog("WithholdingSearchView", viewModel) == true)
            {
                var tax = viewModel.SelectedWithholding;
                // Example: TaxBase 1000 and MtoTax 3 give a Retencion of 1000 * 3 / 100 = 30. The
                // row keeps its own TaxBase, so a later change to TaxBase leaves existing rows
                // unchanged.
                Withholdings.Add(new OperationWithholdingsDto
                {
                    CodTaxs = tax.CodTaxs,
                    Descrip = tax.Descrip,
                    MtoTax = tax.MtoTax,
                    TaxBase = TaxBase,
                    Retencion = TaxBase * tax.MtoTax / 100
                });
                OnPropertyChanged(nameof(TotalWithholding));
            }
        }
        private void ExecuteRemoveWithholdingCommand(object? obj)
        {
            // The CanExecute predicate keeps SelectedWithholding non-null here; the
            // ObservableCollection tells the grid that the row is gone.
            Withholdings.Remove(SelectedWithholding);
            OnPropertyChanged(nameof(TotalWithholding));
        }
        #endregion
    }
}
