using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  /// <summary>
  /// Node element <variable>
  /// </summary>
  public class Variable
  {
    /// <summary>
    /// Name to be used in <file> node element
    /// </summary>
    [XmlAttribute("name")]
    public string Name { get; set; }

    /// <summary>
    /// Value to be replaced into <file> node element.
    /// </summary>
    [XmlAttribute("value")]
    public string Value { get; set; }
  }
}
