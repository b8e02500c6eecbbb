using ESOTradeDesktop.Resources;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static ESOTradeDesktop.Tests.ClientFolder;

namespace ESOTradeDesktop.Tests
{
  [Collection("Client")]
  public class TTCCmdTests
  {
    private readonly ClientFolder _client;

    public TTCCmdTests(ClientFolder client)
    {
      _client = client;
    }

    private List<Dictionary<string, object>> EntriesOf(string guildName)
    {
      var guildID = _client.Server.GuildIDs[guildName];
      return _client.Server.Entries.Where((x) => { return (int)x["GuildID"] == guildID; }).ToList();
    }

    private static long UID(Dictionary<string, object> entry)
    {
      var asset = (Dictionary<string, object>)entry["TradeAsset"];
      return System.Convert.ToInt64(((Dictionary<string, object>)asset["Item"])["UID"]);
    }

    [Fact]
    public void UploadsAutoRecordedAndOwnListingsThenOnlyNewOnes()
    {
      var time = _client.NextTime();
      // The own guild uses the Guilds table with an Entries list starting at [0], and its UID
      // above 2^53 checks that the value survives the upload.
      var ownGuild = "          [\"Guilds\"] = { [\"Own Guild\"] = { [\"KioskLocationID\"] = 12, [\"LastUpdate\"] = " + time
        + ", [\"LastFullScan\"] = " + time + ", [\"Entries\"] = {\n            [0] = { [\"UID\"] = \"9007199254740993\", [\"ItemLink\"] = \"|H0:item:own|h|h\", "
        + "[\"PotionEffects\"] = { [1] = 9, [2] = 3, }, [\"Amount\"] = 1, [\"TotalPrice\"] = 500, },\n          }, }, },\n";
      var autoGuild = AutoGuild("Auto Guild", 34, time, Listings("@Alice", Entry(101, 1, 100, time), Entry(102, 5, 250, time + 1))
        + Listings("@Bob", Entry(103, 1, 80, time + 2)));

      var messages = _client.RunCycle(SavedVariables(ownGuild + AutoRecorded(autoGuild)));

      Assert.Contains(StringResource.MsgPostTradeSuccess, messages);
      Assert.Equal(new long[] { 101, 102, 103 }, EntriesOf("Auto Guild").Select(UID).OrderBy((x) => { return x; }));
      // An auto-recorded entry keeps the seller it was listed under as PlayerID, while the own
      // listing takes the account name.
      Assert.Equal("@Bob", EntriesOf("Auto Guild").Single((x) => { return UID(x) == 103; })["PlayerID"]);
      var own = EntriesOf("Own Guild").Single();
      Assert.Equal(9007199254740993, UID(own));
      Assert.Equal("@Seller", own["PlayerID"]);
      Assert.Contains("|H0:item:54173:102|h|h", _client.Server.ItemLinks);
      Assert.Contains("|H0:item:own|h|h", _client.Server.ItemLinks);

      // Same listings as before plus one new entry, 104, under @Bob.
      autoGuild = AutoGuild("Auto Guild", 34, time, Listings("@Alice", Entry(101, 1, 100, time), Entry(102, 5, 250, time + 1))
        + Listings("@Bob", Entry(103, 1, 80, time + 2), Entry(104, 2, 90, time + 3)));
      _client.RunCycle(SavedVariables(ownGuild + AutoRecorded(autoGuild)));

      // The own listing is sent again at each cycle, the auto-recorded ones only when new.
      Assert.Equal(2, _client.Server.PostSizes.Last());
      // 101 to 103 are not posted twice, so the guild holds four entries.
      Assert.Equal(4, EntriesOf("Auto Guild").Count);
    }

    [Fact]
    public void SplitsMoreThanOneBatch()
    {
      var time = _client.NextTime();
      var entries = Enumerable.Range(1, 150).Select((x) => { return Entry(x, 1, x, time); }).ToArray();

      _client.RunCycle(SavedVariables(AutoRecorded(AutoGuild("Big Guild", null, time, Listings("@Alice", entries)))));

      // Posting splits at 100 entries, so 150 go out as 100 then 50, which are the last two posts.
      Assert.Equal(new[] { 100, 50 }, _client.Server.PostSizes.Skip(_client.Server.PostSizes.Count - 2));
      Assert.Equal(150, EntriesOf("Big Guild").Count);
    }

    [Fact]
    public void PostsNothingWhenRecordingIsOffOrTheAddOnIsOld()
    {
      var time = _client.NextTime();
      var guild = AutoRecorded(AutoGuild("Quiet Guild", null, time, Listings("@Alice", Entry(1, 1, 1, time))));
      // Counted first so that the final check holds however many posts earlier tests made.
      var postCount = _client.Server.PostSizes.Count;

      var messages = _client.RunCycle(SavedVariables(guild, autoRecord: false));
      Assert.DoesNotContain(StringResource.MsgPostingTrade, messages);

      // ActualVersion 9 is below the default of 10 that SavedVariables writes, so the cycle asks
      // for the latest add-on instead of posting.
      messages = _client.RunCycle(SavedVariables(guild, version: 9));
      Assert.Contains(StringResource.MsgLatestVersionRequired, messages);
      Assert.DoesNotContain(StringResource.MsgPostingTrade, messages);
      Assert.Equal(postCount, _client.Server.PostSizes.Count);
    }

    [Fact]
    public void SkipsAGuildWhoseNameTheServerRefuses()
    {
      var time = _client.NextTime();
      // A guild named by a single space comes first, and each guild has one entry.
      var guilds = AutoRecorded(AutoGuild(" ", null, time, Listings("@Alice", Entry(1, 1, 1, time))),
        AutoGuild("Named Guild", null, time, Listings("@Alice", Entry(2, 1, 1, time))));

      var messages = _client.RunCycle(SavedVariables(guilds));

      // The refused name yields the unknown-error message, yet the cycle goes on and posts the
      // other guild's single entry.
      Assert.Contains(StringResource.MsgUnknownError, messages);
      Assert.Equal(1, _client.Server.PostSizes.Last());
      Assert.Single(EntriesOf("Named Guild"));
    }

    [Fact]
    public void SendsAKioskLocationOnceAndAgainWhenItChanges()
    {
      var time = _client.NextTime();

      // A guild with no listings still sends its kiosk location.
      _client.RunCycle(SavedVariables(AutoRecorded(AutoGuild("Kiosk Guild", 5, time, ""))));
      var guildID = _client.Server.GuildIDs["Kiosk Guild"];
      Assert.Equal(5, _client.Server.KioskLocations[guildID]);

      var messages = _client.RunCycle(SavedVariables(AutoRecorded(AutoGuild("Kiosk Guild", 5, time + 1, ""))));
      // The unchanged location 5 is not sent again; changing it to 7 below sends it.
      Assert.DoesNotContain(StringResource.MsgUpdatingKioskLocation, messages);

      messages = _client.RunCycle(SavedVariables(AutoRecorded(AutoGuild("Kiosk Guild", 7, time + 2, ""))));
      Assert.Contains(StringResource.MsgUpdateKioskLocationSuccessful, messages);
      Assert.Equal(7, _client.Server.KioskLocations[guildID]);
    }

    [Fact]
    public void ReportsAndLogsAServerThatIsDown()
    {
      // Stopped so the cycle's request fails, and restarted in finally so later tests on the
      // shared fixture can still post.
      _client.Server.Stop();
      try
      {
        var messages = _client.RunCycle(SavedVariables(""));

        Assert.Contains(StringResource.ErrorCantConnectToServer, messages);
        // ErrorLog resolves against the current directory, which the fixture set to the Client
        // folder.
        Assert.Contains("WebException", string.Concat(Directory.GetFiles("ErrorLog").Select(File.ReadAllText)));
      }
      finally
      {
        _client.Server.Start();
      }
    }

    [Fact]
    public void StopsSendingTheBearerTokenOnceItIsCleared()
    {
      try
      {
        // The surrounding spaces are trimmed, as the expected header shows.
        Web.HTTPService.BearerToken = " token ";
        _client.RunCycle(SavedVariables(""));
        Assert.Equal("Bearer token", _client.Server.Authorization);

        Web.HTTPService.BearerToken = null;
        _client.RunCycle(SavedVariables(""));
        // Once the token is null, no Authorization header reaches the server.
        Assert.Null(_client.Server.Authorization);
      }
      finally
      {
        Web.HTTPService.BearerToken = null;
      }
    }

    [Fact]
    public void ReadsTheServerRegionOfTheFirstAccountThatNamesOne()
    {
      var original = File.ReadAllText(_client.SavedVariablesPath);
      try
      {
        // @A names no region, so @B, the first account that does, decides.
        File.WriteAllText(_client.SavedVariablesPath, "Vars = { [\"Default\"] = { [\"@A\"] = { [\"$AccountWide\"] = { }, }, "
          + "[\"@B\"] = { [\"$AccountWide\"] = { [\"ServerRegion\"] = \"EU\", }, }, }, }");
        Assert.Equal(ServerRegion.EU, Util.GetServerRegion());

        File.WriteAllText(_client.SavedVariablesPath, "Vars = { [\"Default\"] = { [\"@A\"] = { [\"$AccountWide\"] = { }, }, }, }");
        Assert.Equal(ServerRegion.Unknown, Util.GetServerRegion());
      }
      finally
      {
        // Restored so that later cycles read the saved variables the tests wrote.
        File.WriteAllText(_client.SavedVariablesPath, original);
      }
    }
  }
}
