using System.Reflection;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  /// <summary>
  /// Decoded flags from the extension part of the format string
  /// </summary>
  [Obfuscation(Feature = "renaming")]
  public struct FmtFlags
  {
    public bool IsValid;
    public int UnitID;
    public bool ShowUnit;
    public string RawFormat;
  }
}
