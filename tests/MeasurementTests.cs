/*
 * Checks the text NauticalFormatProvider produces for each measurement. Each case passes a
 * composite format string and a value to F and compares the result with the expected text. A
 * format names a measurement after the ns prefix, then optionally a unit, +u or -u, and a
 * bracketed number pattern; without a unit, the measurement's selected unit is used. Cases cover
 * conversions, single-unit readings, angles, positions, bearings, times and the fall-backs.
 */
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Geo;
using Xunit;
using static Torrimex.Navsuite.Common.UnitConversion.Tests.TestSupport;

namespace Torrimex.Navsuite.Common.UnitConversion.Tests
{
  public class MeasurementTests
  {
    [Fact]
    public void EveryMeasurementIsRegisteredAtStartUp()
    {
      // Every name here must give unit information, including String, Boolean and Scalar, which
      // take values that are not numbers.
      string[] names = { "Angle", "Bearing", "BearingRel", "BearingPortStarboard", "Boolean", "CurrentElectrical", "Depth",
        "DistanceSmall", "DistanceLarge", "Duration", "Latitude", "Longitude", "Percent", "Position", "Pressure", "RPM", "Rate",
        "Scalar", "Speed", "String", "Temperature", "TimeLocal", "DateLocal", "UTC", "Voltage", "Volume" };

      foreach (string name in names)
        Assert.NotNull(NauticalFormatProvider.Instance.GetUnitInfo(name));
    }

    /// <summary>
    /// Values are in invariant units. For example, 10 m/s × 3600 / 1852 = 19.438 gives "19.44 kn",
    /// 101325 Pa / 6894.757 = 14.696 gives "14.7 PSI", and 21.5 × 1.8 + 32 = 70.7 °F. Cases without
    /// a unit show the selected ones: km/h, km, mtr, ft, PSI, °C and L. The unknown unit Furlongs
    /// falls back to that default output, unit text included despite -u.
    /// </summary>
    [Theory]
    [InlineData("{0:ns.Speed.Knots.+u[0.00]}", 10.0, "19.44 kn")]
    [InlineData("{0:ns.Speed.MPH.+u[0.0]}", 10.0, "22.4 Mph")]
    [InlineData("{0:ns.Speed}", 10.0, "36.0 km/h")]
    [InlineData("{0:ns.Speed.-u[0.000]}", 10.0, "36.000")]
    [InlineData("{0:NS.Speed.Furlongs.-u}", 10.0, "36.0 km/h")]
    [InlineData("{0:ns.DistanceLarge.NauticalMiles.+u[0.00]}", 1852.0, "1.00 nm")]
    [InlineData("{0:ns.DistanceLarge.Miles.+u[0.0]}", 1609.344, "1.0 mi")]
    [InlineData("{0:ns.DistanceLarge}", 12345.0, "12.3 km")]
    [InlineData("{0:ns.DistanceSmall}", 12.3, "12 mtr")]
    [InlineData("{0:ns.Depth}", 10.0, "32.8 ft")]
    [InlineData("{0:ns.Depth.Fathoms.+u[0.0]}", 10.0, "5.5 fa")]
    [InlineData("{0:ns.Depth.Yards.+u[0.00]}", 10.0, "10.94 yd")]
    [InlineData("{0:ns.Pressure}", 101325.0, "14.7 PSI")]
    [InlineData("{0:ns.Pressure.hPa.+u[0]}", 101325.0, "1013 hPa")]
    [InlineData("{0:ns.Pressure.Bar.+u[0.000]}", 101325.0, "1.013 Bar")]
    [InlineData("{0:ns.Temperature}", 21.5, "21.50°C")]
    [InlineData("{0:ns.Temperature.DegF.+u[0.0]}", 21.5, "70.7°F")]
    [InlineData("{0:ns.Temperature.DegK.-u}", 21.5, "294.65")]
    [InlineData("{0:ns.Volume}", 10.0, "10.0 L")]
    [InlineData("{0:ns.Volume.GallonsUS.+u[0.00]}", 10.0, "2.64 gal(US)")]
    [InlineData("{0:ns.Volume.GallonsImp.+u[0.00]}", 10.0, "2.20 gal(Imp)")]
    public void ConvertsMeasurementsIntoTheRequestedOrDefaultUnit(string format, double value, string expected)
    {
      Assert.Equal(expected, F(format, value));
    }

    /// <summary>
    /// Scalar passes text that is not a number through unchanged, Boolean gives False for "false",
    /// and 3725 seconds of Duration read 1:02:05.
    /// </summary>
    [Theory]
    [InlineData("{0:ns.Voltage}", 12.5, "12.50V")]
    [InlineData("{0:ns.CurrentElectrical.+u}", 3, "3.00A")]
    [InlineData("{0:ns.Percent.+u[0]}", 45, "45%")]
    [InlineData("{0:ns.RPM.RPM.-u[0]}", 1500, "1500")]
    [InlineData("{0:ns.Rate.+u}", 2.5, "2.50m^3/hrs")]
    [InlineData("{0:ns.Scalar}", 2.5, "2.50")]
    [InlineData("{0:ns.Scalar}", "n/a", "n/a")]
    [InlineData("{0:ns.String}", "hello", "hello")]
    [InlineData("{0:ns.Boolean}", "false", "False")]
    [InlineData("{0:ns.Duration}", 3725, "1:02:05")]
    public void RendersSingleUnitReadingsAndPassThroughs(string format, object value, string expected)
    {
      Assert.Equal(expected, F(format, value));
    }

    /// <summary>
    /// Latitude shows two degree digits and Longitude three. The plain form shows decimal minutes,
    /// while Dec shows degrees, minutes and seconds. The hemisphere letter is left out where the
    /// value rounds to zero and at ±180 longitude. Rounding carries into the degrees, so
    /// 10.99999999 reads 11°00.000'N.
    /// </summary>
    [Theory]
    [InlineData("{0:ns.Latitude.Dec}", 50.5, "50°30'00.0\"N")]
    [InlineData("{0:ns.Latitude}", -50.5, "50°30.000'S")]
    [InlineData("{0:ns.Latitude.Dec}", 0.0, "00°00'00.0\"")]
    [InlineData("{0:ns.Latitude}", 0.000001, "00°00.000'")]
    [InlineData("{0:ns.Latitude}", 10.99999999, "11°00.000'N")]
    [InlineData("{0:ns.Latitude.Dec}", -10.99999, "11°00'00.0\"S")]
    [InlineData("{0:ns.Longitude.Dec}", 180.0, "180°00'00.0\"")]
    [InlineData("{0:ns.Longitude}", -180.0, "180°00.000'")]
    [InlineData("{0:ns.Longitude.Dec}", 0.0, "000°00'00.0\"")]
    [InlineData("{0:ns.Longitude}", -1.5, "001°30.000'W")]
    [InlineData("{0:ns.Longitude}", 1.99999999, "002°00.000'E")]
    [InlineData("{0:ns.Longitude.Dec}", 1.99999, "002°00'00.0\"E")]
    public void RendersLatitudeAndLongitude(string format, double degrees, string expected)
    {
      Assert.Equal(expected, F(format, degrees));
    }

    /// <summary>
    /// 0.9° and 0.2° are 54 and 12 minutes, and both halves take the unit named in the format.
    /// </summary>
    [Fact]
    public void RendersBothHalvesOfAPositionInTheSameUnit()
    {
      var position = new Position(-33.9, 151.2);

      Assert.Equal("33°54.000'S 151°12.000'E", F("{0:ns.Position}", position));
      Assert.Equal("33°54'00.0\"S 151°12'00.0\"E", F("{0:ns.Position.Dec}", position));
    }

    /// <summary>
    /// Bearings round to whole degrees and wrap at 360, so 359.7 reads 000T. Relative forms fold
    /// 330 into 30 on the left or port side, 180 takes no side, and .360 keeps the full circle.
    /// Angle puts « after a starboard angle and » before a port one.
    /// </summary>
    [Theory]
    [InlineData("{0:ns.Bearing}", 45.0, "045T")]
    [InlineData("{0:ns.Bearing}", 359.7, "000T")]
    [InlineData("{0:ns.BearingRel}", 330.0, "30°L")]
    [InlineData("{0:ns.BearingRel}", 90.0, "90°R")]
    [InlineData("{0:ns.BearingRel}", -180.0, "180°")]
    [InlineData("{0:ns.BearingRel.DegRel}", 330.0, "030°")]
    [InlineData("{0:ns.BearingRel.360}", 330.0, "330°")]
    [InlineData("{0:ns.BearingPortStarboard}", 330.0, "030°P")]
    [InlineData("{0:ns.BearingPortStarboard}", 30.0, "030°S")]
    [InlineData("{0:ns.BearingPortStarboard}", 180.0, "180°")]
    [InlineData("{0:ns.Angle}", 30.0, "030° «")]
    [InlineData("{0:ns.Angle}", 330.0, "» 030°")]
    public void RendersBearings(string format, double degrees, string expected)
    {
      Assert.Equal(expected, F(format, degrees));
    }

    /// <summary>
    /// The seconds value and the DateTime must give the same text, with time and date on separate
    /// lines.
    /// </summary>
    [Theory]
    [InlineData("{0:ns.TimeLocal}", "10:30PM\n14/12/2026")]
    [InlineData("{0:ns.TimeLocal.24L}", "22:30\n14/12/2026")]
    [InlineData("{0:ns.DateLocal}", "14/12/2026")]
    [InlineData("{0:ns.UTC}", "22:30\n14/12/2026")]
    [InlineData("{0:ns.UTC.12U}", "10:30PM\n14/12/2026")]
    public void RendersTimesFromSecondsAndFromUtcDateTimes(string format, string expected)
    {
      Assert.Equal(expected, F(format, Seconds));
      Assert.Equal(expected, F(format, Utc));
    }

    /// <summary>
    /// 5e11 seconds after 1970 lies beyond what DateTime can hold, so the number's own text is
    /// shown.
    /// </summary>
    [Fact]
    public void TimeBeyondTheTickCeilingFallsBackToTheValuesOwnText()
    {
      Assert.Equal("500000000000", F("{0:ns.UTC}", 5e11));
    }

    /// <summary>
    /// Formats without the ns prefix go to the value itself, an unknown measurement passes the
    /// value through, and null shows the no-value text "---".
    /// </summary>
    [Theory]
    [InlineData("{0:F2}", 3.14159, "3.14")]
    [InlineData("{0:ns.Unknown}", "x", "x")]
    [InlineData("{0:ns.Speed}", null, "---")]
    public void LeavesOtherFormatsToTheValueAndShowsNoValueForNull(string format, object value, string expected)
    {
      Assert.Equal(expected, F(format, value));
    }

    [CustomFormatter("Sample")]
    private class Sample
    {
    }

    [Fact]
    public void FindAttributeGivesTheTypesNameOrNull()
    {
      Assert.Equal("Sample", CustomFormatterAttribute.FindAttribute(typeof(Sample)).FormatName);
      Assert.Null(CustomFormatterAttribute.FindAttribute(typeof(object)));
    }
  }
}
