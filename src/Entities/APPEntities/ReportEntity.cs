/*
 * Named report row stored in CXC_Reports and looked up by its Name.
 */
namespace Entities.APPEntities
{
    public class ReportEntity
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Report { get; set; }
    }
}
