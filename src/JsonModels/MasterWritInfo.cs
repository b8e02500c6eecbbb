/*
 * Holds the optional requirements of a master writ item as a data contract, copied from a
 * MasterWritInfoLuaModel. Fields left null are left out when serialized. IsEmpty and
 * IsWritInfoEqual treat a null potion effect array and an empty one alike, and the constructor
 * sorts the effects so that their order in the source does not matter.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ESOTradeDesktop.LuaModels;

namespace ESOTradeDesktop.JsonModels
{
	[DataContract]
	public class MasterWritInfo
	{
		[DataMember(EmitDefaultValue=false)]
		public int? RequiredItemID {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int? RequiredQualityID {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int? RequiredTraitID {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int? RequiredSetID {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int? RequiredStyleID {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int?[] RequiredPotionEffectIDs {get; set;}
		[DataMember(EmitDefaultValue=false)]
		public int? NumVoucher {get; set;}
		
		public MasterWritInfo()
		{
			
		}
		
		public MasterWritInfo(MasterWritInfoLuaModel luaModel)
		{
			RequiredItemID = luaModel.RequiredItemID;
			RequiredQualityID = luaModel.RequiredQualityID;
			RequiredTraitID = luaModel.RequiredTraitID;
			RequiredSetID = luaModel.RequiredSetID;
			RequiredStyleID = luaModel.RequiredStyleID;
			RequiredPotionEffectIDs = luaModel.RequiredPotionEffectIDs;
			NumVoucher = luaModel.NumVoucher;
			// Sorting lets IsWritInfoEqual use the ordered SequenceEqual: effects [5, 2] and [2,
			// 5] both become [2, 5] when they pass through this constructor.
			if(RequiredPotionEffectIDs != null) Array.Sort(RequiredPotionEffectIDs);
		}
		
		public bool IsEmpty
		{ 
			get
			{
				return RequiredItemID == null && 
					(RequiredPotionEffectIDs == null || RequiredPotionEffectIDs.Length == 0) &&
					RequiredQualityID == null &&
					RequiredSetID == null &&
					RequiredStyleID == null &&
					RequiredTraitID == null &&
					NumVoucher == null;
			}
		}
		
		public bool IsWritInfoEqual(MasterWritInfo other)
		{
			var equal = (other.RequiredItemID == this.RequiredItemID &&
						other.RequiredQualityID == this.RequiredQualityID &&
						other.RequiredTraitID == this.RequiredTraitID &&
						other.RequiredSetID == this.RequiredSetID &&
						other.RequiredStyleID == this.RequiredStyleID &&
						other.NumVoucher == this.NumVoucher);
			// When both arrays are present, they must match element by element in order.
			if(other.RequiredPotionEffectIDs != null && this.RequiredPotionEffectIDs != null )
			{
				equal = equal && other.RequiredPotionEffectIDs.SequenceEqual(this.RequiredPotionEffectIDs);
			}
			else if (other.RequiredPotionEffectIDs != null && other.RequiredPotionEffectIDs.Length > 0 ||
				this.RequiredPotionEffectIDs != null && this.RequiredPotionEffectIDs.Length > 0)
			{
				// Reached when one side is null and the other has elements; null against an empty
				// array leaves equal unchanged.
				equal = false;
			}
			return equal;
		}
	}
}
