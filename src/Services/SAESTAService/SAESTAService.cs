using Repository.SAESTARepository;

namespace Services.SAESTAService
{
    public class SAESTAService : ISAESTAService
    {
        private readonly ISAESTARepository _repository;

        public SAESTAService(ISAESTARepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// The station whose code is this computer's name (its first 10 characters), else that code
        /// </summary>
        public string GetCurrentCodEsta()
        {
            var codEsta = Environment.MachineName.Length > 10 ? Environment.MachineName[..10] : Environment.MachineName;
            return _repository.GetByCodEsta(codEsta)?.CodEsta ?? codEsta;
        }
    }
}
