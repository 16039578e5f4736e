namespace Torrimex.Navsuite.Common.UnitConversion
{
  // Members are the unit IDs of the formatter that measures each, in its table's order.
  public enum DepthUnits { NauticalMiles, Miles, Kilometers, Meters, Feet, Fathoms, Yards }
  public enum DistanceUnitsLarge { NauticalMiles, Miles, Kilometers, Meters, Feet, Fathoms, Yards }
  public enum DistanceUnitsSmall { NauticalMiles, Miles, Kilometers, Meters, Feet, Fathoms, Yards }
  public enum LiquidVolumeUnits { GallonsImp, GallonsUS, Liters }
  public enum PressureUnits { Bar, hPa, Psi, Pascal }
  public enum SpeedUnits { mps, Knots, MPH, KPH }
  public enum TemperatureUnits { DegC, DegF, DegK }
}
