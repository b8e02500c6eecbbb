/*
 * A trade listing that also carries expiry and discovery times.
 */
namespace ESOTradeDesktop.LuaModels
{
    public class AutoListEntryLuaModel : TradeAssetLuaModel
    {
        public long ExpireTime { get; set; }
        public long DiscoverTime { get; set; }
    }
}
