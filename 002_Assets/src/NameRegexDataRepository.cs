/*
 * Loads per-locale name and input regex patterns from bundle data, keyed by locale.
 */
using System.Collections.Generic;
using IxmeZa;


public class NameRegexData
{
    public string Locale { get; set; }
    public string NameRegex { get; set; }
    public string InputRegex { get; set; }
}

public class NameRegexDataRepository
{
    public Dictionary<string, NameRegexData> NameRegexDictionary { get; private set; }

    private readonly string dataPath = "Data/NameRegexData";

    public NameRegexDataRepository()
    {
        NameRegexDictionary = BundleResources.LoadEncodedJson<Dictionary<string, NameRegexData>>(dataPath);
    }

    public NameRegexData GetData(string locale)
    {
        // Indexer lookup, so a locale missing from the table throws KeyNotFoundException.
        return NameRegexDictionary[locale];
    }
}
