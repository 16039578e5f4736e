/*
 * Formats a position value, registered as Position, by handing it back to the value's own
 * IFormattable.ToString. That call gets the unit ID with the -u marker and the shared
 * NauticalFormatProvider. The NavsuiteGlobalSettings dataset is reread on construction and
 * whenever the mediator reports it refreshed.
 */
using System;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  [CustomFormatterAttribute("Position")]
  internal class PositionFormatter : BaseFormatter
  {
    // These MUST match the configuration data in GlobalData/SystemWideFormatDataset.xml
    static private UnitDefinition[] PositionFmtUnits = new UnitDefinition[]{new UnitDefinition("DegMins", "", "DegMins", true),
                                                                              new UnitDefinition("Dec", "", "Dec")};

    /// <summary>
    /// The unit table's indices match flags.UnitID: 0 is DegMins, flagged invariant, and 1 is Dec;
    /// both display units are empty, so ShowUnit appends nothing.
    /// </summary>
    public PositionFormatter(string MeasurementType)
      : base(MeasurementType, PositionFmtUnits)
    {
      // Replaced by the dataset default once NauticalFormatProvider.Initialize registers this
      // formatter.
      DefaultFormatString = "ns.Position.DegMins.-u";
      Initialize();
      EventMediatorFacade.Subscribe(this);
    }


    [EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
    private void Instance_CachedDataSetRefreshed(string dataSetName)
    {
      if (dataSetName == typeof(NavsuiteGlobalSettings).FullName)
        Initialize();
    }

    #region Initialize

    public void Initialize()
    {
      // Locking the instance keeps reloads from construction and from refresh events apart.
      lock (this)
      {
        _NavsuiteGlobalSettings = DataCache.Instance.GetDataSet(typeof(NavsuiteGlobalSettings)) as NavsuiteGlobalSettings;

        NavsuiteGlobalSettings.GlobalSettingsRow setting = _NavsuiteGlobalSettings.GlobalSettings.FindBySettingName("PositionBearingMode");
      }
    }
    #endregion //Initialize

    protected override object ConvertValue(int conversion, object arg)
    {
      // Position values pass through unchanged for every unit index.
      return arg;
    }

    protected override object ConvertValueToInvariant(object arg, int conversion)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    internal override string RenderString(FmtFlags flags, object arg)
    {
      // Only values that implement IFormattable are formatted with the unit format; anything else uses ToString.
      if (arg is IFormattable)
      {
        // flags.UnitID indexes the two-entry table, so it must be 0 or 1.
        string extraUnits = ((flags.ShowUnit) ? PositionFmtUnits[flags.UnitID].DisplayUnit : "");

        return string.Format("{0}{1}", BuildLatLongString(flags, (arg as IFormattable)), extraUnits);
      }

      return arg.ToString();
    }

    private string BuildLatLongString(FmtFlags flags, IFormattable arg)
    {
      // UnitID 0 gives DegMins.-u; -u is the form without units, so any unit text comes only from
      // extraUnits.
      string format = string.Format("{0}.-u", PositionFmtUnits[flags.UnitID].UnitID);
      return arg.ToString(format, NauticalFormatProvider.Instance);
    }

    #region Private Data Members

    NavsuiteGlobalSettings _NavsuiteGlobalSettings;

    #endregion //Private Data Members
  }
}
