using System;

namespace Torrimex.Navsuite.Common.UnitConversion.Constants
{
  /// <summary>
  /// Measurement names, display symbols and the factors that convert the invariant units
  /// (meters, seconds, Pascals, degrees Celsius, liters) into the others.
  /// </summary>
  public static class Conversion
  {
    #region Measurement names

    public const string Angle = "Angle";
    public const string Bearing = "Bearing";
    public const string BearingRel = "BearingRel";
    public const string BearingPortStarboard = "BearingPortStarboard";
    public const string TimeLocal = "TimeLocal";
    public const string DateLocal = "DateLocal";
    public const string UTC = "UTC";
    public const string Latitude = "Latitude";
    public const string Temperature = "Temperature";
    public const string Volume = "Volume";

    #endregion //Measurement names

    #region Symbols

    public const char DegreesSymbol = '°';
    public const char MinutesSymbol = '\'';
    public const char SecondsSymbol = '"';

    public const string North = "N";
    public const string South = "S";
    public const string East = "E";
    public const string West = "W";

    #endregion //Symbols

    #region Factors

    public const double NauticalMilesPerMeter = 1.0 / 1852.0;
    public const double StatuteMilePerMeters = 1.0 / 1609.344;
    public const double KmPerMeter = 0.001;
    public const double FeetPerMeter = 1.0 / 0.3048;
    public const double FathomsPerMeter = 1.0 / 1.8288;
    public const double YardsPerMeter = 1.0 / 0.9144;
    public const double HoursPerSecond = 1.0 / 3600.0;
    public const double BarPerPascal = 1.0e-5;
    public const double HPaPerPascal = 0.01;
    public const double PSIPerPascal = 1.0 / 6894.757293168;
    public const double DegreesFPerDegreeC = 1.8;
    public const double DegreesFOffsetFromDegreeC = 32.0;
    public const double DegreesKOffsetFromDegreeC = 273.15;
    public const double GallonsImpPerLiters = 1.0 / 4.54609;
    public const double GallonsPerUSLiters = 1.0 / 3.785411784;

    #endregion //Factors

    /// <summary>
    /// Time values are seconds since this instant.
    /// </summary>
    public static readonly DateTime UTCTimeDatum = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
  }

  /// <summary>
  /// Each formatter's unit IDs, valued by their index in its unit table.
  /// </summary>
  public enum BearingFmtConsts
  {
    UnitIDDeg = 0,
    UnitIDRad = 1,
    UnitIDDegRel = 2
  }

  public enum TimeFmtConsts
  {
    UnitIDLocal24H = 0,
    UnitIDLocal12H = 1,
    UnitIDLocalDate = 2,
    UnitIDUTC24H = 3,
    UnitIDUTC12H = 4
  }

  public enum TemperatureFmtConsts
  {
    UnitIDDegrees_C = 0,
    UnitIDDegrees_F = 1,
    UnitIDDegrees_K = 2
  }

  public enum VolumeFmtConsts
  {
    UnitIDGallonsImp = 0,
    UnitIDGallonsUs = 1,
    UnitIDLiters = 2
  }

  /// <summary>
  /// Unit 0 (DegMins) renders degrees and decimal minutes and unit 1 (Dec) degrees, minutes and
  /// seconds, as LongitudeFormatter does.
  /// </summary>
  public enum LatitudeFmtConsts
  {
    UnitIDDegMins = 0,
    UnitIDDegMinSec = 1
  }

  public enum BearingMode
  {
    True = 0,
    Magnetic = 1
  }
}
