using CommonLoggerSDK.Core;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  /// <summary>
  /// Serialized by hand so the attribute names are exactly name, minlevel and writeTo. Note the
  /// lowercase minlevel.
  /// </summary>
  public class Rule : IXmlSerializable
  {
    /// <summary>
    /// The name of a logger.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The minimum log level needed to trigger this rule.
    /// </summary>
    public string MinLevel { get; set; }

    /// <summary>
    /// The name(s) of the target(s) that will be written
    /// </summary>
    public string WriteTo { get; set; }

    public Rule()
    {
    }

    public Rule(string name, LogLevel minLogLevel, Target target)
    {
      Name = name;
      SetMinLogLevel(minLogLevel);
      SetTargetName(target);
    }

    /// <summary>
    /// Set the level that a rule must trigger for a logger
    /// </summary>
    /// <param name="minLogLevel"></param>
    public void SetMinLogLevel(LogLevel minLogLevel)
    {
      // Stored as the enum member name. ReadXml and WriteXml carry it as plain text without
      // checking it.
      MinLevel = minLogLevel.ToString();
    }

    public void SetMaxLogLevel(LogLevel maxLogLevel)
    {
      MinLevel = null;
    }

    /// <summary>
    /// Set a target of a loger using a target name
    /// </summary>
    /// <param name="target"></param>
    public void SetTargetName(Target target)
    {
      // Only the name is kept, and a null target throws here.
      WriteTo = target.Name;
    }

    public string getTargetName()
    {
      return WriteTo;
    }

    public XmlSchema GetSchema()
    {
      // Returning null is the usual answer for IXmlSerializable.GetSchema.
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      // Attributes are matched case-sensitively and unknown ones are ignored. Absent ones leave
      // the property as it was, which is null for a new Rule.
      for (int i = 0; i < reader.AttributeCount; i++)
      {
        reader.MoveToAttribute(i);

        switch (reader.Name)
        {
          case "name":
            Name = reader.Value;
            break;

          case "minlevel":
            MinLevel = reader.Value;
            break;

          case "writeTo":
            WriteTo = reader.Value;
            break;
        }
      }

      // Consumes the rest of the logger element so the outer serializer resumes after it.
      reader.Skip();
    }

    public void WriteXml(XmlWriter writer)
    {
      writer.WriteAttributeString("name", Name);
      // minlevel is written only when it has a value. A rule with null or empty MinLevel gets no
      // minlevel attribute.
      if (string.IsNullOrEmpty(MinLevel) == false)
        writer.WriteAttributeString("minlevel", MinLevel);
      writer.WriteAttributeString("writeTo", WriteTo);
    }
  }
}
