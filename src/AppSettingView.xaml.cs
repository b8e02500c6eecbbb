using System.Windows;

namespace ESOTradeDesktop
{
  /// <summary>
  /// Settings dialog: Save writes the edits through AppSettingViewModel.SaveSetting, Cancel drops
  /// them.
  /// </summary>
  public partial class AppSettingView : Window
  {
    public AppSettingView()
    {
      InitializeComponent();
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      ((AppSettingViewModel)DataContext).SaveSetting();
      Close();
    }
  }
}
