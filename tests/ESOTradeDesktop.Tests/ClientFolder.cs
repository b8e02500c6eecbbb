using ESOTradeDesktop.Properties;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using TradeServerStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ESOTradeDesktop.Tests
{
  [CollectionDefinition("Client")]
  public class ClientCollection : ICollectionFixture<ClientFolder>
  {
  }

  /// <summary>
  /// A fake live/AddOns/<add-on>/Client folder made the working folder before Constants
  /// is first touched, the server stand-in, and the sync engine started once on them.
  /// </summary>
  public class ClientFolder : IDisposable
  {
    private readonly object _lock = new object();
    private readonly List<string> _messages = new List<string>();
    private readonly ManualResetEventSlim _cycleDone = new ManualResetEventSlim();
    private bool _cycleStarted;
    private long _time = 1600000000;

    public ClientFolder()
    {
      var live = Path.Combine(Path.GetTempPath(), "ESOTradeDesktop.Tests." + Guid.NewGuid().ToString("N"), "live");
      Directory.CreateDirectory(Path.Combine(live, "AddOns", "AddOn", "Client"));
      Directory.CreateDirectory(Path.Combine(live, "SavedVariables"));
      PriceTableDirectory = Directory.CreateDirectory(Path.Combine(live, "PriceTable")).FullName;
      SavedVariablesPath = Path.Combine(live, "SavedVariables", "TamrielTradeCentre.lua");
      File.WriteAllText(SavedVariablesPath, SavedVariables(""));
      Environment.CurrentDirectory = Path.Combine(live, "AddOns", "AddOn", "Client");
      Settings.Default.Reset();
      // Mono's Reset keeps what an earlier run saved.
      Settings.Default.LatestAutoRecordDiscoverUnixTime = 0;

      // No field of Constants is read here: Mono would initialize it when this method is compiled.
      Server = new TradeServer(ConfigurationManager.AppSettings["NASiteUri"], typeof(Constants).Assembly.GetName().Version.ToString(), 0, PriceTableDirectory);
      Server.Start();
      TTCCmd.Instance.IsBusyChanged += (sender, busy) =>
      {
        lock (_lock)
        {
          if (busy)
          {
            _cycleStarted = true;
            _messages.Clear();
          }
          else if (_cycleStarted)
          {
            _cycleDone.Set();
          }
        }
      };
      TTCCmd.Instance.MessageReceived += (sender, message) => { lock (_lock) _messages.Add(message.Text); };
      TTCCmd.Instance.Start();
      Assert.True(_cycleDone.Wait(TimeSpan.FromSeconds(30)), "the first cycle did not end");
    }

    public TradeServer Server { get; private set; }
    public string SavedVariablesPath { get; private set; }
    public string PriceTableDirectory { get; private set; }

    /// <summary>
    /// Writes the saved variables as the game does, and returns the messages of the cycle that
    /// this starts.
    /// </summary>
    public List<string> RunCycle(string savedVariables)
    {
      lock (_lock)
      {
        _cycleStarted = false;
        _cycleDone.Reset();
      }
      File.WriteAllText(SavedVariablesPath, savedVariables);
      Assert.True(_cycleDone.Wait(TimeSpan.FromSeconds(30)), "no cycle ran after the saved variables were written");
      lock (_lock)
      {
        return _messages.ToList();
      }
    }

    /// <summary>
    /// A discover time newer than any used before, so that no earlier test's upload hides it.
    /// </summary>
    public long NextTime()
    {
      return _time += 1000;
    }

    /// <summary>
    /// One NA account holding the given NAData entries.
    /// </summary>
    public static string SavedVariables(string naData, int version = 10, bool autoRecord = true, bool selfUpload = true)
    {
      return "SavedVars =\n{\n  [\"Default\"] =\n  {\n    [\"@Seller\"] =\n    {\n      [\"$AccountWide\"] =\n      {\n"
        + "        [\"ActualVersion\"] = " + version + ",\n        [\"ServerRegion\"] = \"NA\",\n"
        + "        [\"Settings\"] = { [\"EnableAutoRecordStoreEntries\"] = " + autoRecord.ToString().ToLower()
        + ", [\"EnableSelfEntriesUpload\"] = " + selfUpload.ToString().ToLower() + ", },\n"
        + "        [\"NAData\"] =\n        {\n" + naData + "        },\n      },\n    },\n  },\n}\n";
    }

    /// <summary>
    /// The AutoRecordEntries of guilds, each guild written with AutoGuild.
    /// </summary>
    public static string AutoRecorded(params string[] guilds)
    {
      return "          [\"AutoRecordEntries\"] = { [\"Guilds\"] = {\n" + string.Concat(guilds) + "          }, },\n";
    }

    public static string AutoGuild(string name, int? kioskLocationID, long lastUpdate, string playerListings)
    {
      return "            [\"" + name + "\"] = { [\"KioskLocationID\"] = " + (kioskLocationID.HasValue ? kioskLocationID.ToString() : "nil")
        + ", [\"LastUpdate\"] = " + lastUpdate + ", [\"PlayerListings\"] = {\n" + playerListings + "            }, },\n";
    }

    /// <summary>
    /// One seller's listings, a list written from [1].
    /// </summary>
    public static string Listings(string player, params string[] entries)
    {
      return "              [\"" + player + "\"] = {\n"
        + string.Concat(entries.Select((x, i) => { return "                [" + (i + 1) + "] = " + x + ",\n"; }))
        + "              },\n";
    }

    public static string Entry(long uid, int amount, int totalPrice, long discoverTime)
    {
      return "{ [\"UID\"] = \"" + uid + "\", [\"ID\"] = 54173, [\"ItemLink\"] = \"|H0:item:54173:" + uid + "|h|h\", [\"QualityID\"] = 2, [\"Level\"] = 1, "
        + "[\"Amount\"] = " + amount + ", [\"TotalPrice\"] = " + totalPrice + ", [\"DiscoverTime\"] = " + discoverTime
        + ", [\"ExpireTime\"] = " + (discoverTime + 86400) + ", }";
    }

    public void Dispose()
    {
      Server.Stop();
    }
  }
}
