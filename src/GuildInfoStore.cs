/*
 * Tracks the newest kiosk location reported for each guild and which guilds have changed since the
 * last read. RecordKioskLocationID keeps the newest entry by timestamp, and
 * GetAndResetUpdatedGuilds returns the changed entries and clears the change set.
 */
using ESOTradeDesktop.Log;
using System;
using System.Collections.Generic;

namespace ESOTradeDesktop
{
  public class GuildInfoStore
  {
    /// <summary>
    /// Maps each guild ID to its latest pair of kiosk location ID and timestamp; a null location ID
    /// is stored like any other value.
    /// </summary>
    Dictionary<int, Tuple<int?, long>> _guildIDKioskLocationIDDict;

    HashSet<int> _updatedGuilds;

    public GuildInfoStore()
    {
      _guildIDKioskLocationIDDict = new Dictionary<int, Tuple<int?, long>>();
      _updatedGuilds = new HashSet<int>();
    }

    /// <summary>
    /// Add unique kiosk location id to dictionary that have latest timestamp.
    /// </summary>
    /// <param name="guildID"></param>
    /// <param name="kioskLocationID"></param>
    /// <param name="timestamp"></param>
    public void RecordKioskLocationID(int guildID, int? kioskLocationID, long timestamp)
    {
      if (!_guildIDKioskLocationIDDict.ContainsKey(guildID))
      {
        _guildIDKioskLocationIDDict.Add(guildID, Tuple.Create(kioskLocationID, timestamp));
        _updatedGuilds.Add(guildID);
      }
      else
      {
        var previous = _guildIDKioskLocationIDDict[guildID];
        var previousID = previous.Item1;
        var previousTimestamp = previous.Item2;

        // Equal or older timestamps are ignored. For example, after (7, 200), a report of (8, 150)
        // is dropped, while (7, 300) only refreshes the timestamp and does not mark the guild as
        // updated.
        if (timestamp > previousTimestamp)
        {
          if (previousID != kioskLocationID)
          {
            _updatedGuilds.Add(guildID);
          }
          _guildIDKioskLocationIDDict[guildID] = Tuple.Create(kioskLocationID, timestamp);
        }
      }
    }

    public Dictionary<int, Tuple<int?, long>> GetAndResetUpdatedGuilds()
    {
      var result = new Dictionary<int, Tuple<int?, long>>();

      foreach (var k in _updatedGuilds)
      {
        // Each marked guild's current pair is read here, so a guild updated several times appears
        // once, with its newest value.
        result.Add(k, _guildIDKioskLocationIDDict[k]);
      }

      _updatedGuilds.Clear();

      return result;
    }
  }
}
