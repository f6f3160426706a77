using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// an OPML file: head and the outline list
/// </summary>
[XmlRoot("opml")]
public class opml
{
    [XmlAttribute]
    public string version;

    public opmlHead head;

    [XmlArray("body")]
    [XmlArrayItem("outline")]
    public List<opmlOutline> body;
}

public class opmlHead
{
    public string title;

    public string dateCreated;
}

/// <summary>
/// one category and its links
/// </summary>
public class opmlOutline
{
    [XmlAttribute]
    public string text;

    [XmlElement("outline")]
    public List<opmlOutlineOutline> outline;
}

/// <summary>
/// one link
/// </summary>
public class opmlOutlineOutline
{
    [XmlAttribute]
    public string text;

    [XmlAttribute]
    public string title;

    [XmlAttribute]
    public string htmlUrl;

    [XmlAttribute]
    public string xmlUrl;

    [XmlAttribute]
    public string type;

    [XmlAttribute]
    public string description;
}
