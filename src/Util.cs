/*
 * Static helpers: the server region read from the saved variables, error logging through ErrorLog,
 * and creating or removing a shortcut to this executable in a special folder.
 */
using ESOTradeDesktop.Log;
using ESOTradeDesktop.Lua;
using ESOTradeDesktop.LuaModels;
using IWshRuntimeLibrary;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ESOTradeDesktop
{
  public static class Util
  {
    /// <summary>
    /// The first account in the saved variables that names a region. Unknown when the file is
    /// missing, can't be read or names none.
    /// </summary>
    public static ServerRegion GetServerRegion()
    {
      var path = Path.Combine(Constants.SavedVariableDirectory, Constants.SavedVariableFileName);
      if (!File.Exists(path))
      {
        return ServerRegion.Unknown;
      }

      try
      {
        var savedVar = LuaDeserializer.Deserialize<SavedVarModel>(File.ReadAllText(path));
        // Accounts with an unknown region are passed over, so accounts with Unknown, EU and NA
        // give EU.
        return savedVar.Default.Values
                               .Select((x) => { return x.AccountWide.ServerRegion; })
                               .Where((x) => { return x != ServerRegion.Unknown; })
                               .DefaultIfEmpty(ServerRegion.Unknown)
                               .First();
      }
      catch (Exception ex)
      {
        // A parse or read failure is logged and treated as an unknown region rather than thrown.
        LogError(ex);
        return ServerRegion.Unknown;
      }
    }

    public static void LogError(Exception ex)
    {
      ErrorLog.Write(ex);
    }

    /// <summary>
    /// Makes a shortcut to this executable in the given folder, through the WScript.Shell COM
    /// object.
    /// </summary>
    public static void CreateShortCut(Environment.SpecialFolder folder, string arguments = null)
    {
      var shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
      // The shell is late-bound as a plain object, so CreateShortcut is called by name.
      var shortcut = (IWshShortcut)shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { GetShortCutPath(folder) });
      shortcut.TargetPath = Assembly.GetExecutingAssembly().Location;
      shortcut.Arguments = arguments;
      shortcut.Save();
    }

    public static void RemoveShortCut(Environment.SpecialFolder folder)
    {
      var path = GetShortCutPath(folder);
      // A missing shortcut is not an error.
      if (File.Exists(path))
      {
        File.Delete(path);
      }
    }

    private static string GetShortCutPath(Environment.SpecialFolder folder)
    {
      // Both CreateShortCut and RemoveShortCut build the same path from the executable's name, so
      // removal finds what creation made.
      var name = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
      return Path.Combine(Environment.GetFolderPath(folder), name + ".lnk");
    }
  }
}
