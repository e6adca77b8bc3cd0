/*
 * Converts values of any type to and from text through two generic methods.
 */
namespace CommonLoggerSDK.Serializers
{
    public interface ISerializer
    {
        T Deserialize<T>(string text);
        string Serialize<T>(T objectToSerialize);
    }
}
