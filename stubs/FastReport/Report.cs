// Stand-in for FastReport .NET (not served here): keeps the report text, lists its pages and data
// connections, keeps the parameters, and shows nothing (there is no preview window or designer here).
using System.Xml.Linq;

namespace FastReport
{
    public class Report
    {
        private XDocument _document = new(new XElement("Report"));
        private readonly Dictionary<string, object> _parameters = new();

        public string FileName { get; set; }

        /// <summary>
        /// The report's data connections
        /// </summary>
        public ReportDictionary Dictionary { get; private set; } = new(Enumerable.Empty<XElement>());

        /// <summary>
        /// Names of the pages of the loaded report text
        /// </summary>
        public List<string> Pages { get; private set; } = new();

        public void LoadFromString(string text)
        {
            _document = XDocument.Parse(text);
            Dictionary = new ReportDictionary(_document.Descendants().Where(e => e.Name.LocalName.EndsWith("DataConnection")));
            Pages = _document.Descendants().Where(e => e.Name.LocalName == "ReportPage")
                .Select(e => (string)e.Attribute("Name") ?? string.Empty).ToList();
        }

        public string SaveToString() => _document.ToString();

        public void SetParameterValue(string name, object value) => _parameters[name] = value;

        public bool Prepare() => Prepare(false);

        /// <summary>
        /// Nothing is rendered here: the pages stay those of the loaded text
        /// </summary>
        public bool Prepare(bool append) => true;

        public void Show() { }

        public void ShowPrepared() { }

        public void Design() { }
    }
}
