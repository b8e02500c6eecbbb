/*
 * Starts the main window. Startup first requires the user agreement, then runs first-launch setup
 * and builds a tray icon that can restore or close the window. It may also launch the game.
 * Minimizing the window hides it, and closing it asks the shared TTCCmd instance to stop.
 */
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using ESOTradeDesktop.Properties;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using ESOTradeDesktop.Resources;
using System;
using System.Diagnostics;
using Environment = System.Environment;

namespace ESOTradeDesktop
{
    /// <summary>
    /// MainWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindowView : Window
    {
        public MainWindowView()
        {
            if (!Settings.Default.HasAgreedToAgreement)
            {
                var agreementView = new AgreementView();
                agreementView.ShowDialog();
                // AgreementView is expected to set the flag; if it is still false once the dialog
                // closes, the process exits with code 0.
                if (!Settings.Default.HasAgreedToAgreement)
                    Environment.Exit(0);
            }

            // Saving the cleared flag right away means the warning and shortcut creation happen
            // only on the first run.
            if (Settings.Default.IsFirstExecute)
            {
                MessageBox.Show(StringResource.MsgUpdateNotRealTime, string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Settings.Default.IsFirstExecute = false;
                Settings.Default.Save();
                Util.CreateShortCut(Environment.SpecialFolder.Desktop);
            }
            InitializeComponent();

            // Client.ico is a relative path, so it is resolved against the current working
            // directory.
            var notifyIcon = new NotifyIcon() { Icon = new System.Drawing.Icon("Client.ico"), Visible = true };

            // Double-clicking the tray icon brings back a hidden or minimized window.
            notifyIcon.DoubleClick += (sender, args) =>
            {
                Show();
                WindowState = WindowState.Normal;
            };

            var exitButton = new MenuItem();
            exitButton.Text = StringResource.Exit;
            // Exit closes the window, which fires the Closed handler below and removes the tray
            // icon.
            exitButton.Click += (sender, args) => { Close(); };

            notifyIcon.ContextMenu = new ContextMenu();
            notifyIcon.ContextMenu.MenuItems.Add(exitButton);
            // When the window closes, the icon leaves the tray and its handle is freed.
            Closed += (sender, args) => { notifyIcon.Icon.Dispose(); notifyIcon.Dispose(); };

            // An exact Silent argument starts the window hidden, leaving only the tray icon.
            if (Environment.GetCommandLineArgs().Contains("Silent"))
                Hide();

            // Only StartESO launches the game. A failed launch is shown and logged, and startup
            // carries on.
            if (Settings.Default.AutoStartMethod == (int)AutoStartMethod.StartESO)
            {
                try
                {
                    Process.Start(Settings.Default.ESOPath);
                    // Hiding happens only when the launch succeeded, because a throw skips to the
                    // catch.
                    if (Settings.Default.HideAfterAutoStart)
                        Hide();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(StringResource.ErrorUnableToLaunchESO);
                    Util.LogError(ex);
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TTCCmd.Instance.RequestStop();
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // The minimized window leaves the taskbar, and the tray icon's double-click restores
            // it.
            if (WindowState == WindowState.Minimized)
                Hide();
        }
    }
}
