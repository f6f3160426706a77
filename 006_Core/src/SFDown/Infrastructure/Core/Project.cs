using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

namespace SFDown.Infrastructure.Core
{
    /// <summary>
    /// The feed's doap project element (rssChannel.Project); nothing reads its content.
    /// </summary>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://usefulinc.com/ns/doap#")]
    public class Project {
    }
}
