using System;
using System.IO;

namespace ESOTradeDesktop.Log
{
  /// <summary>
  /// Appends caught exceptions to one file a day under ErrorLog, relative to the working folder.
  /// </summary>
  public static class ErrorLog
  {
    public const string LogDirectory = @"ErrorLog";

    private static object _fileLock = new object();

    public static void Write(Exception ex)
    {
      var now = DateTime.Now;
      var path = Path.Combine(LogDirectory, now.ToString("yyyy-MM-dd") + ".log");
      lock (_fileLock)
      {
        Directory.CreateDirectory(LogDirectory);
        File.AppendAllText(path, now.ToString("HH:mm:ss") + " " + ex.ToString() + Environment.NewLine);
      }
    }
  }
}
