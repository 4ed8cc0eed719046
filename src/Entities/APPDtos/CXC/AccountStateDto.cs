/*
 * A row of the account state list that can switch currency. MostrarEnDolares, which is true by
 * default, makes Monto and Saldo return the MEx amounts; false makes them return the Bs amounts.
 * Setting it raises change notices for Monto and Saldo so bound cells refresh.
 */
namespace Entities.APPDtos.CXC
{
    /// <summary>
    /// One row of a client's account state: a document, or (EsDetalle) what was applied to it
    /// </summary>
    public class AccountStateDto : ObservableDto
    {
        /// <summary>
        /// Starts true, so a new row shows MEx amounts until it is switched.
        /// </summary>
        private bool _mostrarEnDolares = true;

        public int NroUnico { get; set; }
        public bool EsDetalle { get; set; }
        public string TipoDoc { get; set; }
        public string Documento { get; set; }
        public string Observacion { get; set; }
        public DateTime FechaE { get; set; }
        public decimal MontoBs { get; set; }
        public decimal MontoMEx { get; set; }
        public decimal SaldoBs { get; set; }
        public decimal SaldoMEx { get; set; }

        public bool MostrarEnDolares
        {
            get => _mostrarEnDolares;
            set
            {
                _mostrarEnDolares = value;
                OnPropertyChanged(nameof(MostrarEnDolares), nameof(Monto), nameof(Saldo));
            }
        }

        public decimal Monto => MostrarEnDolares ? MontoMEx : MontoBs;
        public decimal Saldo => MostrarEnDolares ? SaldoMEx : SaldoBs;
    }
}
