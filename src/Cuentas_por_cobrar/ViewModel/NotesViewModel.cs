/*
 * Holds ten free-text note values for a bound view. Each note is exposed through a property that
 * raises a change notification with its own name, and a completion flag raises none.
 */
using Entities.APPDtos.CXC;
using Services.SAACXCService;
using System.Windows.Forms;
using Autofac;
using FastReport;
using Cuentas_por_cobrar.NavigationService;
using Utilities;
using Services.SACONFService;

namespace Cuentas_por_cobrar.ViewModel
{
    /// <summary>
    /// Each Note setter stores the value and notifies every time, even when the new value equals
    /// the old one. No validation or null handling is applied, so null and empty strings are stored
    /// as given.
    /// </summary>
    public class NotesViewModel : ViewModelBase
    {
        private string _note1;
        private string _note2;
        private string _note3;
        private string _note4;
        private string _note5;
        private string _note6;
        private string _note7;
        private string _note8;
        private string _note9;
        private string _note10;

        /// <summary>
        /// The name passed to OnPropertyChanged is a literal string. Renaming any Note property
        /// without changing its literal leaves bindings to it without updates.
        /// </summary>
        public string Note1
        {
            get => _note1;
            set
            {
                _note1 = value;
                OnPropertyChanged("Note1");
            }
        }

        public string Note2
        {
            get => _note2;
            set
            {
                _note2 = value;
                OnPropertyChanged("Note2");
            }
        }

        public string Note3
        {
            get => _note3;
            set
            {
                _note3 = value;
                OnPropertyChanged("Note3");
            }
        }

        public string Note4
        {
            get => _note4;
            set
            {
                _note4 = value;
                OnPropertyChanged("Note4");
            }
        }

        public string Note5
        {
            get => _note5;
            set
            {
                _note5 = value;
                OnPropertyChanged("Note5");
            }
        }

        public string Note6
        {
            get => _note6;
            set
            {
                _note6 = value;
                OnPropertyChanged("Note6");
            }
        }

        public string Note7
        {
            get => _note7;
            set
            {
                _note7 = value;
                OnPropertyChanged("Note7");
            }
        }

        public string Note8
        {
            get => _note8;
            set
            {
                _note8 = value;
                OnPropertyChanged("Note8");
            }
        }

        public string Note9
        {
            get => _note9;
            set
            {
                _note9 = value;
                OnPropertyChanged("Note9");
            }
        }

        public string Note10
        {
            get => _note10;
            set
            {
                _note10 = value;
                OnPropertyChanged("Note10");
            }
        }

        /// <summary>
        /// Unlike the notes, this auto-property raises no notification, so setting it does not by
        /// itself update a bound view.
        /// </summary>
        public bool OperationComplete { get; set; }
    }
}
