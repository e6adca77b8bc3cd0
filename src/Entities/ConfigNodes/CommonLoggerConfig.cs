using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  /// <summary>
  /// Node element <common-logger>
  /// </summary>
  [XmlRoot("common-logger")]
  public class CommonLoggerConfig
  {
    /// <summary>
    /// Enable log
    /// </summary>
    [XmlAttribute("enableLog")]
    public bool EnableLog { get; set; } = true;

    /// <summary>
    /// Application name.
    /// </summary>
    [XmlAttribute("applicationName")]
    public string ApplicationName { get; set; }

    /// <summary>
    /// Variable collection to be used in XML file.
    /// </summary>
    [XmlElement("variable")]
    public List<Variable> Variables { get; set; }

    /// <summary>
    /// Target collection to be used in XML file.
    /// </summary>
    [XmlArray("targets"), XmlArrayItem("target")]
    public List<Target> Targets { get; set; }

    /// <summary>
    /// Rules (loggers) information collection to be used in XML file.
    /// </summary>
    [XmlArray("rules"), XmlArrayItem("logger")]
    public List<Rule> Rules { get; set; }

    /// <summary>
    /// These empty lists mean Targets, Rules and Variables are not null when the file omits those
    /// nodes. EnableLog likewise stays true when its attribute is absent.
    /// </summary>
    public CommonLoggerConfig()
    {
      Targets = new List<Target>();
      Rules = new List<Rule>();
      Variables = new List<Variable>();
    }
  }
}
