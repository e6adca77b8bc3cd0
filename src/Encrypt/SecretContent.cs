/*
 * Public wrapper that exposes the internal AES encryption to callers outside the assembly.
 */
namespace CommonLoggerSDK.Encrypt
{
  public static class SecretContent
  {
    public static string EncryptData(string contentToEncrypt)
    {
      return CommonLoggerAes.Encrypt(contentToEncrypt);
    }
  }
}
