using ESOTradeDesktop.JsonModels;
using ESOTradeDesktop.Web;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Script.Serialization;

namespace ESOTradeDesktop
{
  public static class TTCAPI
  {
    /// <summary>
    /// Check for newer TTC desktop client version
    /// </summary>
    /// <returns></returns>
    public static GetClientVersionResult GetTradeClientVersion()
    {
      var serializer = new JavaScriptSerializer();
      var uri = new UriBuilder(Constants.SiteUri) { Path = "/api/GetTradeClientVersion" };
      string rawResult = HTTPService.Get(uri.Uri);
      return serializer.Deserialize<GetClientVersionResult>(rawResult);
    }

    /// <summary>
    /// Upload autorecorded trade entries to TTC
    /// </summary>
    /// <param name="entryModels"></param>
    public static void PostAutoRecordedEntry(IEnumerable<ESOTradeEntry> entryModels)
    {
      // Returns without sending a request when there is nothing to upload. Count() enumerates the
      // sequence once here and again below.
      if (entryModels.Count() == 0)
      {
        return;
      }

      // Sort entry by PlayerID, ItemLink, Amount, TotalPrice, Expire Time, GuildID.
      // Sorting increase ESO-Trade server cache hit rate.
      entryModels = entryModels.OrderBy((x) => { return x.PlayerID; })
                               .ThenBy((x) => { return x.TradeAsset.Item.ID; })
                               .ThenBy((x) => { return x.TradeAsset.Amount; })
                               .ThenBy((x) => { return x.TradeAsset.TotalPrice; })
                               .ThenBy((x) => { return x.ExpireUnixTime; })
                               .ThenBy((x) => { return x.GuildID; });

      // Only the path is replaced, so the scheme and host follow the server region.
      var uri = new UriBuilder(Constants.SiteUri) { Path = "/api/PC/Trade/PostAutoRecordedEntry" };

      // ToList materializes the sorted sequence so the body is serialized as an array.
      HTTPService.PostJson(uri.Uri, entryModels.ToList());
    }

    /// <summary>
    /// Upload item links to TTC
    /// </summary>
    /// <param name="itemLinks"></param>
    public static void RecordItemLinks(IEnumerable<string> itemLinks)
    {
      // An empty sequence sends nothing, so an empty list never reaches the server.
      if (itemLinks.Count() == 0)
      {
        return;
      }

      var uri = new UriBuilder(Constants.SiteUri) { Path = "/api/PC/Trade/RecordItemLinks" };

      HTTPService.PostJson(uri.Uri, itemLinks.ToList());
    }

    /// <summary>
    /// Search for matching guildID from the given guildName
    /// </summary>
    /// <param name="guildName"></param>
    /// <returns></returns>
    public static GetGuildIDResult GetGuildID(string guildName)
    {
      var uri = new UriBuilder(Constants.SiteUri);
      uri.Path = "/api/PC/Trade/GetGuildID";

      var parameters = new NameValueCollection();
      // The guild name travels as a query parameter, not as part of the path.
      parameters["guildName"] = guildName;

      var response = HTTPService.Get(uri.Uri, parameters);

      var serializer = new JavaScriptSerializer();
      return serializer.Deserialize<GetGuildIDResult>(response);
    }

    /// <summary>
    /// Verifies a guild's kiosk location
    /// </summary>
    /// <param name="model"></param>
    public static void VerifyKioskLocation(VerifyKioskLocationModel model)
    {
      var uri = new UriBuilder(Constants.SiteUri);
      uri.Path = "/api/PC/Trade/VerifyKioskLocation";

      HTTPService.PostJson(uri.Uri, model);
    }
  }
}
