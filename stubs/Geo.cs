// Stand-in for the maker's geodesy library (Torrimex.Navsuite.Geo): angles, durations and
// positions, with the members the formatters call.
using System;

namespace Torrimex.Navsuite.Geo
{
  public struct Angle
  {
    private readonly double _Degrees;

    private Angle(double degrees)
    {
      _Degrees = degrees;
    }

    public static Angle Deg(double degrees)
    {
      return new Angle(degrees);
    }

    /// <summary>
    /// Whole degrees and decimal minutes of the angle's size; the sign is given in neg.
    /// </summary>
    public void ToDegMin(out int deg, out double min, out bool neg)
    {
      double size = Math.Abs(_Degrees);
      neg = _Degrees < 0;
      deg = (int)size;
      min = (size - deg) * 60.0;
    }

    public void ToDegMinSec(out int deg, out int min, out double sec, out bool neg)
    {
      double minutes;
      ToDegMin(out deg, out minutes, out neg);
      min = (int)minutes;
      sec = (minutes - min) * 60.0;
    }
  }

  public struct Duration
  {
    private readonly double _Seconds;

    private Duration(double seconds)
    {
      _Seconds = seconds;
    }

    public static Duration Seconds(double seconds)
    {
      return new Duration(seconds);
    }

    /// <summary>
    /// Hours, minutes and whole seconds, e.g. 3725 s gives "1:02:05".
    /// </summary>
    public string ToShortString()
    {
      TimeSpan span = TimeSpan.FromSeconds(Math.Round(Math.Abs(_Seconds)));
      return string.Format("{0}{1}:{2:00}:{3:00}", _Seconds < 0 ? "-" : "", (long)span.TotalHours, span.Minutes, span.Seconds);
    }
  }

  /// <summary>
  /// A latitude and longitude in degrees, formatted through the provider's Latitude and Longitude
  /// measurements.
  /// </summary>
  public struct Position : IFormattable
  {
    public readonly double Latitude;
    public readonly double Longitude;

    public Position(double latitude, double longitude)
    {
      Latitude = latitude;
      Longitude = longitude;
    }

    /// <summary>
    /// The format is a unit format such as "Dec.-u", applied to both halves.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
      return string.Format(formatProvider, "{0:ns.Latitude." + format + "} {1:ns.Longitude." + format + "}", Latitude, Longitude);
    }
  }
}
