using ESOTradeDesktop.Properties;
using System.Windows;

namespace ESOTradeDesktop
{
  /// <summary>
  /// Upgrades the settings of an earlier version and starts the sync engine; StartupUri then opens
  /// the main window, which shows itself unless its constructor hid it.
  /// </summary>
  public partial class App : Application
  {
    protected override void OnStartup(StartupEventArgs e)
    {
      if (Settings.Default.UpgradeRequired)
      {
        Settings.Default.Upgrade();
        Settings.Default.UpgradeRequired = false;
        Settings.Default.Save();
      }

      TTCCmd.Instance.Start();
      base.OnStartup(e);
    }
  }
}
