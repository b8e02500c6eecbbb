using System;

namespace ESOTradeDesktop.Lua
{
  /// <summary>
  /// Gives the Lua key that a property or field is read from, where it differs from its name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class LuaMemberAttribute : Attribute
  {
    public string Name { get; set; }
  }
}
