/*
 * Two public fields toggle store entry auto-recording and upload of own entries.
 */
namespace ESOTradeDesktop.LuaModels
{
    public class SettingsLuaModel
    {
        public bool EnableAutoRecordStoreEntries;
        public bool EnableSelfEntriesUpload;
    }
}
