/*
 * Holds one account's data, stored under the Lua key $AccountWide.
 */
namespace ESOTradeDesktop.LuaModels
{
    public class AccountLuaModel
    {
        [Lua.LuaMember(Name = "$AccountWide")]
        public AccountWideLuaModel AccountWide { get; set; }
    }
}
