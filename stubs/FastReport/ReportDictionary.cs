// Stand-in for FastReport .NET (not served here): the data connections of a report text.
using System.Xml.Linq;

namespace FastReport
{
    public class ReportDictionary
    {
        public List<DataConnection> Connections { get; }

        public ReportDictionary(IEnumerable<XElement> connections)
        {
            Connections = connections.Select(e => new DataConnection(e)).ToList();
        }
    }

    public class DataConnection
    {
        private readonly XElement _element;

        public DataConnection(XElement element)
        {
            _element = element;
        }

        public string ConnectionString
        {
            get => (string)_element.Attribute("ConnectionString");
            set => _element.SetAttributeValue("ConnectionString", value);
        }
    }
}
