/*
 * Converts objects to and from JSON with System.Text.Json and writes indented output. T serves as
 * the declared type, so Target subclasses depend on their JsonDerivedType registration.
 */
using System.Text.Json;

namespace CommonLoggerSDK.Serializers
{
  public class NetJsonSerializer : ISerializer
  {
    public T Deserialize<T>(string text)
    {
      return (T)JsonSerializer.Deserialize(text, typeof(T));
    }

    public string Serialize<T>(T objectToSerialize)
    {
      JsonSerializerOptions options = new JsonSerializerOptions
      {
        WriteIndented = true
      };

      return JsonSerializer.Serialize(objectToSerialize, typeof(T), options);
    }
  }
}
