/*
 * Turns parsed guild store Lua data into serializable trade entries, each wrapping an
 * ESOTradeAsset with guild, kiosk, player and time data. Automatic scans are keyed by player name.
 * The player's own listings take their discover and expiry times from the last full scan. Entries
 * count as equal when the guild and the asset match.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using ESOTradeDesktop.LuaModels;

namespace ESOTradeDesktop.JsonModels
{
    [DataContract]
	public class ESOTradeEntry
	{
		/// <summary>
		/// ID has no DataMember attribute, so it is left out of serialization.
		/// </summary>
		public long? ID {get; set;}
		[DataMember]
		public ESOTradeAsset TradeAsset {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public string GuildName {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int? GuildKioskLocationID {get; set;}
		[DataMember]
		public long DiscoverUnixTime {get; set;}
		[DataMember]
		public long ExpireUnixTime {get; set;}
		[DataMember]
		public string PlayerID {get; private set;}
		[DataMember]
		public int? GuildID {get; set;}
		
		public ESOTradeEntry()
		{
			// Empty
		}
		
		protected ESOTradeEntry(TradeAssetLuaModel tradeAssetLuaModel, string playerID, int guildID, int? guildKioskLocationID, long discoverTime, long expireTime)
		{
			TradeAsset = new ESOTradeAsset(tradeAssetLuaModel);
			GuildID = guildID;
			GuildKioskLocationID = guildKioskLocationID;
			DiscoverUnixTime = discoverTime;
			ExpireUnixTime = expireTime;
			PlayerID = playerID;
		}
	
		public bool IsEntryEqual(ESOTradeEntry other)
		{
			// Discover and expire times, player and kiosk are not compared, so the same listing
			// found at different times still matches.
			return this.GuildID == other.GuildID && this.TradeAsset.IsAssetEqual(other.TradeAsset);
		}
		
		// Parse lua into ESOTradeEntry objects
		public static IEnumerable<ESOTradeEntry> ParseFromAutoLua(AutoGuildLuaModel autoGuildLuaNode, int guildID)
		{
			var entryList = new List<ESOTradeEntry>();
			foreach(var playerName in autoGuildLuaNode.PlayerListings.Keys)
			{
				foreach(var entryNode in autoGuildLuaNode.PlayerListings[playerName])
				{
					var entry = new ESOTradeEntry(entryNode, playerName, guildID, autoGuildLuaNode.KioskLocationID, entryNode.DiscoverTime, entryNode.ExpireTime);
					entryList.Add(entry);
				}
			}
			return entryList;
        }

		// Parse lua into ESOTradeEntry objects
		public static IEnumerable<ESOTradeEntry> ParseFromSelfLua(SelfGuildLuaModel luaModel, string playerID, int guildID)
		{
			var entryList = new List<ESOTradeEntry>();
			foreach(var entryNode in luaModel.Entries)
			{
				var lastScan = luaModel.LastFullScan;
				// Expiry is the last full scan plus 604800 seconds (7 × 86400); for example, a
				// scan at 1000000 gives 1604800. Every entry from one model shares these two
				// times.
				var entry = new ESOTradeEntry(entryNode, playerID, guildID, luaModel.KioskLocationID, lastScan, lastScan+604800); // +1 Week (Intentionally ignoring leap seconds.)
				entryList.Add(entry);
			}
			return entryList;
        }
    }
}
