using System.Runtime.Serialization;
using ESOTradeDesktop.LuaModels;

namespace ESOTradeDesktop.JsonModels
{
    [DataContract]
	public class ESOTradeAsset
	{
		[DataMember]
		public ESOItem Item {get;set;}
		[DataMember]
		public int Amount {get;set;}
		[DataMember]
		public int TotalPrice {get;set;}
		
		public ESOTradeAsset()
		{
			
		}
		
		// TradeAssetLuaModel is only the lua model for the tradable asset, not the full entry.
		// This means that data such as discover time, guild, expire time, etc are not parsed here.
		public ESOTradeAsset(TradeAssetLuaModel luaModel)
		{
			// Item fields come from the same Lua node as the amount and price.
			Item = new ESOItem(luaModel);
			Amount = luaModel.Amount;
			TotalPrice = luaModel.TotalPrice;
		}
		
		/// <summary>
		/// Same item UID plus same amount and total price; a relisted stack at a new price counts
		/// as a different asset.
		/// </summary>
		public bool IsAssetEqual(ESOTradeAsset other)
		{
			return (this.Item.IsItemEqual(other.Item) && other.Amount == this.Amount && other.TotalPrice == this.TotalPrice);
		}
    }
}
