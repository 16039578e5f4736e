/*
 * Renders a longitude in decimal degrees as text, registered under the name Longitude.
 * RenderString picks the layout from the unit index in the parsed flags. Index 0 gives degrees and
 * decimal minutes, index 1 gives degrees, minutes and tenths of seconds, and other or invalid
 * flags fall back to BaseFormatter. Values at 0 or ±180 get fixed strings with no hemisphere text;
 * all others get an East or West suffix from GetEastWestStringDeg.
 */
using System;
using System.Globalization;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  [CustomFormatterAttribute("Longitude")]
  internal class LongitudeFormatter : BaseFormatter
  {
    // These MUST match the configuration data in GlobalData/SystemWideFormatDataset.xml
    static private UnitDefinition[] LongitudeFmtUnits = new UnitDefinition[]{new UnitDefinition("DegMins", "", "DegMins", true),
                                                          new UnitDefinition("Dec","","Dec")};

    /// <summary>
    /// The unit table's positions are the indices RenderString tests: 0 is DegMins, flagged as the
    /// invariant unit, and 1 is Dec.
    /// </summary>
    public LongitudeFormatter(string MeasurementType)
      : base(MeasurementType, LongitudeFmtUnits)
    {
      // Stands only until NauticalFormatProvider.Initialize assigns the dataset default after
      // construction.
      DefaultFormatString = "ns.Longitude.DegMins.-u";
    }

    protected override object ConvertValue(int conversion, object arg)
    {
      // No unit conversion is done; every unit index simply yields the value as a double.
      return Convert.ToDouble(arg);
    }

    protected override object ConvertValueToInvariant(object arg, int conversion)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    internal override string RenderString(FmtFlags flags, object arg)
    {
      double lonInDec = Convert.ToDouble(arg);

      // Degrees and decimal minutes, as LatitudeFormatter renders its DegMins unit.
      if ((flags.IsValid) && (flags.UnitID == 0))  //DegMins
      {
        // The tolerance is 0.00001 degrees, so 179.999995 or -179.999995 renders as the fixed 180
        // string with no hemisphere suffix.
        if (Math.Abs(Math.Abs(lonInDec) - 180) < 0.00001)
          return string.Format(LT.NumberFmt, "180{0}00.000{1}", Conversion.DegreesSymbol, Conversion.MinutesSymbol);

        if (Math.Abs(lonInDec) < 0.00001)
          return string.Format(LT.NumberFmt, "000{0}00.000{1}", Conversion.DegreesSymbol, Conversion.MinutesSymbol);

        return string.Format(LT.NumberFmt, "{0}{1}", GetAngleDegMin(lonInDec), GetEastWestStringDeg(lonInDec));
      }

      if ((flags.IsValid) && (flags.UnitID == 1)) //Dec
      {
        if (Math.Abs(Math.Abs(lonInDec) - 180) < 0.00003)
          return string.Format("180{0}00{1}00.0{2}", Conversion.DegreesSymbol, Conversion.MinutesSymbol, Conversion.SecondsSymbol);

        if (Math.Abs(lonInDec) < 0.00003)
          return string.Format("000{0}00{1}00.0{2}", Conversion.DegreesSymbol, Conversion.MinutesSymbol, Conversion.SecondsSymbol);

        return string.Format(CultureInfo.InvariantCulture, "{0}{1}", GetAngleDegMinSec(lonInDec), GetEastWestStringDeg(lonInDec));
      }

      return base.RenderString(flags, arg);
    }

    private string GetAngleDegMin(double angleDeg)
    {
      int angleDegAsInt;
      double angleMinAsDouble;
      bool isNeg;

      Angle angle = Angle.Deg(angleDeg);
      angle.ToDegMin(out angleDegAsInt, out angleMinAsDouble, out isNeg);

      //Rounding issues where the value is close to 60
      if (angleMinAsDouble >= 59.9995)
      {
        // Minutes of 59.9995 or more would print as 60.000 with three decimals, so they carry into
        // degrees. For example, a fraction of 0.999995 degrees is 59.9997 minutes and becomes the
        // next degree with 00.000 minutes.
        angleDegAsInt++;
        angleMinAsDouble = 0;
      }

      // The sign is dropped here; the hemisphere comes only from GetEastWestStringDeg.
      return (string.Format(LT.NumberFmt, "{0:000}{1}{2:00.000}{3}", Math.Abs(angleDegAsInt), Conversion.DegreesSymbol, angleMinAsDouble, Conversion.MinutesSymbol));
    }

    private string GetAngleDegMinSec(double angleDeg)
    {
      int angleDegAsInt, angleMinAsInt;
      double angleSecAsDouble;
      bool isNeg;

      Angle angle = Angle.Deg(angleDeg);
      angle.ToDegMinSec(out angleDegAsInt, out angleMinAsInt, out angleSecAsDouble, out isNeg);

      //Rounding issues where the value is close to 60
      if (angleSecAsDouble >= 59.95)
      {
        // Seconds of 59.95 or more would print as 60.0, so they carry into minutes, and 60 minutes
        // in turn carry into degrees.
        angleMinAsInt++;
        angleSecAsDouble = 0;
        if (angleMinAsInt == 60)
        {
          angleDegAsInt++;
          angleMinAsInt = 0;
        }
      }

      return (string.Format(LT.NumberFmt, "{0:000}{1}{2:00}{3}{4:00.0}{5}", Math.Abs(angleDegAsInt), Conversion.DegreesSymbol, angleMinAsInt, Conversion.MinutesSymbol, angleSecAsDouble, Conversion.SecondsSymbol));
    }

    private string GetEastWestStringDeg(double lonDeg)
    {
      // Wraps one turn back toward the range -180 to 180, so 190 becomes -170 and reports West;
      // zero or negative values also report West.
      if (lonDeg > 180)
        lonDeg -= 360;
      else if (lonDeg < -180)
        lonDeg += 360;

      if (lonDeg > 0)
        return Conversion.East;

      return Conversion.West;
    }
  }
}
