/*
 * Converts objects to and from XML text with the framework serializer for T, building a new
 * instance on each call. The class shares its name with System.Xml.Serialization.XmlSerializer, so
 * the framework type is written fully qualified.
 */
using System.IO;
using System.Xml.Serialization;

namespace CommonLoggerSDK.Serializers
{
  public class XmlSerializer : ISerializer
  {
    public T Deserialize<T>(string text)
    {
      using (StringReader reader = new StringReader(text))
      {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
        return (T)serializer.Deserialize(reader);
      }
    }

    public string Serialize<T>(T objectToSerialize)
    {
      using (var sw = new StringWriter())
      {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
        serializer.Serialize(sw, objectToSerialize);
        return sw.ToString();
      }
    }
  }
}
