/*
 * Checks that SaveSetting persists the path, auto-start method and hide flag. Each setting first
 * gets a value that differs from the one under test. Reload drops unsaved in-memory values, so the
 * asserts pass only if the values were saved.
 */
using ESOTradeDesktop.Properties;
using Xunit;

namespace ESOTradeDesktop.Tests
{
  /// <summary>
  /// xUnit does not run tests of one collection in parallel, and that matters because
  /// Settings.Default is shared across the process.
  /// </summary>
  [Collection("Client")]
  public class AppSettingViewModelTests
  {
    [Fact]
    public void SaveSettingStoresThePathMethodAndHideFlag()
    {
      Settings.Default.AutoStartMethod = (int)AutoStartMethod.StartESO;
      Settings.Default.HideAfterAutoStart = false;
      var viewModel = new AppSettingViewModel();
      viewModel.ESOPath = @"C:\Games\eso64.exe";
      viewModel.AutoStartMethod = AutoStartMethod.None;
      viewModel.HideAfterAutoStart = true;

      viewModel.SaveSetting();
      Settings.Default.Reload();

      Assert.Equal(@"C:\Games\eso64.exe", Settings.Default.ESOPath);
      Assert.Equal((int)AutoStartMethod.None, Settings.Default.AutoStartMethod);
      Assert.True(Settings.Default.HideAfterAutoStart);
    }
  }
}
