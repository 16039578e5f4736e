// Stand-in for the maker's time zone wrapper: the Win32 time zone information of a zone, taken
// from System.TimeZoneInfo by its IANA id.
using System;

namespace Torrimex.Navsuite.Common
{
  /// <summary>
  /// Win32 layout: every bias is in minutes west of UTC, and the offset in force is
  /// bias + standardBias or bias + daylightBias.
  /// </summary>
  public struct TIME_ZONE_INFORMATION
  {
    public int bias;
    public int standardBias;
    public int daylightBias;
  }

  public class TimeZoneInformation
  {
    private readonly TimeZoneInfo _Zone;

    private TimeZoneInformation(TimeZoneInfo zone)
    {
      _Zone = zone;
    }

    public static TimeZoneInformation CurrentTimeZone
    {
      get { return new TimeZoneInformation(TimeZoneInfo.Local); }
    }

    public static TimeZoneInformation FromName(string name)
    {
      return new TimeZoneInformation(TimeZoneInfo.FindSystemTimeZoneById(name));
    }

    public string Name
    {
      get { return _Zone.Id; }
    }

    /// <summary>
    /// The zone's offset from UTC in minutes east outside daylight saving time.
    /// </summary>
    public int StandardBias
    {
      get { return OffsetMinutes(false); }
    }

    /// <summary>
    /// The zone's offset from UTC in minutes east during daylight saving time; the standard one
    /// where the zone has none.
    /// </summary>
    public int DaylightBias
    {
      get { return OffsetMinutes(true); }
    }

    public static bool IsDayLightSaving(string name)
    {
      return TimeZoneInfo.FindSystemTimeZoneById(name).IsDaylightSavingTime(DateTime.UtcNow);
    }

    public static TIME_ZONE_INFORMATION GetTimeZoneInfo(string name)
    {
      TimeZoneInformation zone = FromName(name);
      int standard = zone.StandardBias;
      TIME_ZONE_INFORMATION info;
      info.bias = -standard;
      info.standardBias = 0;
      info.daylightBias = standard - zone.DaylightBias;
      return info;
    }

    /// <summary>
    /// The offset now, or half a year from now where only then daylight saving time is (or is
    /// not) in force.
    /// </summary>
    private int OffsetMinutes(bool daylight)
    {
      DateTime now = DateTime.UtcNow;
      DateTime at = _Zone.IsDaylightSavingTime(now) == daylight ? now : now.AddMonths(6);
      return (int)_Zone.GetUtcOffset(at).TotalMinutes;
    }
  }
}
