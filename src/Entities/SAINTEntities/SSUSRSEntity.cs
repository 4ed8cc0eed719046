/*
 * User row of SSUSRS keyed by CodUsua, fetched whole by SSUSRSRepository.GetByCodUsua.
 */
namespace Entities.SAINTEntities
{
    public class SSUSRSEntity
    {
        public string CodUsua { get; set; }
        public string Descrip { get; set; }
        public short Activo { get; set; }
        public string Password { get; set; }
        public string CodVend { get; set; }
    }
}
