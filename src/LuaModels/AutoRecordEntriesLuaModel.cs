/*
 * Holds auto-recorded guild data in a dictionary keyed by string.
 */
using System.Collections.Generic;

namespace ESOTradeDesktop.LuaModels
{
    public class AutoRecordEntriesLuaModel
    {
        public Dictionary<string, AutoGuildLuaModel> Guilds { get; set; }
    }
}
