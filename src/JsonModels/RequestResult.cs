/*
 * Base result for server requests, made of a success flag and an error code.
 */
namespace ESOTradeDesktop.JsonModels
{
	public class RequestResult
	{
		public bool IsSuccess {get;set;}
		public ErrorCodes Code {get;set;}
	}
}
