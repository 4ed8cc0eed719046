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
        /// The station whose code is this computer's name, else the name itself
        /// </summary>
        public string GetCurrentCodEsta()
        {
            return _repository.GetByCodEsta(Environment.MachineName)?.CodEsta ?? Environment.MachineName;
        }
    }
}
