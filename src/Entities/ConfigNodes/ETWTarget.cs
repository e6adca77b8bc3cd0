/*
 * ETW target node that holds the file, session and channel names as XML attributes;
 * LoggerEtwConfig requires all three plus Name and expands variables in FileName.
 */
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  [XmlType(TypeName = "ETW")]
  public class EtwTarget : Target
  {
    [XmlAttribute("fileName")]
    public string FileName { get; set; }

    [XmlAttribute(AttributeName = "sessionName")]
    public string SessionName { get; set; }

    [XmlAttribute(AttributeName = "channelName")]
    public string ChannelName { get; set; }

    public EtwTarget()
    {
    }

    public EtwTarget(string name) : base(name)
    {
    }
  }
}
