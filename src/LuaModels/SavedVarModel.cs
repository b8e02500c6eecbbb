/*
 * Root of the Lua data: account models keyed by string under Default.
 */
using System.Collections.Generic;

namespace ESOTradeDesktop.LuaModels
{
    public class SavedVarModel
    {
        public Dictionary<string, AccountLuaModel> Default { get; set; }
    }
}
