/*
 * Configuration target with no settings beyond its name; XmlType gives it the serialized type name
 * Console.
 */
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  [XmlType(TypeName = "Console")]
  public class ConsoleTarget : Target
  {
    private ConsoleTarget()
    {
    }

    public ConsoleTarget(string name) : base(name)
    {
    }
  }
}
