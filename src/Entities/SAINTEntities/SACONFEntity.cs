/*
 * Row of SACONF keyed by CodSucu; SACONFRepository reads the first one.
 */
namespace Entities.SAINTEntities
{
    public class SACONFEntity
    {
        public string CodSucu { get; set; }
        public decimal Factor { get; set; }
        public short ObliOper { get; set; }
    }
}
