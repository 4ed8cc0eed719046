using System.ComponentModel;

namespace Entities.APPDtos
{
    /// <summary>
    /// Base of the DTOs shown in editable grids: raises PropertyChanged for the values that change
    /// </summary>
    public abstract class ObservableDto : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
