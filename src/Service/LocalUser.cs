/*
 * Supplies the current user name and the system root drive, which replace ${var:username} and
 * ${var:rootdrive} in log paths.
 */
using System;
using System.IO;

namespace CommonLoggerSDK.Service
{
  public static class LocalUser
  {
    private const string USERNAME_ENVIRONMENT_VARIABLE = "UserName";

    public static string GetName()
    {
      string result = "";

      try
      {
        result = Environment.UserName;

        if (result.IndexOf("Windows User", StringComparison.InvariantCultureIgnoreCase) > -1 && Environment.GetEnvironmentVariable(USERNAME_ENVIRONMENT_VARIABLE) != null)
          result = Environment.GetEnvironmentVariable(USERNAME_ENVIRONMENT_VARIABLE);

        if (result.Contains(@"\"))
        {
          result = result.Substring(result.LastIndexOf(@"\") + 1);
        }
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
      }

      return result;
    }

    public static string GetRootDrive()
    {
      var winFolder = Environment.SpecialFolder.System;
      var path = Environment.GetFolderPath(winFolder);
      // For a system folder of C:\Windows\system32 this returns C:\.
      return Path.GetPathRoot(path);
    }
  }
}
