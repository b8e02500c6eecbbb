/*
 * Binds the main window's state to the UI. It subscribes to the TTCCmd singleton's events and
 * turns them into status text, a busy indicator, a last-sync time and a capped list of console
 * messages. Messages buffered before construction are replayed first. New messages are then
 * appended under a shared lock, so they can arrive from threads other than the UI thread. Commands
 * copy the selected message, open the help page and open the settings dialog.
 */
using ESOTradeDesktop.JsonModels;
using ESOTradeDesktop.Log;
using ESOTradeDesktop.WPF.MVVM;
using ESOTradeDesktop.Web;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;

namespace ESOTradeDesktop
{
  class MainWindowViewModel : ViewModelBase
  {
    public ObservableCollection<ConsoleMessage> ConsoleMessages { get; private set; }
    public ConsoleMessage SelectedConsoleMessage { get; set; }

    public RelayCommand CopyConsoleMessageCommand { get; private set; }
    public RelayCommand ViewHelpCommand { get; private set; }
    public RelayCommand LoginCommand { get; private set; }
    public RelayCommand LogoutCommand { get; private set; }
    public RelayCommand OpenSettingCommand { get; private set; }

    /// <summary>
    /// Every change to ConsoleMessages must happen inside this lock, which WPF also takes when it
    /// reads the collection for binding.
    /// </summary>
    private object _consoleMessagesLock;

    public MainWindowViewModel()
      : base()
    {
      ConsoleMessages = new ObservableCollection<ConsoleMessage>();
      _consoleMessagesLock = new object();
      BindingOperations.EnableCollectionSynchronization(
        ConsoleMessages, _consoleMessagesLock);

      CopyConsoleMessageCommand = new RelayCommand(
        (param) =>
        {
          CopySelectedConsoleMessage();
        },
        (param) =>
        {
          // Disables copying while nothing is selected, so CopySelectedConsoleMessage never reads
          // a null selection through this command.
          return SelectedConsoleMessage != null;
        });

      ViewHelpCommand = new RelayCommand(
        (param) =>
        {
          ShowWebPage(new Uri("http://market-prices.example/help/"));
        });

      OpenSettingCommand = new RelayCommand(
        (param) =>
        {
          OpenSetting();
        });

      // The replay is not trimmed here; the list is capped only when AppendConsoleMessage runs.
      var buffer = TTCCmd.Instance.ReadBuffer();
      if (buffer != null)
      {
        lock (_consoleMessagesLock)
        {
          foreach (var msg in buffer)
          {
            ConsoleMessages.Add(msg);
          }
        }
      }

      TTCCmd.Instance.DataSynced += OnDataSynced;
      TTCCmd.Instance.IsBusyChanged += OnIsBusyChanged;
      TTCCmd.Instance.StatusChanged += OnStatusChanged;
      TTCCmd.Instance.MessageReceived += OnMessageReceived;
    }

    private string _statusText;
    public string StatusText
    {
      get
      {
        return _statusText;
      }
      set
      {
        _statusText = value;
        OnPropertyChanged("StatusText");
      }
    }

    private void OnStatusChanged(object sender, string e)
    {
      this.StatusText = e;
    }


    private string _lastSyncTimeString;

    public string LastSyncTimeString
    {
      get
      {
        return _lastSyncTimeString;
      }
      set
      {
        _lastSyncTimeString = value;
        OnPropertyChanged("LastSyncTimeString");
      }
    }

    private bool _progressBarIsIndeterminate;

    public bool ProgressBarIsIndeterminate
    {
      get
      {
        return _progressBarIsIndeterminate;
      }
      set
      {
        _progressBarIsIndeterminate = value;
        OnPropertyChanged("ProgressBarIsIndeterminate");
      }
    }

    private void OnIsBusyChanged(object sender, bool e)
    {
      ProgressBarIsIndeterminate = e;
    }

    private void OnDataSynced(object sender, DateTime e)
    {
      // The time shown is the local clock when the event is handled; the DateTime argument is not
      // used.
      LastSyncTimeString = DateTime.Now.ToShortTimeString();
    }

    private void OnMessageReceived(object sender, ConsoleMessage e)
    {
      AppendConsoleMessage(e);
    }

    private void AppendConsoleMessage(ConsoleMessage msg)
    {
      lock (_consoleMessagesLock)
      {
        ConsoleMessages.Add(msg);
        // Oldest entries are dropped first. With a limit of 100, the 101st append removes index 0
        // and leaves 100.
        while (ConsoleMessages.Count > Constants.MessageListMaxCount)
        {
          ConsoleMessages.RemoveAt(0);
        }
      }
    }
    
    private void ShowWebPage(Uri uri)
    {
      // The URI string goes to the shell, which opens it with the default handler for its scheme.
      Process.Start(uri.ToString());
    }

    private void OpenSetting()
    {
      // Blocks until the settings window closes.
      new AppSettingView().ShowDialog();
    }

    private void CopySelectedConsoleMessage()
    {
      Clipboard.SetText(SelectedConsoleMessage.Text);
    }
  }
}
