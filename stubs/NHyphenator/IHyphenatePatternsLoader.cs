// Stands in for NHyphenator (NHyphenator.IHyphenatePatternsLoader): where a Hyphenator gets its TeX patterns and exceptions.
namespace NHyphenator
{
    public interface IHyphenatePatternsLoader
    {
        string LoadPatterns();
        string LoadExceptions();
    }
}
