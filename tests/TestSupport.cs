using System;
using System.Data;
using System.Runtime.CompilerServices;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

// The provider and the cached settings are one per process, so no two tests run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Navsuite.Common.UnitConversion.Tests
{
  internal static class TestSupport
  {
    /// <summary>
    /// Starts the provider, as a program does, before any test publishes events for its formatters.
    /// </summary>
    [ModuleInitializer]
    internal static void StartProvider()
    {
      RuntimeHelpers.RunClassConstructor(typeof(NauticalFormatProvider).TypeHandle);
    }

    /// <summary>
    /// 2026-12-14 22:30 UTC in seconds since the datum.
    /// </summary>
    public static readonly double Seconds = (Utc - Conversion.UTCTimeDatum).TotalSeconds;

    public static DateTime Utc
    {
      get { return new DateTime(2026, 12, 14, 22, 30, 0, DateTimeKind.Utc); }
    }

    public static string F(string format, object value)
    {
      return string.Format(NauticalFormatProvider.Instance, format, value);
    }

    public static SystemWideFormatDataset Formats
    {
      get { return (SystemWideFormatDataset)DataCache.Instance.GetDataSet(typeof(SystemWideFormatDataset)); }
    }

    public static int DisplayFormatID(string measurement, string name)
    {
      DataRow row = Formats.DisplayFormat.Select("Name='" + name + "' AND MeasurementType='" + measurement + "'")[0];
      return ((SystemWideFormatDataset.DisplayFormatRow)row).DisplayFormatID;
    }

    /// <summary>
    /// Shows the named display format while the action runs, then the selected one again.
    /// </summary>
    public static void WithDisplayFormat(string measurement, string name, Action action)
    {
      try
      {
        EventMediatorFacade.Publish(new UnitFormatChangedEventArgs(measurement, DisplayFormatID(measurement, name)));
        action();
      }
      finally
      {
        int selected = Formats.MeasurementFormats.FindByMeasurementType(measurement).SelectedDisplayFormatID;
        EventMediatorFacade.Publish(new UnitFormatChangedEventArgs(measurement, selected));
      }
    }

    /// <summary>
    /// Changes a cached global setting and announces the refresh; both are undone afterwards.
    /// </summary>
    public static void WithSetting(string settingName, string value, Action action)
    {
      var settings = (NavsuiteGlobalSettings)DataCache.Instance.GetDataSet(typeof(NavsuiteGlobalSettings));
      NavsuiteGlobalSettings.GlobalSettingsRow row = settings.GlobalSettings.FindBySettingName(settingName);
      string original = row.SettingValue;
      try
      {
        row.SettingValue = value;
        RefreshSettings();
        action();
      }
      finally
      {
        row.SettingValue = original;
        RefreshSettings();
      }
    }

    public static void RefreshSettings()
    {
      EventMediatorFacade.Publish(new CachedDataSetRefreshedEventArgs(typeof(NavsuiteGlobalSettings).FullName));
    }
  }
}
