/*
 * Encrypts and decrypts strings with AES, using a key from the pkey app setting and a fixed
 * 16-byte IV. Encrypt writes the text through a CryptoStream into memory and returns Base64, and
 * Decrypt runs the same chain in reverse.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CommonLoggerSDK.Encrypt
{
  internal static class CommonLoggerAes
  {
    /// <summary>
    /// Read once when the type is initialized; its UTF-8 bytes must number 16, 24 or 32, or setting
    /// Aes.Key throws.
    /// </summary>
    private static readonly string PRIVATE_KEY = ConfigurationManager.AppSettings["pkey"];

    internal static string Encrypt(string textToEncrypt)
    {
      string result = string.Empty;

      using (Aes aes = Aes.Create())
      {
        aes.Key = Encoding.UTF8.GetBytes(PRIVATE_KEY);
        aes.IV = new byte[16];

        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
          {
            using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
            {
              streamWriter.Write(textToEncrypt);
            }

            // Read only after the StreamWriter is disposed, because disposing it also closes the
            // CryptoStream, which writes the final padded block into memoryStream.
            result = Convert.ToBase64String(memoryStream.ToArray());
          }
        }
      }

      return result;
    }

    internal static string Decrypt(string textToDecrypt)
    {
      string result = null;

      using (Aes aes = Aes.Create())
      {
        aes.Key = Encoding.UTF8.GetBytes(PRIVATE_KEY);
        aes.IV = new byte[16];

        byte[] cipher = Convert.FromBase64String(textToDecrypt);
        ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

        using (MemoryStream memoryStream = new MemoryStream(cipher))
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
          {
            using (StreamReader streamReader = new StreamReader(cryptoStream))
            {
              result = streamReader.ReadToEnd();
            }
          }
        }
      }

      return result;
    }
  }
}
