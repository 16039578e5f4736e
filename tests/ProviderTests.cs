/*
 * Tests the shared NauticalFormatProvider's choices and reactions. These cover distance format
 * selection, unit information conversions, and how display format, bearing mode, heading channel
 * and magnetic variation changes alter output and raise events. Changes arrive through events
 * published on EventMediatorFacade, through the cached SystemWideFormatDataset or through provider
 * methods. Each test that changes state restores it in a finally block, because provider and
 * dataset are shared and other tests expect speed in km/h and true bearings.
 */
using System.Collections.Generic;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Xunit;
using static Torrimex.Navsuite.Common.UnitConversion.Tests.TestSupport;

namespace Torrimex.Navsuite.Common.UnitConversion.Tests
{
  public class ProviderTests
  {
    private static NauticalFormatProvider Provider
    {
      get { return NauticalFormatProvider.Instance; }
    }

    /// <summary>
    /// DistFmt chooses by magnitude: 50 m takes the small-distance format with no decimals, and 500
    /// m three decimals. 5000 m, sign ignored, takes two decimals and 500000 m one. Passing false
    /// swaps +u for -u.
    /// </summary>
    [Theory]
    [InlineData(50.0, "{0:ns.DistanceSmall.+u[0]}")]
    [InlineData(500.0, "{0:ns.DistanceLarge.+u[0.000]}")]
    [InlineData(-5000.0, "{0:ns.DistanceLarge.+u[0.00]}")]
    [InlineData(500000.0, "{0:ns.DistanceLarge.+u[0.0]}")]
    public void DistFmtPicksTheFormatForTheMagnitude(double meters, string expected)
    {
      Assert.Equal(expected, NauticalFormatProvider.DistFmt(meters));
      Assert.Equal(expected.Replace("+u", "-u"), NauticalFormatProvider.DistFmt(meters, false));
    }

    [Fact]
    public void DistFmtWithoutUnitsFindsTheSelectedLargeDistanceUnit()
    {
      // With nautical miles selected, the unitless form must still equal the unit form with -u.
      WithDisplayFormat("DistanceLarge", "NauticalMiles", () =>
        Assert.Equal(NauticalFormatProvider.DistFmt(150).Replace("+u", "-u"), NauticalFormatProvider.DistFmt(150, false)));
    }

    [Fact]
    public void GetUnitInfoConvertsBetweenInvariantAndCurrentUnits()
    {
      // The lookup name ignores case. 10 m/s × 3.6 = 36 km/h, and the reverse conversion returns
      // 10 m/s to nine decimal places.
      IUnitConversionInformation speed = Provider.GetUnitInfo("speed");

      Assert.Equal(" m/s", speed.MeasurmentInvariantUnit);
      Assert.Equal("KPH", speed.CurrentUnit);
      Assert.Equal(" km/h", speed.CurrentDisplayUnitDisplayString);
      Assert.Equal("36.0 km/h", speed.Format(10.0, true));
      Assert.Equal("36.0", speed.Format(10.0, false));
      Assert.Equal(36.0, (double)speed.ConvertFromInvariant(10.0), 9);
      Assert.Equal(10.0, (double)speed.ConvertToInvariant(36.0), 9);
      Assert.Null(Provider.GetUnitInfo("Nothing"));
    }

    /// <summary>
    /// Its handler is private; EventMediatorFacade also finds non-public methods.
    /// </summary>
    private class LocalChangeListener
    {
      public readonly List<string> Measurements = new List<string>();

      [EventHandler(typeof(LocalUnitFormatChangedEventArgs))]
      private void OnLocalUnitFormatChanged(string measurementType)
      {
        Measurements.Add(measurementType);
      }
    }

    [Fact]
    public void DisplayFormatChangeShowsTheNewUnitAndTellsListeners()
    {
      var raised = new List<string>();
      FormattingChangedEvent handler = (sender, args) => raised.Add(args.MeasurementType);
      var listener = new LocalChangeListener();
      EventMediatorFacade.Subscribe(listener);
      Provider.FormattingChanged += handler;
      try
      {
        // Two Speed events are expected, one when knots are selected and one when the default
        // returns. Both reach the provider event and the mediator listener.
        WithDisplayFormat("speed", "Knots", () => Assert.Equal("19.4 kn", F("{0:ns.Speed}", 10.0)));
      }
      finally
      {
        // Detaching in finally keeps the handler off the shared provider even when an assertion
        // fails.
        Provider.FormattingChanged -= handler;
      }

      Assert.Equal("36.0 km/h", F("{0:ns.Speed}", 10.0));
      Assert.Equal(new[] { "Speed", "Speed" }, raised);
      Assert.Equal(new[] { "Speed", "Speed" }, listener.Measurements);
    }

    [Fact]
    public void UnknownOrForeignDisplayFormatChangesNothing()
    {
      // 9999 matches no format, and Depth's Fathoms ID belongs to another measurement, so neither
      // may change speed output.
      EventMediatorFacade.Publish(new UnitFormatChangedEventArgs("Speed", 9999));
      EventMediatorFacade.Publish(new UnitFormatChangedEventArgs("Speed", DisplayFormatID("Depth", "Fathoms")));

      Assert.Equal("36.0 km/h", F("{0:ns.Speed}", 10.0));
    }

    [Fact]
    public void RefreshedFormatDatasetSelectsItsDisplayFormats()
    {
      // Edits the cached row directly, then publishes the refresh event naming the dataset by its
      // full type name so the selections are reread. The finally block restores the old ID and
      // rereads it.
      SystemWideFormatDataset.MeasurementFormatsRow speed = Formats.MeasurementFormats.FindByMeasurementType("Speed");
      int selected = speed.SelectedDisplayFormatID;
      try
      {
        speed.SelectedDisplayFormatID = DisplayFormatID("Speed", "Knots");
        EventMediatorFacade.Publish(new CachedDataSetRefreshedEventArgs(typeof(SystemWideFormatDataset).FullName));

        Assert.Equal("19.4 kn", F("{0:ns.Speed}", 10.0));
      }
      finally
      {
        speed.SelectedDisplayFormatID = selected;
        EventMediatorFacade.Publish(new CachedDataSetRefreshedEventArgs(typeof(SystemWideFormatDataset).FullName));
      }
    }

    [Fact]
    public void CacheAccessorSelectsADisplayFormatByName()
    {
      try
      {
        // AccessCache returns the ID of the named display format as an object, or null for a name
        // the measurement lacks; publishing the ID applies it.
        object id = new UpdateUnitsCacheAccessor("Speed", "Knots").AccessCache(Formats);
        EventMediatorFacade.Publish(new UnitFormatChangedEventArgs("Speed", (int)id));

        Assert.Equal(DisplayFormatID("Speed", "Knots"), id);
        Assert.Equal("19.4 kn", F("{0:ns.Speed}", 10.0));
        Assert.Null(new UpdateUnitsCacheAccessor("Speed", "Furlongs").AccessCache(Formats));
      }
      finally
      {
        // Selects KPH again so the default speed output returns for later tests.
        object id = new UpdateUnitsCacheAccessor("Speed", "KPH").AccessCache(Formats);
        EventMediatorFacade.Publish(new UnitFormatChangedEventArgs("Speed", (int)id));
      }
    }

    [Fact]
    public void BearingModeChangesTheSuffixAndMagneticVariationApplies()
    {
      var raised = new List<string>();
      FormattingChangedEvent handler = (sender, args) => raised.Add(args.MeasurementType);
      Provider.FormattingChanged += handler;
      try
      {
        // Magnetic mode changes the suffix to M and raises one Bearing event, while setting the
        // variation raises none. Var subtracts the variation, so 5 − 10 = −5 wraps to 355, and Pos
        // leaves 45 as it is.
        Provider.UpdateBearingMode(BearingMode.Magnetic);
        Provider.MagneticVariation = 10;

        Assert.Equal("045M", F("{0:ns.Bearing.Pos}", 45.0));
        Assert.Equal("355M", F("{0:ns.Bearing.Var}", 5.0));
        Assert.Equal(new[] { "Bearing" }, raised);
      }
      finally
      {
        Provider.FormattingChanged -= handler;
        Provider.UpdateBearingMode(BearingMode.True);
        Provider.MagneticVariation = 0;
      }
    }

    [Fact]
    public void MismatchedHeadingChannelWithoutMagneticVariationShowsNoValue()
    {
      try
      {
        // A magnetic heading channel in true mode without magnetic variation leaves the default
        // bearing format with no value, while Pos still shows the true bearing. Once variation is
        // available, the default shows it again.
        Provider.UpdatedSelectedHeadingChannel(BearingMode.Magnetic);
        Provider.UpdateMagVarAvailability(false);

        Assert.Equal("---", F("{0:ns.Bearing}", 45.0));
        Assert.Equal("045T", F("{0:ns.Bearing.Pos}", 45.0));

        Provider.UpdateMagVarAvailability(true);
        Assert.Equal("045T", F("{0:ns.Bearing}", 45.0));
      }
      finally
      {
        Provider.UpdatedSelectedHeadingChannel(BearingMode.True);
        Provider.UpdateMagVarAvailability(false);
      }
    }

    /// <summary>
    /// Each handler receives the unit carried as its event's payload.
    /// </summary>
    private class UnitsListener
    {
      public readonly List<object> Units = new List<object>();

      [EventHandler(typeof(UnitsDepthChangedEventArgs))]
      private void OnDepth(DepthUnits units) { Units.Add(units); }

      [EventHandler(typeof(UnitsDistanceLargeChangedEventArgs))]
      private void OnDistanceLarge(DistanceUnitsLarge units) { Units.Add(units); }

      [EventHandler(typeof(UnitsDistanceSmallChangedEventArgs))]
      private void OnDistanceSmall(DistanceUnitsSmall units) { Units.Add(units); }

      [EventHandler(typeof(UnitsLiquidVolumeChangedEventArgs))]
      private void OnLiquidVolume(LiquidVolumeUnits units) { Units.Add(units); }

      [EventHandler(typeof(UnitsPressureChangedEventArgs))]
      private void OnPressure(PressureUnits units) { Units.Add(units); }

      [EventHandler(typeof(UnitsSpeedChangedEventArgs))]
      private void OnSpeed(SpeedUnits units) { Units.Add(units); }

      [EventHandler(typeof(UnitsTemperatureChangedEventArgs))]
      private void OnTemperature(TemperatureUnits units) { Units.Add(units); }
    }

    [Fact]
    public void UnitsChangedEventsReachSubscribersWithTheirUnit()
    {
      var listener = new UnitsListener();
      EventMediatorFacade.Subscribe(listener);

      EventMediatorFacade.Publish(new UnitsDepthChangedEventArgs(DepthUnits.Fathoms));
      EventMediatorFacade.Publish(new UnitsDistanceLargeChangedEventArgs(DistanceUnitsLarge.NauticalMiles));
      EventMediatorFacade.Publish(new UnitsDistanceSmallChangedEventArgs(DistanceUnitsSmall.Yards));
      EventMediatorFacade.Publish(new UnitsLiquidVolumeChangedEventArgs(LiquidVolumeUnits.GallonsUS));
      EventMediatorFacade.Publish(new UnitsPressureChangedEventArgs(PressureUnits.hPa));
      EventMediatorFacade.Publish(new UnitsSpeedChangedEventArgs(SpeedUnits.Knots));
      EventMediatorFacade.Publish(new UnitsTemperatureChangedEventArgs(TemperatureUnits.DegF));

      // Handlers run as each event is published, so the units arrive in publication order.
      Assert.Equal(new object[] { DepthUnits.Fathoms, DistanceUnitsLarge.NauticalMiles, DistanceUnitsSmall.Yards,
        LiquidVolumeUnits.GallonsUS, PressureUnits.hPa, SpeedUnits.Knots, TemperatureUnits.DegF }, listener.Units);
    }
  }
}
