// A stand-in for the trade-price web service, which can't be had here. It serves, in memory, the
// endpoints that the client's TTCAPI and price-table download call, and prints what it keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace TradeServerStub
{
  public class TradeServer
  {
    private readonly string _prefix;
    private readonly object _lock = new object();
    private readonly HashSet<string> _entryKeys = new HashSet<string>();
    private HttpListener _listener;

    public TradeServer(string prefix, string clientVersion, int priceTableVersion, string priceTableDirectory)
    {
      _prefix = prefix;
      ClientVersion = clientVersion;
      PriceTableVersion = priceTableVersion;
      PriceTableDirectory = priceTableDirectory;
      GuildIDs = new Dictionary<string, int>();
      Entries = new List<Dictionary<string, object>>();
      PostSizes = new List<int>();
      ItemLinks = new HashSet<string>();
      KioskLocations = new Dictionary<int, int?>();
    }

    public string ClientVersion { get; set; }
    public int PriceTableVersion { get; set; }
    public string PriceTableDirectory { get; set; }

    public Dictionary<string, int> GuildIDs { get; private set; }
    public List<Dictionary<string, object>> Entries { get; private set; }
    /// <summary>
    /// The number of entries in each post, kept or refused.
    /// </summary>
    public List<int> PostSizes { get; private set; }
    public HashSet<string> ItemLinks { get; private set; }
    public Dictionary<int, int?> KioskLocations { get; private set; }
    /// <summary>
    /// The Authorization header of the last request, null when it had none.
    /// </summary>
    public string Authorization { get; private set; }

    public void Start()
    {
      _listener = new HttpListener();
      _listener.Prefixes.Add(_prefix);
      _listener.Start();
      var listener = _listener;
      new Thread(() => { Listen(listener); }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
      _listener.Close();
    }

    private void Listen(HttpListener listener)
    {
      try
      {
        while (true)
        {
          var context = listener.GetContext();
          lock (_lock)
          {
            Handle(context);
          }
        }
      }
      catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
      {
        // Stop closed the listener.
      }
    }

    private void Handle(HttpListenerContext context)
    {
      var serializer = new JavaScriptSerializer();
      string body;
      using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
      {
        body = reader.ReadToEnd();
      }

      Authorization = context.Request.Headers["Authorization"];
      object reply = null;
      byte[] data = null;
      var path = context.Request.Url.AbsolutePath;
      switch (path)
      {
        case "/api/GetTradeClientVersion":
          reply = new { IsSuccess = true, ClientVersion, PriceTableVersion };
          Console.WriteLine("GetTradeClientVersion: client {0}, price table {1}", ClientVersion, PriceTableVersion);
          break;
        case "/api/PC/Trade/GetGuildID":
          var guildName = context.Request.QueryString["guildName"];
          if (string.IsNullOrWhiteSpace(guildName))
          {
            reply = new { IsSuccess = false };
            Console.WriteLine("GetGuildID: refused a blank guild name");
            break;
          }
          if (!GuildIDs.ContainsKey(guildName))
          {
            GuildIDs.Add(guildName, GuildIDs.Count + 1);
          }
          reply = new { IsSuccess = true, GuildID = GuildIDs[guildName] };
          Console.WriteLine("GetGuildID: {0} is {1}", guildName, GuildIDs[guildName]);
          break;
        case "/api/PC/Trade/PostAutoRecordedEntry":
          var entries = serializer.Deserialize<List<Dictionary<string, object>>>(body);
          PostSizes.Add(entries.Count);
          if (entries.Count > 100)
          {
            context.Response.StatusCode = 400;
            Console.WriteLine("PostAutoRecordedEntry: refused {0} entries, more than 100", entries.Count);
            break;
          }
          // The same guild, item UID, amount and price is kept once.
          var kept = entries.Where((x) => { return _entryKeys.Add(EntryKey(x)); }).ToList();
          Entries.AddRange(kept);
          Console.WriteLine("PostAutoRecordedEntry: kept {0} of {1} entries", kept.Count, entries.Count);
          break;
        case "/api/PC/Trade/RecordItemLinks":
          var itemLinks = serializer.Deserialize<List<string>>(body);
          ItemLinks.UnionWith(itemLinks);
          Console.WriteLine("RecordItemLinks: kept {0} links", itemLinks.Count);
          break;
        case "/api/PC/Trade/VerifyKioskLocation":
          var model = serializer.Deserialize<Dictionary<string, object>>(body);
          var guildID = (int)model["GuildID"];
          KioskLocations[guildID] = (int?)model["GuildKioskLocationID"];
          Console.WriteLine("VerifyKioskLocation: guild {0} at kiosk {1}", guildID, KioskLocations[guildID]);
          break;
        case "/download/PriceTable":
          data = ZipPriceTable();
          Console.WriteLine("PriceTable: sent version {0}", PriceTableVersion);
          break;
        default:
          context.Response.StatusCode = 404;
          break;
      }

      if (reply != null)
      {
        data = Encoding.UTF8.GetBytes(serializer.Serialize(reply));
      }
      if (data != null)
      {
        context.Response.OutputStream.Write(data, 0, data.Length);
      }
      context.Response.Close();
    }

    private static string EntryKey(Dictionary<string, object> entry)
    {
      var asset = (Dictionary<string, object>)entry["TradeAsset"];
      var item = (Dictionary<string, object>)asset["Item"];
      return string.Join("|", entry["GuildID"], item["UID"], asset["Amount"], asset["TotalPrice"]);
    }

    /// <summary>
    /// A zip archive, made at each request, of the files in the price-table folder.
    /// </summary>
    private byte[] ZipPriceTable()
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create))
        {
          foreach (var file in Directory.GetFiles(PriceTableDirectory))
          {
            archive.CreateEntryFromFile(file, Path.GetFileName(file));
          }
        }
        return memoryStream.ToArray();
      }
    }
  }
}
