/*
 * Configuration target with no settings beyond its name; XmlType gives it the serialized type name
 * Debug.
 */
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  [XmlType(TypeName = "Debug")]
  public class DebugTarget : Target
  {
    private DebugTarget()
    {
    }

    public DebugTarget(string name) : base(name)
    {
    }
  }
}
