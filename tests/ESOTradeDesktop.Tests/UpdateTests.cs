using ESOTradeDesktop.Resources;
using System.IO;
using Xunit;
using static ESOTradeDesktop.Tests.ClientFolder;

namespace ESOTradeDesktop.Tests
{
  [Collection("Client")]
  public class UpdateTests
  {
    private readonly ClientFolder _client;

    public UpdateTests(ClientFolder client)
    {
      _client = client;
    }

    [Fact]
    public void ReplacesAnOlderPriceTableOnce()
    {
      // An old price table and a stray look-up table, which the update is expected to replace and
      // remove.
      File.WriteAllText(Constants.PriceTablePath, "old");
      File.WriteAllText(Path.Combine(Constants.AddonDirectory, "ItemLookUpTable_XX.lua"), "stale");
      File.WriteAllText(Path.Combine(_client.PriceTableDirectory, "PriceTable.lua"), "new");
      File.WriteAllText(Path.Combine(_client.PriceTableDirectory, "ItemLookUpTable_EN.lua"), "look-up");
      _client.Server.PriceTableVersion = Properties.Settings.Default.PriceTableVersion + 1;

      var messages = _client.RunCycle(SavedVariables(""));

      Assert.Contains(StringResource.MsgUpdateItemPriceSuccess, messages);
      Assert.Equal("new", File.ReadAllText(Constants.PriceTablePath));
      Assert.Equal("look-up", File.ReadAllText(Path.Combine(Constants.AddonDirectory, "ItemLookUpTable_EN.lua")));
      // The stale XX look-up table is gone after the update.
      Assert.False(File.Exists(Path.Combine(Constants.AddonDirectory, "ItemLookUpTable_XX.lua")));

      messages = _client.RunCycle(SavedVariables(""));
      // The stored version now matches the server's, so the second cycle skips the download.
      Assert.Contains(StringResource.MsgItemPriceNoUpdateNeeded, messages);
      Assert.DoesNotContain(StringResource.MsgUpdatingItemPrice, messages);
    }

    [Fact]
    public void SaysTheUpdaterIsMissingForANewerClient()
    {
      var current = _client.Server.ClientVersion;
      // A client version far above the running one makes the cycle look for an updater, and the
      // test folder holds none.
      _client.Server.ClientVersion = "999.0.0.0";
      try
      {
        var messages = _client.RunCycle(SavedVariables(""));

        Assert.Contains(StringResource.MsgLatestVersionRequired, messages);
        Assert.Contains(StringResource.ErrorUpdaterMissing, messages);
      }
      finally
      {
        _client.Server.ClientVersion = current;
      }
    }
  }
}
