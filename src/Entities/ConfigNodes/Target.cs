/*
 * Base node for every log target. XmlInclude and JsonDerivedType register the four subclasses, so
 * a List<Target> keeps their concrete types through both XML and JSON. The JSON discriminator for
 * EtwTarget is Etw, while its XML type name is ETW.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  [XmlInclude(typeof(FileTarget))]
  [XmlInclude(typeof(ConsoleTarget))]
  [XmlInclude(typeof(DebugTarget))]
  [XmlInclude(typeof(EtwTarget))]
  [JsonDerivedType(typeof(FileTarget), "File")]
  [JsonDerivedType(typeof(ConsoleTarget), "Console")]
  [JsonDerivedType(typeof(DebugTarget), "Debug")]
  [JsonDerivedType(typeof(EtwTarget), "Etw")]
  public class Target
  {
    /// <summary>
    ///Name of the target
    /// </summary>
    [XmlAttribute("name")]
    public string Name { get; set; }

    public Target()
    {
    }

    public Target(string name) : this()
    {
      Name = name;
    }
  }
}
