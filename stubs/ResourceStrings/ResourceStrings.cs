// Stand-in for BloggerToCHM's hidden string table (ResourceStrings.LookupString), which this source
// does not hold. Each key answers with its own decimal text; nothing is decoded.
using System.Globalization;

static class ResourceStrings
{
    public static string LookupString(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }
}
