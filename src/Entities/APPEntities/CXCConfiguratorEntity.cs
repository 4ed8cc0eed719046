/*
 * Settings row stored in CXC_Configurator: a bank-registration flag, an account code and a second
 * flag.
 */
namespace Entities.APPEntities
{
    public class CXCConfiguratorEntity
    {
        public int ID { get; set; }
        public bool RegisterInBank { get; set; }
        public string CodCta { get; set; }
        public bool TakeAccountInTransaction { get; set; }
    }
}
