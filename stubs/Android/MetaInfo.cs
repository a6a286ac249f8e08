// Stand-in for the plug-in that reads the Android manifest's <meta-data>: off Android there is no manifest,
// so every key gives null.
public static class MetaInfo
{
    public static string GetApplicationMetaData(string key) { return null; }
}
