/*
 * Parses one fixed saved-variables text into the SavedVarModel tree and checks how values map:
 * string escapes, nil, absent tables, list keys written out of order, and a UID too large for a
 * double. A second test feeds malformed text and checks that the error names the line.
 */
using ESOTradeDesktop.Lua;
using ESOTradeDesktop.LuaModels;
using System;
using Xunit;

namespace ESOTradeDesktop.Tests
{
  public class LuaDeserializerTests
  {
    /// <summary>
    /// The text gives each mapping rule one case: Entries is written [1] before [0], PotionEffects
    /// [2] before [1], and the only PlayerListings element starts at [1].
    /// </summary>
    private const string SavedVariables = @"SavedVars =
{
    [""Default""] =
    {
        [""@Seller""] =
        {
            [""$AccountWide""] =
            {
                [""ActualVersion""] = 12,
                [""ServerRegion""] = ""EU"",
                [""ClientCulture""] = ""say \""hi\""\tback\\slash\065"",
                [""version""] = 1,
                [""Settings""] =
                {
                    [""EnableAutoRecordStoreEntries""] = true,
                    [""EnableSelfEntriesUpload""] = false,
                },
                [""EUData""] =
                {
                    [""Guilds""] =
                    {
                        [""Own Guild""] =
                        {
                            [""KioskLocationID""] = nil,
                            [""LastFullScan""] = 1600000000,
                            [""Entries""] =
                            {
                                [1] = { [""UID""] = ""2"", [""TotalPrice""] = 20, },
                                [0] = { [""UID""] = ""9007199254740993"", [""PotionEffects""] = { [2] = 9, [1] = -3, }, [""TotalPrice""] = 10, },
                            },
                        },
                    },
                    [""AutoRecordEntries""] =
                    {
                        [""Guilds""] =
                        {
                            [""Auto Guild""] =
                            {
                                [""KioskLocationID""] = 34,
                                [""PlayerListings""] = { [""@Bob""] = { [1] = { [""Amount""] = 5, [""DiscoverTime""] = 1.6e9, }, }, },
                            },
                        },
                    },
                },
            },
        },
    },
}
";

    [Fact]
    public void ReadsTheSavedVariablesIntoTheModels()
    {
      var accountWide = LuaDeserializer.Deserialize<SavedVarModel>(SavedVariables).Default["@Seller"].AccountWide;

      Assert.Equal(12, accountWide.ActualVersion);
      Assert.Equal(ServerRegion.EU, accountWide.ServerRegion);
      // The escaped quote, tab and backslash become those characters, and the decimal escape 065
      // becomes A.
      Assert.Equal("say \"hi\"\tback\\slashA", accountWide.ClientCulture);
      Assert.True(accountWide.Settings.EnableAutoRecordStoreEntries);
      // No NAData table is written, so the property stays null rather than empty.
      Assert.Null(accountWide.NAData);
      var ownGuild = accountWide.EUData.Guilds["Own Guild"];
      Assert.Null(ownGuild.KioskLocationID);
      Assert.Equal(1600000000, ownGuild.LastFullScan);
      // 9007199254740993 is 2^53 + 1, which a double cannot hold exactly, so the quoted UID has to
      // be parsed straight to a long.
      Assert.Equal(9007199254740993, ownGuild.Entries[0].UID);
      // Elements come out in ascending key order whatever their written order: keys 1 and 2 give
      // -3 then 9, and Entries keys 0 and 1 put the [0] element at index 0.
      Assert.Equal(new int?[] { -3, 9 }, ownGuild.Entries[0].PotionEffects);
      Assert.Equal(20, ownGuild.Entries[1].TotalPrice);
      var listing = accountWide.EUData.AutoRecordEntries.Guilds["Auto Guild"].PlayerListings["@Bob"][0];
      Assert.Equal(5, listing.Amount);
      // The exponent form 1.6e9 still lands in the field as 1600000000.
      Assert.Equal(1600000000, listing.DiscoverTime);
    }

    [Fact]
    public void SaysWhereTheTextIsMalformed()
    {
      var exception = Assert.Throws<FormatException>(() =>
      {
        LuaDeserializer.Deserialize<SavedVarModel>("Vars =\n{\n  [\"Default\"] = { [\"@A\"] = tru, },\n}");
      });

      // The bad token tru sits on the third line of the text, counting from 1.
      Assert.Contains("line 3", exception.Message);
    }
  }
}
