/*
 * One guild's own listings, with kiosk location, last update and last full scan times.
 */
using System.Collections.Generic;
namespace ESOTradeDesktop.LuaModels
{
    public class SelfGuildLuaModel
    {
        public int? KioskLocationID { get; set; }

        public List<TradeAssetLuaModel> Entries { get; set; }

        public long LastUpdate { get; set; }
        public long LastFullScan { get; set; }
    }
}
