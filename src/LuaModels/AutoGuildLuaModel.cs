/*
 * Auto-recorded listings for one guild, as string-keyed entry lists, plus kiosk location and last
 * update.
 */
using System.Collections.Generic;

namespace ESOTradeDesktop.LuaModels
{
    public class AutoGuildLuaModel
    {
        public Dictionary<string, List<AutoListEntryLuaModel>> PlayerListings { get; set; }
        public int? KioskLocationID { get; set; }
        public long LastUpdate { get; set; }
    }
}
