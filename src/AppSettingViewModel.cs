/*
 * Holds the state of the settings form. The constructor copies the persisted ESOPath,
 * AutoStartMethod and HideAfterAutoStart values into properties. The browse command can replace
 * ESOPath from a file picker, and SaveSetting writes everything back and syncs the Startup-folder
 * shortcut. Edits stay in memory until SaveSetting runs.
 */
using Microsoft.Win32;
using System;
using ESOTradeDesktop.WPF.MVVM;
using System.Windows;
using System.Windows.Interop;

namespace ESOTradeDesktop
{
  public class AppSettingViewModel: ViewModelBase
  {
    public RelayCommand BrowseESOPathCommand { get; private set; }

    public bool HideAfterAutoStart { get; set; }

    private string _esoPath;
    private AutoStartMethod _autoStartMethod;

    public AppSettingViewModel()
      : base()
    {
      ESOPath = Properties.Settings.Default.ESOPath;
      // The stored integer is cast without a range check, so a value that matches no enum member
      // passes through unchanged.
      AutoStartMethod = (AutoStartMethod)Properties.Settings.Default.AutoStartMethod;
      HideAfterAutoStart = Properties.Settings.Default.HideAfterAutoStart;

      BrowseESOPathCommand = new RelayCommand((param) =>
      {
        BrowseESOPath();
      });
    }

    public string ESOPath
    {
      get
      {
        return _esoPath;
      }
      set
      {
        _esoPath = value;
        OnPropertyChanged("ESOPath");
      }
    }

    public AutoStartMethod AutoStartMethod
    {
      get
      {
        return _autoStartMethod;
      }
      set
      {
        _autoStartMethod = value;
        OnPropertyChanged("AutoStartMethod");
      }
    }

    private void BrowseESOPath()
    {
      var openDialog = new OpenFileDialog();
      // With link dereferencing off, picking a shortcut gives the shortcut file's own path rather
      // than its target.
      openDialog.DereferenceLinks = false;
      openDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
      openDialog.Filter = "(*.*)|*.*";
      var result = openDialog.ShowDialog();
      // ShowDialog returns a nullable bool, so cancelling or closing the dialog leaves ESOPath
      // unchanged.
      if (result == true)
      {
        ESOPath = openDialog.FileName;
      }
    }

    public void SaveSetting()
    {
      Properties.Settings.Default.HideAfterAutoStart = HideAfterAutoStart;

      // Each save brings the Startup shortcut in line with the chosen method. It is created with
      // the "Silent" argument when hiding is on, created without it otherwise, and removed for any
      // other method.
      if (AutoStartMethod == AutoStartMethod.StartWithWindows)
      {
        if (HideAfterAutoStart)
          Util.CreateShortCut(Environment.SpecialFolder.Startup, "Silent");
        else
          Util.CreateShortCut(Environment.SpecialFolder.Startup);
      }
      else{
        Util.RemoveShortCut(Environment.SpecialFolder.Startup);
      }

      Properties.Settings.Default.AutoStartMethod = (int)AutoStartMethod;
      Properties.Settings.Default.ESOPath = this.ESOPath;
      // Save persists the values assigned above; without it the changes are lost when the process
      // exits.
      Properties.Settings.Default.Save();
    }
  }
}
