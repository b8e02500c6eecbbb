/*
 * Holds one tradable item as a JSON data contract, copied field by field from a
 * TradeAssetLuaModel. Potion effect IDs are sorted during the copy, so their order does not depend
 * on the source order. Two items count as equal on UID alone.
 */
using System;
using System.Runtime.Serialization;

using ESOTradeDesktop.LuaModels;

namespace ESOTradeDesktop.JsonModels
{
    [DataContract]
	public class ESOItem
	{
		/// <summary>
		/// Name has no DataMember attribute, so it is not serialized.
		/// </summary>
		public string Name {get;set;}
		[DataMember]
		public string ItemLink {get;set;}
		[DataMember]
		public int? ID {get;set;}
		[DataMember]
		public long UID {get;set;}
		[DataMember]
		public int QualityID {get;set;}
		[DataMember(EmitDefaultValue=false)]
		public int? Category2IDOverWrite {get;set;}
		[DataMember(EmitDefaultValue=false)]
		public int? TraitID {get;set;}
		[DataMember(EmitDefaultValue=false)]
		public int?[] PotionEffectIDs {get;set;}
		[DataMember(EmitDefaultValue=false)]
		public MasterWritInfo MasterWritInfo {get;set;}
		[DataMember]
		public int LevelTotal {get;set;}
		
		public ESOItem()
		{
			// Empty default constructor
		}
		
		public ESOItem(TradeAssetLuaModel luaModel)
		{
			ItemLink = luaModel.ItemLink;
			Name = luaModel.Name;
			ID = luaModel.ID;
			UID = luaModel.UID;
			QualityID = luaModel.QualityID;
			Category2IDOverWrite = luaModel.Category2IDOverWrite;
			TraitID = luaModel.TraitID;
			LevelTotal = luaModel.Level;
			PotionEffectIDs = luaModel.PotionEffects;
			if(PotionEffectIDs != null) Array.Sort(PotionEffectIDs);
			
			if(luaModel.MasterWritInfo != null)
				MasterWritInfo = new MasterWritInfo(luaModel.MasterWritInfo);
		}
		
		/// <summary>
		/// Compares only UID, so quality, level and trait are ignored; throws if other is null.
		/// </summary>
		public bool IsItemEqual(ESOItem other)
		{
			return (UID == other.UID);
		}
    }
}
