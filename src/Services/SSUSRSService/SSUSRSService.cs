/*
 * Checks a login against the stored user and remembers the user who passed. Login loads the user
 * by code and rejects a missing or inactive one. It then encrypts the typed password and compares
 * the result with the stored Password string. Only a full pass sets _currentUser, which
 * GetCurrentUser returns until a later successful login replaces it.
 */
using Repository.SSUSRSRepository;
using Entities.SAINTEntities;
using Utilities.CryptographyUtility;

namespace Services.SSUSRSService
{
    public class SSUSRSService : ISSUSRSService
    {
        private readonly ISSUSRSRepository _repository;
        private readonly ICryptographyUtility _cryptographyUtility;
        /// <summary>
        /// This is null until the first successful login, and a failed login leaves the previous
        /// user in place.
        /// </summary>
        private SSUSRSEntity _currentUser;

        public SSUSRSService(ISSUSRSRepository repository, ICryptographyUtility cryptographyUtility)
        {
            _repository = repository;
            _cryptographyUtility = cryptographyUtility;
        }

        public async Task<(bool Success, string ErrorMessage)> Login(string codUsua, string password)
        {
            try
            {
                var user = await _repository.GetByCodUsua(codUsua);
                if (user == null)
                {
                    return (false, "El usuario no existe.");
                }
                if (user.Activo == 0)
                {
                    return (false, "El usuario está inactivo.");
                }
                if (user.Password != _cryptographyUtility.Encrypt(password))
                {
                    return (false, "La contraseña es incorrecta.");
                }
                _currentUser = user;
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        public SSUSRSEntity GetCurrentUser()
        {
            return _currentUser;
        }
    }
}
