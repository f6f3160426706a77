using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// reads an RSS feed
/// </summary>
sealed class FeedParser
{
    private static readonly XmlSerializer serializer = new XmlSerializer(typeof(RssFeed));

    /// <summary>
    /// the feed, or null when the text is no RSS document
    /// </summary>
    public static RssFeed Parse(string content)
    {
        try
        {
            using (StringReader reader = new StringReader(content))
            {
                return (RssFeed)serializer.Deserialize(reader);
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            return null;
        }
    }
}
