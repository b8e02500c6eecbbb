/*
 * Gathers the application's constants: server URIs chosen by the detected region, file-system
 * locations, batch and list limits, and the running assembly's version. Static fields initialize
 * once, in textual order, on first use of the class, and ServerRegion stays fixed for the life of
 * the process.
 */
using ESOTradeDesktop.Resources;
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace ESOTradeDesktop
{
  public static class Constants
  {
    /// <summary>
    /// The appSettings keys EUSiteUri and NASiteUri of the app config override these sites.
    /// </summary>
    private readonly static Uri EUSiteUri =
      new Uri(ConfigurationManager.AppSettings["EUSiteUri"] ?? "https://eu.market-prices.example");
    private readonly static Uri NASiteUri =
      new Uri(ConfigurationManager.AppSettings["NASiteUri"] ?? "https://us.market-prices.example");

    /// <summary>
    /// Get Server URI.
    /// Return null if ServerRegion is Undefined,
    /// </summary>
    public static Uri SiteUri
    {
      get
      {
        switch (ServerRegion)
        {
          case ServerRegion.NA:
            return NASiteUri;
          case ServerRegion.EU:
            return EUSiteUri;
          default:
            return null;
        }
      }
    }

    /// <summary>
    /// Relative paths resolve against the current working directory at initialization. For example,
    /// from C:\A\B\C\D this gives C:\A\SavedVariables, and AddonDirectory gives C:\A\B\C\, which
    /// makes PriceTablePath C:\A\B\C\PriceTable.lua.
    /// </summary>
    public readonly static string SavedVariableDirectory =
      Path.GetFullPath(@"..\..\..\SavedVariables");

    public readonly static string ApplicationName =
      StringResource.ApplicationName;

    public readonly static string UpdaterDir =
      @"Updater";

    /// <summary>
    /// Unlike the other paths, this one stays relative, so it is resolved against whatever the
    /// working directory is when it is used.
    /// </summary>
    public readonly static string UpdaterPath =
      Path.Combine(UpdaterDir, @"AutoUpdate.exe");

    public readonly static string AddonDirectory =
      Path.GetFullPath(@"..\");

    public readonly static string PriceTablePath =
      Path.Combine(AddonDirectory, @"PriceTable.lua");

    public const string ItemLookUpTablePattern =
      @"ItemLookUpTable_*.lua";

    public const string SavedVariableFileName =
      @"TamrielTradeCentre.lua";

    public const int MessageListMaxCount = 100;

    public const int PostBatchSize = 100; 

    public readonly static ServerRegion ServerRegion =
      Util.GetServerRegion();

    public const int MinSupportedSavedVarVersion = 10;

    public readonly static Version ClientVersion =
      Assembly.GetExecutingAssembly().GetName().Version;
  }
}
