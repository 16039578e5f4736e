/*
 * Immutable description of one unit: the ID used in format strings, the display suffix, the NCS
 * display text, and whether it is the measurement's invariant unit.
 */
namespace Torrimex.Navsuite.Common.UnitConversion
{
  [System.Reflection.Obfuscation(Feature = "renaming")]
  public struct UnitDefinition
  {
    public readonly string UnitID;
    public readonly string DisplayUnit;
    public readonly string NCSDisplayUnit;
    public readonly bool IsUnitInvariant;

    /// <summary>
    /// Units built with three arguments are not invariant.
    /// </summary>
    public UnitDefinition(string UnitID, string DisplayUnit, string NCSDisplayUnit)
    {
      this.UnitID = UnitID;
      this.DisplayUnit = DisplayUnit;
      this.NCSDisplayUnit = NCSDisplayUnit;
      this.IsUnitInvariant = false;
    }

    public UnitDefinition(string UnitID, string DisplayUnit, string NCSDisplayUnit, bool IsUnitInvariant): this(UnitID, DisplayUnit, NCSDisplayUnit)
    {
      this.IsUnitInvariant = IsUnitInvariant;
    }
  }
}
