/*
 * Extends a request result with the guild ID it returned.
 */
namespace ESOTradeDesktop.JsonModels
{
	public class GetGuildIDResult : RequestResult
	{
		public int GuildID {get;set;}
	}
}
