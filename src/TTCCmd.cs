/*
 * A single instance owns one file watcher and one worker thread. Start arms a FileSystemWatcher
 * whose Changed events only set _fileChanged, then starts Run. Run runs a cycle at once, then one
 * per settled burst of changes, until RequestStop. Each cycle checks versions, may launch the
 * updater or refresh the price table, parses the saved variables, posts listings in batches,
 * records their item links and verifies kiosk locations that _guildInfoStore reports as changed.
 * Events are raised on the worker thread. Messages raised while MessageReceived has no subscriber
 * wait in _buffer until ReadBuffer takes them.
 */
using ESOTradeDesktop.JsonModels;
using ESOTradeDesktop.Lua;
using ESOTradeDesktop.LuaModels;
using ESOTradeDesktop.Properties;
using ESOTradeDesktop.Resources;
using ESOTradeDesktop.Web;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;

namespace ESOTradeDesktop
{
  /// <summary>
  /// The sync engine. On one background thread it runs a cycle at start and again each time the
  /// saved variables are written: update checks, then the upload of the new trade listings and of
  /// the changed kiosk locations.
  /// </summary>
  public class TTCCmd
  {
    private static readonly TTCCmd _instance = new TTCCmd();

    /// <summary>
    /// One save writes the file in several steps: a cycle waits until it has been quiet this long.
    /// </summary>
    private const int SettleMilliseconds = 500;

    /// <summary>
    /// Guards only _buffer. ReadBuffer swaps in a new list, so the caller gets a list that no other
    /// thread still writes to.
    /// </summary>
    private readonly object _bufferLock = new object();
    private List<ConsoleMessage> _buffer = new List<ConsoleMessage>();
    private readonly GuildInfoStore _guildInfoStore = new GuildInfoStore();
    /// <summary>
    /// Auto-reset: several Changed events that arrive before the worker waits collapse into one
    /// signal.
    /// </summary>
    private readonly AutoResetEvent _fileChanged = new AutoResetEvent(false);
    private readonly ManualResetEvent _stopRequested = new ManualResetEvent(false);
    /// <summary>
    /// Stays null when the folder is missing. Then nothing sets _fileChanged, and only the first
    /// cycle runs.
    /// </summary>
    private FileSystemWatcher _watcher;

    public static TTCCmd Instance
    {
      get
      {
        return _instance;
      }
    }

    /// <summary>
    /// All four events fire on the worker thread, so WPF handlers must marshal to the dispatcher
    /// before touching controls.
    /// </summary>
    public event EventHandler<DateTime> DataSynced;
    public event EventHandler<bool> IsBusyChanged;
    public event EventHandler<string> StatusChanged;
    public event EventHandler<ConsoleMessage> MessageReceived;

    public void Start()
    {
      if (Directory.Exists(Constants.SavedVariableDirectory))
      {
        _watcher = new FileSystemWatcher(Constants.SavedVariableDirectory, Constants.SavedVariableFileName);
        _watcher.Changed += (sender, args) => { _fileChanged.Set(); };
        _watcher.EnableRaisingEvents = true;
      }
      // A background thread does not keep the process alive after the windows close.
      new Thread(Run) { IsBackground = true }.Start();
    }

    public void RequestStop()
    {
      // Only ends the loop between cycles; a cycle already running finishes first.
      _stopRequested.Set();
    }

    /// <summary>
    /// Returns the messages raised while nothing listened, and empties the buffer.
    /// </summary>
    public List<ConsoleMessage> ReadBuffer()
    {
      lock (_bufferLock)
      {
        var buffer = _buffer;
        _buffer = new List<ConsoleMessage>();
        return buffer;
      }
    }

    private void Run()
    {
      // WaitAny returns the lowest signalled index, so a stop request wins over a pending change
      // and ends the loop.
      var handles = new WaitHandle[] { _stopRequested, _fileChanged };
      RunCycle();
      while (WaitHandle.WaitAny(handles) == 1)
      {
        // Debounce: each change within 500 ms restarts the wait. Writes at 0, 200 and 450 ms give
        // one cycle, starting at about 950 ms.
        while (_fileChanged.WaitOne(SettleMilliseconds))
        {
        }
        RunCycle();
      }
    }

    private void RunCycle()
    {
      // finally undoes this busy flag and status even when the cycle returns early or throws.
      IsBusyChanged?.Invoke(this, true);
      StatusChanged?.Invoke(this, StringResource.MsgConnectingToServer);
      try
      {
        // With no SiteUri, the cycle ends before any request is made.
        if (Constants.SiteUri == null)
        {
          ShowMessage(StringResource.ErrorUnableToDetectServerRegion, MessageType.Error);
          return;
        }
        // Updates are checked first. An exception there skips the upload, and DataSynced is raised
        // only when both steps finish without throwing.
        CheckForUpdates();
        UploadSavedVariables();
        DataSynced?.Invoke(this, DateTime.Now);
      }
      catch (WebException ex)
      {
        ShowMessage(StringResource.ErrorCantConnectToServer, MessageType.Error);
        Util.LogError(ex);
      }
      catch (Exception ex)
      {
        ShowMessage(StringResource.ErrorFailedToSyncListings, MessageType.Error);
        Util.LogError(ex);
      }
      finally
      {
        IsBusyChanged?.Invoke(this, false);
        StatusChanged?.Invoke(this, StringResource.Ready);
      }
    }

    private void CheckForUpdates()
    {
      var result = TTCAPI.GetTradeClientVersion();
      if (!result.IsSuccess)
      {
        // A failed version request also skips the price-table check.
        ShowRequestError(result);
        return;
      }

      // An outdated client gets a warning and the updater is launched, yet the upload below still
      // runs.
      if (new Version(result.ClientVersion) > Constants.ClientVersion)
      {
        ShowMessage(StringResource.MsgLatestVersionRequired, MessageType.Warning);
        if (File.Exists(Constants.UpdaterPath))
          Process.Start(Constants.UpdaterPath);
        else
          ShowMessage(StringResource.ErrorUpdaterMissing, MessageType.Error);
      }

      // Compares with the saved version, so a successful update is not repeated on the next cycle.
      if (result.PriceTableVersion > Settings.Default.PriceTableVersion)
        UpdatePriceTable(result.PriceTableVersion);
      else
        ShowMessage(StringResource.MsgItemPriceNoUpdateNeeded, MessageType.Normal);
    }

    /// <summary>
    /// Replaces the add-on's price table and item look-up tables with the files of the site's zip
    /// archive.
    /// </summary>
    private void UpdatePriceTable(int version)
    {
      ShowMessage(StringResource.MsgUpdatingItemPrice, MessageType.Normal);
      try
      {
        // The download comes before any deletion, so a failed download leaves the current tables
        // in place. Failures are caught below, so the upload still runs.
        var data = HTTPService.DownloadData(new UriBuilder(Constants.SiteUri) { Path = "/download/PriceTable" }.Uri);
        File.Delete(Constants.PriceTablePath);
        foreach (var file in Directory.GetFiles(Constants.AddonDirectory, Constants.ItemLookUpTablePattern))
        {
          File.Delete(file);
        }
        using (var archive = new ZipArchive(new MemoryStream(data)))
        {
          foreach (var entry in archive.Entries)
          {
            // Each entry is written to the add-on folder under its path in the archive, replacing
            // any existing file.
            entry.ExtractToFile(Path.Combine(Constants.AddonDirectory, entry.FullName), true);
          }
        }
        // The version is saved only after every entry has been extracted.
        Settings.Default.PriceTableVersion = version;
        Settings.Default.Save();
        ShowMessage(StringResource.MsgUpdateItemPriceSuccess, MessageType.Success);
      }
      catch (Exception ex)
      {
        ShowMessage(StringResource.MsgUpdateItemPriceFail, MessageType.Error);
        Util.LogError(ex);
      }
    }

    private void UploadSavedVariables()
    {
      var path = Path.Combine(Constants.SavedVariableDirectory, Constants.SavedVariableFileName);
      // A parse error propagates to RunCycle and is reported as a failed sync.
      var savedVar = LuaDeserializer.Deserialize<SavedVarModel>(File.ReadAllText(path));
      // Watermark: only auto-recorded entries found after this time are sent, so later cycles do
      // not post them again.
      var latestDiscoverTime = Settings.Default.LatestAutoRecordDiscoverUnixTime;
      var entries = new List<ESOTradeEntry>();
      var autoEntries = new List<ESOTradeEntry>();

      foreach (var account in savedVar.Default)
      {
        var accountWide = account.Value.AccountWide;
        if (accountWide.ActualVersion < Constants.MinSupportedSavedVarVersion)
        {
          ShowMessage(StringResource.MsgLatestVersionRequired, MessageType.Warning);
          continue;
        }

        // Only the data for the detected server region is sent.
        var data = Constants.ServerRegion == ServerRegion.NA ? accountWide.NAData : accountWide.EUData;
        if (data == null)
        {
          continue;
        }

        if (accountWide.Settings.EnableAutoRecordStoreEntries && data.AutoRecordEntries != null)
        {
          foreach (var guild in data.AutoRecordEntries.Guilds)
          {
            // One server request per guild per cycle; a guild whose name is not resolved is
            // skipped.
            var guildID = GetGuildID(guild.Key);
            if (guildID == null)
            {
              continue;
            }
            autoEntries.AddRange(ESOTradeEntry.ParseFromAutoLua(guild.Value, guildID.Value)
                                              .Where((x) => { return x.DiscoverUnixTime > latestDiscoverTime; }));
            // Both kinds of entry record the kiosk location; _guildInfoStore is then asked which
            // guilds changed.
            _guildInfoStore.RecordKioskLocationID(guildID.Value, guild.Value.KioskLocationID, guild.Value.LastUpdate);
          }
        }

        if (accountWide.Settings.EnableSelfEntriesUpload && data.Guilds != null)
        {
          foreach (var guild in data.Guilds)
          {
            var guildID = GetGuildID(guild.Key);
            if (guildID == null)
            {
              continue;
            }
            entries.AddRange(ESOTradeEntry.ParseFromSelfLua(guild.Value, account.Key, guildID.Value));
            _guildInfoStore.RecordKioskLocationID(guildID.Value, guild.Value.KioskLocationID, guild.Value.LastUpdate);
          }
        }
      }

      // Self entries are posted first, then auto-recorded ones.
      entries.AddRange(autoEntries);
      if (entries.Count > 0)
      {
        ShowMessage(StringResource.MsgPostingTrade, MessageType.Normal);
        // With a batch size of 100, 250 entries are posted as 100, 100 and 50.
        for (var i = 0; i < entries.Count; i += Constants.PostBatchSize)
        {
          TTCAPI.PostAutoRecordedEntry(entries.Skip(i).Take(Constants.PostBatchSize));
        }
        // Each item link is sent once, after all batches have been posted.
        TTCAPI.RecordItemLinks(entries.Select((x) => { return x.TradeAsset.Item.ItemLink; }).Distinct());
        ShowMessage(StringResource.MsgPostTradeSuccess, MessageType.Success);
      }
      if (autoEntries.Count > 0)
      {
        // Reached only if every post succeeded. A post that throws leaves the watermark unchanged,
        // so those entries are tried again on the next cycle.
        Settings.Default.LatestAutoRecordDiscoverUnixTime = autoEntries.Max((x) => { return x.DiscoverUnixTime; });
        Settings.Default.Save();
      }

      // One verification request for each guild returned here.
      foreach (var guild in _guildInfoStore.GetAndResetUpdatedGuilds())
      {
        ShowMessage(StringResource.MsgUpdatingKioskLocation, MessageType.Normal);
        TTCAPI.VerifyKioskLocation(new VerifyKioskLocationModel(guild.Key, guild.Value.Item1, guild.Value.Item2));
        ShowMessage(StringResource.MsgUpdateKioskLocationSuccessful, MessageType.Success);
      }
    }

    /// <summary>
    /// Guilds are keyed by name in the saved variables. Null, with the server's error shown, when
    /// the name can't be resolved.
    /// </summary>
    private int? GetGuildID(string guildName)
    {
      var result = TTCAPI.GetGuildID(guildName);
      if (result.IsSuccess)
      {
        return result.GuildID;
      }
      ShowRequestError(result);
      return null;
    }

    private void ShowRequestError(RequestResult result)
    {
      switch (result.Code)
      {
        case ErrorCodes.GameUIDNotSet:
          ShowMessage(StringResource.ErrorGameUIDNotSet, MessageType.Error);
          break;
        case ErrorCodes.UnregisteredItem:
          ShowMessage(StringResource.MsgUnknownItemFound, MessageType.Error);
          break;
        case ErrorCodes.TradeLimitReached:
          ShowMessage(StringResource.ErrorTradeListLimitReached, MessageType.Error);
          break;
        case ErrorCodes.PostTradeDenied:
          ShowMessage(StringResource.ErrorVPNNotAllowedToPost, MessageType.Error);
          break;
        // Any code not listed shows the general error.
        default:
          ShowMessage(StringResource.MsgUnknownError, MessageType.Error);
          break;
      }
    }

    /// <summary>
    /// Raises MessageReceived, or keeps the message in the buffer while nothing listens.
    /// </summary>
    private void ShowMessage(string text, MessageType type)
    {
      var message = new ConsoleMessage(text, type);
      // Copied to a local, so a handler removed on another thread between the check and the call
      // cannot leave a null to invoke.
      var handler = MessageReceived;
      if (handler != null)
      {
        handler(this, message);
        return;
      }
      lock (_bufferLock)
      {
        // Kept until a listener calls ReadBuffer.
        _buffer.Add(message);
      }
    }
  }
}
