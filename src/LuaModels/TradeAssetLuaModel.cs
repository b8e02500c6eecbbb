/*
 * An item together with the amount and total price of a trade.
 */
namespace ESOTradeDesktop.LuaModels
{
    public class TradeAssetLuaModel : ItemLuaModel
    {
        public int Amount { get; set; }
        public int TotalPrice { get; set; }
    }
}
