/*
 * Stores one immutable console log entry, stamps its creation time as a short local time string,
 * and maps its MessageType to a display brush for binding.
 */
using System;
using System.Windows.Media;

namespace ESOTradeDesktop
{
  public class ConsoleMessage
  {
    public string Text { get; private set; }

    public MessageType MessageType { get; private set; }

    public string Time { get; private set; }

    public ConsoleMessage(string text, MessageType type)
    {
      this.Text = text;
      this.MessageType = type;
      this.Time = DateTime.Now.ToShortTimeString();
    }

    /// <summary>
    /// The brush is recomputed on every read, so it always matches MessageType and needs no change
    /// notification.
    /// </summary>
    public SolidColorBrush Color
    {
      get
      {
        switch (this.MessageType)
        {
          case MessageType.Success:
            return Brushes.ForestGreen;
          case MessageType.Warning:
            return Brushes.Orange;
          case MessageType.Error:
            return Brushes.Red;
          default:
            // Normal and any other message type fall back to this colour.
            return Brushes.WhiteSmoke;
        }
      }
    }
  }
}
