using ESOTradeDesktop.Properties;
using System.Windows;

namespace ESOTradeDesktop
{
  /// <summary>
  /// First-run dialog: Confirm, enabled once the box is checked, saves the agreement; Cancel
  /// closes without it.
  /// </summary>
  public partial class AgreementView : Window
  {
    public AgreementView()
    {
      InitializeComponent();
    }

    private void Confirm_Click(object sender, RoutedEventArgs e)
    {
      Settings.Default.HasAgreedToAgreement = true;
      Settings.Default.Save();
      Close();
    }
  }
}
