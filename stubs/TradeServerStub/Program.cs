// Starts the stand-in for the trade-price web service (see TradeServer.cs) until Enter is pressed.
using System;

namespace TradeServerStub
{
  public static class Program
  {
    /// <summary>
    /// Arguments: prefix (http://127.0.0.1:8080/), client version, price-table version, price-table
    /// folder.
    /// </summary>
    public static void Main(string[] args)
    {
      var server = new TradeServer(args[0], args[1], int.Parse(args[2]), args[3]);
      server.Start();
      Console.WriteLine("Serving {0}; press Enter to stop.", args[0]);
      Console.ReadLine();
      server.Stop();
    }
  }
}
