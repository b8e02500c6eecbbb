/*
 * Extends a request result with client, addon and price table version values.
 */
using System;

namespace ESOTradeDesktop.JsonModels
{
	public class GetClientVersionResult : RequestResult
	{
		public String ClientVersion {get;set;}
		public String AddonVersion {get;set;}
		public int PriceTableVersion {get;set;}
	}
}
