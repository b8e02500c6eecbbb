/*
 * Declares shared enums for auto-start mode, server region, message type and numbered server error
 * codes.
 */
namespace ESOTradeDesktop
{
    public enum AutoStartMethod { None, StartWithWindows, StartESO }
    public enum ServerRegion { NA, EU, Unknown}
    public enum MessageType { Normal, Warning, Error, Success }
    public enum ErrorCodes
    {
        GameUIDNotSet = 1001,
        UnregisteredItem = 1002,
        TradeLimitReached = 1003,
        PostTradeDenied = 1004
    }
}
