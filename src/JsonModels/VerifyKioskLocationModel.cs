/*
 * Plain data object that pairs a guild ID with an optional kiosk location ID and a timestamp, set
 * through the constructor or the properties.
 */
namespace ESOTradeDesktop.JsonModels
{
	public class VerifyKioskLocationModel
	{
		public int GuildID {get;set;}
		public int? GuildKioskLocationID {get;set;}
		public long Timestamp {get;set;}
		
		public VerifyKioskLocationModel()
		{
			
		}
		
		public VerifyKioskLocationModel(int guildID, int? guildKioskLocationID, long timestamp)
		{
			GuildID = guildID;
			GuildKioskLocationID = guildKioskLocationID;
			Timestamp = timestamp;
		}
	}
}
