/*
 * Account-wide state: settings, server region, version, client culture, and separate trade data
 * for the NA and EU servers.
 */
namespace ESOTradeDesktop.LuaModels
{
    public class AccountWideLuaModel
    {
        public AccountWideLuaModel()
        {
            // Region stays Unknown until another value is assigned.
            ServerRegion = ServerRegion.Unknown;
        }
        public SettingsLuaModel Settings { get; set; }
        public ServerRegion ServerRegion { get; set; }
        public int ActualVersion { get; set; }
        public string ClientCulture { get; set; }
        public DataLuaModel NAData { get; set; }
        public DataLuaModel EUData { get; set; }
    }
}
