/*
 * Requirements of a master writ plus its voucher count; every field is nullable, so an unset
 * requirement reads as null rather than zero.
 */
namespace ESOTradeDesktop.LuaModels
{
    public class MasterWritInfoLuaModel
    {
        public int? RequiredItemID { get; set; }
        public int? RequiredQualityID { get; set; }
        public int? RequiredTraitID { get; set; }
        public int? RequiredSetID { get; set; }
        public int? RequiredStyleID { get; set; }
        public int?[] RequiredPotionEffectIDs { get; set; }
        public int? NumVoucher { get; set; }
    }
}
