/*
 * Reads and writes one configuration file, using JSON for paths that end in .json and XML
 * otherwise. File reads retry on IOException, and reads and writes hold one static mutex shared by
 * every instance.
 */
using System.IO;
using System.Threading;

namespace CommonLoggerSDK.Serializers
{
  public class SerializerManager : ISerializer
  {
    private readonly string filePath;
    private readonly ISerializer serializer;
    private readonly int MAX_RETRY_COUNT = 10;

    private static Mutex mutex = new Mutex();

    public SerializerManager(string filePath)
    {
      this.filePath = filePath;
      // The suffix check is case-sensitive, so a path ending in .JSON gets the XML serializer.
      if (filePath.EndsWith(".json"))
        serializer = new NetJsonSerializer();
      else
        serializer = new XmlSerializer();
    }

    public T Deserialize<T>(string text)
    {
      return serializer.Deserialize<T>(text);
    }

    public string Serialize<T>(T objectToSerialize)
    {
      return serializer.Serialize<T>(objectToSerialize);
    }

    public T DeserializeFile<T>()
    {
      return DeserializeWithRetry<T>(0);
    }

    private T DeserializeWithRetry<T>(int retry)
    {
      if (retry > MAX_RETRY_COUNT)
        return default(T);

      try
      {
        mutex.WaitOne();
        string text = File.ReadAllText(filePath);
        return serializer.Deserialize<T>(text);
      }
      catch (IOException) when (retry < MAX_RETRY_COUNT)
      {
        Thread.Sleep(retry * 2);
        // Recurses while this thread still owns the mutex, which Mutex permits, and each level's
        // finally releases once. The sleeps grow 0, 2, 4 up to 18 ms; at retry 10 the filter fails
        // and the IOException propagates.
        return DeserializeWithRetry<T>(++retry);
      }
      finally
      {
        mutex.ReleaseMutex();
      }
    }

    public void SerializeAndSave<T>(T data)
    {
      try
      {
        mutex.WaitOne();
        string file = Serialize(data);
        File.WriteAllText(filePath, file);
      }
      finally
      {
        mutex.ReleaseMutex();
      }
    }
  }
}
