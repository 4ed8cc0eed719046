/*
 * View model that lists tax withholdings from ISATAXESService, filtered by text and without
 * paging. Construction and every FilterText change start a search. The search method is async
 * void, so callers cannot await it and overlapping calls run independently. A reply is applied
 * only if FilterText still equals the text it was sent with, and its items are then copied into a
 * new ObservableCollection.
 */
using Entities.SAINTEntities;
using Services.SATAXESService;
using System.Collections.ObjectModel;
using System.Windows;

namespace Cuentas_por_cobrar.ViewModel.Search
{
    internal class WithholdingSearchViewModel : ViewModelBase
    {
        private string _filterText;
        private ObservableCollection<SATAXESEntity> _withholdings = new ObservableCollection<SATAXESEntity>();
        private SATAXESEntity _selectedWithholding;
        private int _selectedWithholdingIndex;

        private readonly ISATAXESService _sataxesService;

        #region Properties
        public string FilterText
        {
            get => _filterText;
            set
            {
                _filterText = value;
                OnPropertyChanged(nameof(FilterText));
                // Each keystroke that changes the text starts its own search, and outdated replies
                // are dropped inside SearchWithholdings.
                this.SearchWithholdings();
            }
        }
        public ObservableCollection<SATAXESEntity> Withholdings
        {
            get => _withholdings;
            set
            {
                _withholdings = value;
                OnPropertyChanged(nameof(Withholdings));
            }
        }
        public SATAXESEntity SelectedWithholding
        {
            get => _selectedWithholding;
            set
            {
                _selectedWithholding = value;
                OnPropertyChanged(nameof(SelectedWithholding));
            }
        }
        public int SelectedWithholdingIndex
        {
            get => _selectedWithholdingIndex;
            set
            {
                _selectedWithholdingIndex = value;
                OnPropertyChanged(nameof(SelectedWithholdingIndex));
            }
        }
        #endregion

        public WithholdingSearchViewModel(
            ISATAXESService sataxesService)
        {
            _sataxesService = sataxesService;
            // Runs while FilterText is still null, since nothing has set the field yet.
            this.SearchWithholdings();
        }

        public async void SearchWithholdings()
        {
            var filterText = FilterText;
            var (withholdings, operationSuccessful, operationMessage) = await _sataxesService.GetAllWithFilter(filterText, 1, 0);
            // Another search started after this one owns the current text, so this reply is
            // discarded.
            if (filterText != FilterText)
                return;
            if (operationSuccessful)
            {
                // Replacing the whole collection raises a single PropertyChanged instead of one
                // notification per item.
                Withholdings = new ObservableCollection<SATAXESEntity>(withholdings);
            }
            else
            {
                // Uses the WPF MessageBox, unlike the WinForms one in the other search view
                // models; the list keeps its previous contents.
                MessageBox.Show($"Error al buscar retenciones: {operationMessage}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }
}
