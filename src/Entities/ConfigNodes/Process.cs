/*
 * Configuration node that pairs a process name with a flag for collecting its memory dump, both
 * stored as XML attributes; the two-argument constructor sets both.
 */
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  [XmlInclude(typeof(Process))]
  public class Process
  {
    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlAttribute("collectMemoryDump")]
    public bool CollectMemoryDump { get; set; }

    public Process()
    {
    }

    public Process(string name, bool collectMemoryDump)
    {
      Name = name;
      CollectMemoryDump = collectMemoryDump;
    }
  }
}
