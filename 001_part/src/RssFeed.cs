using System.Xml.Serialization;

/// <summary>
/// An RSS 2.0 document as the feed importer reads it. Each request asks for one post, so the
/// channel holds a single item (of several, the last one read).
/// </summary>
[XmlRoot("rss")]
public class RssFeed
{
    public RssFeedChannel channel;
}

public class RssFeedChannel
{
    public string generator;

    public RssFeedChannelItem item;
}

public class RssFeedChannelItem
{
    public string title;

    public string link;

    public string description;

    public string author;

    public RssFeedText guid;

    public string pubDate;

    [XmlElement("category")]
    public RssFeedText[] category;

    [XmlElement(Namespace = "http://www.w3.org/2005/Atom")]
    public RssFeedText summary;
}

/// <summary>
/// an element whose text is its value (its attributes are not read)
/// </summary>
public class RssFeedText
{
    [XmlText]
    public string Value;
}
