// Stand-in for FastReport .NET (not served here): the script languages of a report.
namespace FastReport
{
    public enum Language
    {
        CSharp,
        Vb
    }
}
