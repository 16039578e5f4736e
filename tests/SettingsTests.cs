/*
 * Checks that NauticalFormatProvider output follows global settings, whether they change through
 * the cached settings and a refresh notice or through system events, and that each test leaves
 * them as it found them.
 */
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Xunit;
using static Torrimex.Navsuite.Common.UnitConversion.Tests.TestSupport;

namespace Torrimex.Navsuite.Common.UnitConversion.Tests
{
  public class SettingsTests
  {
    [Fact]
    public void ReloadedSettingsChangeBearingModeAndDateFormat()
    {
      WithSetting("PositionBearingMode", "1", () => Assert.Equal("045M", F("{0:ns.Bearing.Pos}", 45.0)));
      WithSetting("SystemDateFormat", "yyyy-MM-dd", () => Assert.Equal("2026-12-14", F("{0:ns.DateLocal}", Seconds)));

      // Outside WithSetting the restored settings apply again, so bearings render true (T) and
      // dates day-first.
      Assert.Equal("045T", F("{0:ns.Bearing}", 45.0));
      Assert.Equal("14/12/2026", F("{0:ns.DateLocal}", Seconds));
    }

    [Fact]
    public void LocalTimesFollowTheSystemTimeZoneSetting()
    {
      WithSetting("SystemTimeZone", "Asia/Tokyo", () =>
      {
        // Tokyo is nine hours ahead of UTC, so 22:30 on the 14th becomes 07:30 on the 15th.
        Assert.Equal("07:30\n15/12/2026", F("{0:ns.TimeLocal.24L.-u}", Seconds));
        Assert.Equal("15/12/2026", F("{0:ns.DateLocal.24D.-u}", Seconds));
      });
    }

    [Fact]
    public void SystemEventsChangeWhatTimesRender()
    {
      try
      {
        EventMediatorFacade.Publish(new SystemTimeZoneChangedEventArgs("Asia/Tokyo"));
        EventMediatorFacade.Publish(new SystemDateFormatChangedEventArgs("dd.MM.yy"));
        // A null date format leaves the previous one in force, as the dd.MM.yy assertion below
        // shows.
        EventMediatorFacade.Publish(new SystemDateFormatChangedEventArgs(null));

        Assert.Equal("07:30\n15.12.26", F("{0:ns.TimeLocal.24L}", Utc));
        Assert.Equal("22:30\n14.12.26", F("{0:ns.UTC}", Utc));
      }
      finally
      {
        // Republishing the refresh notice lets later tests see the cached settings rather than
        // these event values.
        RefreshSettings();
      }
    }
  }
}
