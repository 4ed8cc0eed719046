using Entities.APPDtos.CXC.DocumentDetailed;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// Shows an invoice with its item lines and dispatch status
    /// </summary>
    public class DocumentDetailViewModel : ViewModelBase
    {
        private DocumentDetailDto _documentDetail;

        public DocumentDetailDto DocumentDetail
        {
            get { return _documentDetail; }
            set { _documentDetail = value; OnPropertyChanged(nameof(DocumentDetail)); }
        }

        public void Initialize(DocumentDetailDto documentDetail)
        {
            DocumentDetail = documentDetail;
        }
    }
}
