/*
 * Trade data for one server: own guild entries plus auto-recorded guild listings.
 */
using System.Collections.Generic;

namespace ESOTradeDesktop.LuaModels
{
    public class DataLuaModel
    {
        public Dictionary<string, SelfGuildLuaModel> Guilds { get; set; }
        public AutoRecordEntriesLuaModel AutoRecordEntries { get; set; }
    }
}
