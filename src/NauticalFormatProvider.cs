/*
 * Provides the application-wide custom formatter for format strings of the form
 * ns.<measurement>.<rest>. One instance is created in the static constructor. Building it fills a
 * case-insensitive table of BaseFormatter instances found through CustomFormatterAttribute, each
 * given a default format from SystemWideFormatDataset, and then subscribes to mediator events.
 * Format routes the rest of each ns string to the matching formatter and otherwise falls back to
 * IFormattable or ToString. Unit format change events replace a formatter's default, raise
 * FormattingChanged and publish LocalUnitFormatChangedEventArgs.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Reflection;
using System.Runtime.Serialization;

using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Common.UnitConversion.Constants;

using Torrimex.Navsuite.Data.GlobalData;

using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  public sealed class NauticalFormatProvider : IFormatProvider, ICustomFormatter
  {
    /// <summary>
    /// Compared case-insensitively against the first dot-separated section in Format.
    /// </summary>
    internal const string RootFormatString = "ns";


    [Obfuscation(Feature = "renaming")]
    public enum FormatStringItems
    {
      NSHeader = 0,
      MeasurementType = 1,
      Units = 2,
      UnitsFlag = 3
    }

    #region Singleton Support

    private static NauticalFormatProvider _Instance;

    public static NauticalFormatProvider Instance
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return _Instance;
      }
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Returns a format string, not formatted text; the caller passes it with Instance to
    /// string.Format. A probe format reveals the selected distance unit, the value is converted
    /// into it and the decimals follow its size. For example, 500 m shown in nautical miles is 0.27
    /// nm, so the three-decimal DistanceLarge format comes back.
    /// </summary>
    public static string DistFmt(double meters)
    {
      var fmtString = "{0:ns.DistanceLarge.+u[0.00]}";
      var fmtStr = string.Format(Instance, fmtString, meters);

      double value = meters;

      // The unit is read from the probe text, checking nm before mi; anything else is treated as
      // kilometres.
      if (fmtStr.Contains("nm"))
      {
        value = value / 1852d;//nm
      }
      else if(fmtStr.Contains("mi"))
      {
        value = value / 1609.344;//mi
      }
      else
      {
        value = value / 1000; //km
      }

      var absValue = Math.Abs(value);

      // Below 0.1 of the large unit, the DistanceSmall measurement is used with no decimals; for
      // example, 50 m in km is 0.05.
      if (absValue < 0.1)
      {
        fmtString = "{0:ns.DistanceSmall.+u[0]}";
      }
      else if (absValue < 1)
      {
        fmtString = "{0:ns.DistanceLarge.+u[0.000]}";
      }
      else if (absValue < 100)
      {
        fmtString = "{0:ns.DistanceLarge.+u[0.00]}";
      }
      else
      {
        fmtString = "{0:ns.DistanceLarge.+u[0.0]}";
      }

      return fmtString;
    }

    /// <summary>
    /// Makes the same choice as the single-argument overload but with -u in place of +u; true
    /// delegates to that overload.
    /// </summary>
    public static string DistFmt(double meters, bool showUnits)
    {
      if (showUnits)
        return DistFmt(meters);

      var fmtString = "{0:ns.DistanceLarge.+u[0.00]}";
      // The probe still uses +u so that the unit text appears in its output for the checks below.
      var fmtStr = string.Format(Instance, fmtString, meters);

      double value = meters;

      if (fmtStr.Contains("nm"))
      {
        value = value / 1852d;//nm
      }
      else if (fmtStr.Contains("mi"))
      {
        value = value / 1609.344;//mi
      }
      else
      {
        value = value / 1000; //km
      }

      var absValue = Math.Abs(value);

      if (absValue < 0.1)
      {
        fmtString = "{0:ns.DistanceSmall.-u[0]}";
      }
      else if (absValue < 1)
      {
        fmtString = "{0:ns.DistanceLarge.-u[0.000]}";
      }
      else if (absValue < 100)
      {
        fmtString = "{0:ns.DistanceLarge.-u[0.00]}";
      }
      else
      {
        fmtString = "{0:ns.DistanceLarge.-u[0.0]}";
      }

      return fmtString;
    }

    #endregion //Static Methods

    #region Constructors
    /// <summary>
    /// Marks the type as instantiating in SingletonRegistry while the constructor runs, and as
    /// instantiated afterwards.
    /// </summary>
    static NauticalFormatProvider()
    {
      SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiating);

      _Instance = new NauticalFormatProvider();

      SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiated);
    }

    private ManualResetEvent _InitEventHandle = new ManualResetEvent(false);

    /// <summary>
    /// The formatter table is built before subscribing, so mediator handlers always find it filled.
    /// </summary>
    private NauticalFormatProvider()
    {
      // initial data cache
      Initialize();

      // Setup event subscription
      EventMediatorFacade.Subscribe(this, true);
    }

    /// <summary>
    /// Reloads only when the system-wide format dataset is refreshed; Initialize rebuilds nothing
    /// once the formatter table exists, so the dataset and each default format are read again.
    /// </summary>
    [EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
    private void Instance_CachedDataSetRefreshed(string dataSetName)
    {
      if (dataSetName == typeof(SystemWideFormatDataset).FullName)
      {
        Initialize();
        _SystemWideFormatDataset = DataCache.Instance.GetDataSet(typeof(SystemWideFormatDataset)) as SystemWideFormatDataset;
        // Each formatter's default is reread from the fresh dataset; unlike UpdateFormatStrings,
        // this raises no FormattingChanged.
        foreach (BaseFormatter formatter in _CustomFormatters.Values)
          formatter.DefaultFormatString = SetupDefaultFormatString(formatter.MeasurementType);
      }
    }

    #endregion //Constructors
    #region IFormatProvider Interface

    /// <summary>
    /// string.Format asks for ICustomFormatter, so returning this sends each format item of a call
    /// made with Instance through Format.
    /// </summary>
    public object GetFormat(Type formatType)
    {
      // If an exact match some standard format..Processed by the NS format Provider.
      // What about just the format string... Format(Object arg)... Not an exact match
      // as there is no format type. The resultant type is the same.
      if ((typeof(ICustomFormatter).Equals(formatType) || typeof(NauticalFormatProvider).Equals(formatType)))
      {
        return this;
      }

      // There is no special format implementation so say so
      return null;

    }


    #endregion //IFormatProvider Interface
    #region ICustomFormatter Interface

    public string Format(string format, object arg, IFormatProvider formatProvider)
    {
      // A null value renders as LT.NoValue whatever the format.
      if (arg == null)
        return LT.NoValue;
      if (formatProvider == null)
        formatProvider = Thread.CurrentThread.CurrentCulture; //Use Current thread culture

      if (format != null)
      {
        // Splits into at most three parts: ns.Pressure.Psi.+u[0.0] gives ns, Pressure and
        // Psi.+u[0.0], keeping later dots in the last part.
        string[] sections = format.Split(new char[] { '.' }, 3);

        if ((sections != null) && (sections.Length > 1) && sections[0].ToLower().Equals(RootFormatString))
        {
          // is this a custom formatter
          ICustomFormatter formatter = (_CustomFormatters[sections[1].ToLower()] as ICustomFormatter);
          // An unknown measurement name yields null, and the call falls through to the generic
          // path with the full format string.
          if (formatter != null)
          {
            // Pass the 3rd component to the custom formatter for parsing and rendering.
            int removeLen = sections[0].Length + sections[1].Length + 2;
            // Skips both names and their two dots; for ns.Pressure.Psi.+u[0.0] that is 12
            // characters, leaving Psi.+u[0.0]. With only ns.Pressure or ns.Pressure. the formatter
            // receives null.
            string measureFormat = (format.Length > removeLen) ? format.Substring(removeLen) : null;
            string customFormat = formatter.Format(measureFormat, arg, formatProvider);

            if (customFormat == null)
              throw new NullReferenceException(string.Format("Custom formatter [{0}] return a null value!", formatter.GetType().Name));

            return customFormat;
          }
        }
      }

      // If the object to be formatted supports IFormattable use that over nothing.
      if (arg is IFormattable)
        return ((IFormattable)arg).ToString(format, formatProvider);

      // Just return the object ToString method.
      return arg.ToString();
    }

    #endregion //ICustomFormatter Interface
    #region Public Methods

    /// <summary>
    /// The lookup ignores case and returns null when no formatter has that name or it does not
    /// implement IUnitConversionInformation; a null name throws NullReferenceException.
    /// </summary>
    public IUnitConversionInformation GetUnitInfo(string MeasurementType)
    {
      return _CustomFormatters[MeasurementType.ToLower()] as IUnitConversionInformation;
    }

    #endregion //Public Methods
    #region Private Member Methods

    /// <summary>
    /// Reads the measurement's selected display format and appends its raw part in brackets, so
    /// format ns.Pressure.Psi.+u with raw part 0.0 gives ns.Pressure.Psi.+u[0.0]. Throws
    /// NullReferenceException when the measurement row, the display format row or its format string
    /// is missing.
    /// </summary>
    private string SetupDefaultFormatString(string Measurement)
    {
      SystemWideFormatDataset.MeasurementFormatsRow measurement = _SystemWideFormatDataset.MeasurementFormats.FindByMeasurementType(Measurement);
      if (measurement == null)
        throw new NullReferenceException("NauticalFormatProvider : System Wide Format, No default format information available for Measurement type" + Measurement);

      SystemWideFormatDataset.DisplayFormatRow displayFormat = _SystemWideFormatDataset.DisplayFormat.FindByDisplayFormatID(measurement.SelectedDisplayFormatID);

      if ((displayFormat == null) || (displayFormat.IsFormatStringNull()))
        throw new NullReferenceException("NauticalFormatProvider : System Wide Format, Default format string not found for measurement type " + measurement.MeasurementType);

      if (!displayFormat.IsRawFormatStringNull())
        return string.Format("{0}[{1}]", displayFormat.FormatString, displayFormat.RawFormatString);
      else
        return displayFormat.FormatString;
    }

    /// <summary>
    /// Builds the same result from a display format ID directly, as a change event supplies it.
    /// </summary>
    private string SetupDefaultFormatString(int DisplayFormatID)
    {
      SystemWideFormatDataset.DisplayFormatRow displayFormat = _SystemWideFormatDataset.DisplayFormat.FindByDisplayFormatID(DisplayFormatID);

      if ((displayFormat == null) || (displayFormat.IsFormatStringNull()))
        throw new NullReferenceException("NauticalFormatProvider : System Wide Format, Default format string not found for displayFormatID  " + DisplayFormatID);

      if (!displayFormat.IsRawFormatStringNull())
        return string.Format("{0}[{1}]", displayFormat.FormatString, displayFormat.RawFormatString);
      else
        return displayFormat.FormatString;
    }

    #endregion //Private Member Methods
    #region Public Member Methods

    private void UpdateFormatStrings(string MeasurementType, int DisplayFormatID)
    {
      string measurementTypeChanged = null;

      // The table ignores case, so the event's name matches in any case; an unknown name changes
      // nothing and raises no event.
      BaseFormatter baseFormatter = _CustomFormatters[MeasurementType] as BaseFormatter;

      if (baseFormatter != null)
      {
        // Exceptions from the dataset lookup propagate to OnUnitFormatChangedEventArgs, which
        // publishes them, and the formatter keeps its old default.
        baseFormatter.DefaultFormatString = SetupDefaultFormatString(DisplayFormatID);
        measurementTypeChanged = baseFormatter.MeasurementType;
      }


      if (measurementTypeChanged != null)
        OnFormattingChanged(measurementTypeChanged);
    }

    public double MagneticVariation
    {
      get
      {
        return _Variation;
      }
      set
      {
        _Variation = value;
      }

    }

    [EventHandler(typeof(UnitFormatChangedEventArgs))]
    public void OnUnitFormatChangedEventArgs(string measurement, int displayFormatID)
    {
      try
      {
        UpdateFormatStrings(measurement, displayFormatID);
      }
      catch (Exception ex)
      {
        Torrimex.Toolkit.ExceptionManagement.ExceptionManager.Publish(ex);
      }
    }

    public void UpdatedSelectedHeadingChannel(BearingMode channel)
    {
      // Each Bearing setter locks the table and needs a formatter registered as Bearing; without
      // one the cast gives null and the assignment throws NullReferenceException. This setter and
      // UpdateMagVarAvailability raise no FormattingChanged, unlike UpdateBearingMode.
      lock (_CustomFormatters)
      {
        BearingFormatter bearingFormatter = _CustomFormatters["Bearing"] as BearingFormatter;
        bearingFormatter.SelectedHeadingChannel = channel;
      }
    }

    public void UpdateMagVarAvailability(bool hasMagVar)
    {
      lock (_CustomFormatters)
      {
        BearingFormatter bearingFormatter = _CustomFormatters["Bearing"] as BearingFormatter;
        bearingFormatter.HasMagVar = hasMagVar;
      }
    }

    public void UpdateBearingMode(BearingMode newMode)
    {
      lock (_CustomFormatters)
      {
        BearingFormatter bearingFormatter = _CustomFormatters["Bearing"] as BearingFormatter;
        bearingFormatter.PositionBearingMode = newMode;
      }

      // Inform that the format of the particular measurement has been updated.
      OnFormattingChanged("Bearing");
    }

    #endregion //Public Member Methods
    #region Event Handlers Methods

    /// <summary>
    /// Explicit accessors over the private _FormattingChanged field, which OnFormattingChanged
    /// invokes.
    /// </summary>
    public event FormattingChangedEvent FormattingChanged
    {
      add
      {
        _FormattingChanged += value;
      }
      remove
      {
        if (_FormattingChanged != null)
          _FormattingChanged -= value;
      }
    }
    private event FormattingChangedEvent _FormattingChanged; //Used for locking

    /// <summary>
    /// Local subscribers run first, then the mediator publication. An exception from either is
    /// wrapped and published rather than thrown, and a throwing subscriber stops the publication.
    /// </summary>
    private void OnFormattingChanged(string MeasurementType)
    {
      try
      {
        if (_FormattingChanged != null)
          _FormattingChanged(this, new FormatChangeEventArgs(MeasurementType));

        EventMediatorFacade.Publish(new LocalUnitFormatChangedEventArgs(MeasurementType));
      }
      catch (Exception error)
      {
        Torrimex.Toolkit.ExceptionManagement.ExceptionManager.Publish(new Exception("NauticalFormatProvider : Error Invoking FormatChange event delegate", error));
      }

    }

    #endregion //Event Handlers Methods

    #region Initialize

    public void Initialize()
    {
      // Locking the instance keeps concurrent first calls from building the table twice.
      lock (this)
      {
        if (_CustomFormatters == null)
        {
          // Capacity hint 20 and case-insensitive keys, which is what lets lookups elsewhere
          // ignore case.
          _CustomFormatters = new HybridDictionary(20, true);

          _SystemWideFormatDataset = DataCache.Instance.GetDataSet(typeof(SystemWideFormatDataset)) as SystemWideFormatDataset;

          Type baseFormatterType = typeof(BaseFormatter);

          _CustomFormatters.Clear();

          //Load all custom formats from this assembly and add to the custom formatters list
          Type[] types = GetType().Assembly.GetTypes();
          foreach (Type type in types)
          {
            try
            {
              if (!type.IsValueType)
              {
                // AllowMultiple lets one class carry several names. Each attribute creates its own
                // instance with that name, which needs a public constructor taking one string.
                foreach (CustomFormatterAttribute attribute in type.GetCustomAttributes(typeof(CustomFormatterAttribute), true))
                {
                  if ((attribute != null) && (baseFormatterType.IsAssignableFrom(type)))
                  {
                    BaseFormatter fmt = Activator.CreateInstance(type, new object[] { attribute.FormatName }) as BaseFormatter;
                    // A missing dataset entry throws here before insertion, so that name is
                    // skipped, and so are later attributes on the same type.
                    fmt.DefaultFormatString = SetupDefaultFormatString(attribute.FormatName);

                    // On a duplicate name the first registration is kept; the thrown error is
                    // caught below and published, and the scan goes on with the next type.
                    if (_CustomFormatters[attribute.FormatName.ToLower()] == null)
                      _CustomFormatters[attribute.FormatName.ToLower()] = fmt;
                    else
                    {
                      string error = string.Format("NauticalFormatProvider : The Custom Formatter type {0} named {1} could not be added as there already exists a custom formatter with the same name!", type.Name, attribute.FormatName);
                      throw new InvalidOperationException(error);
                    }
                  }
                }
              }
            }
            catch (Exception ex)
            {
              Torrimex.Toolkit.ExceptionManagement.ExceptionManager.Publish(ex);
            }
          }
        }
      }
    }

    #endregion //Initialize

    #region Private Data Members

    private SystemWideFormatDataset _SystemWideFormatDataset;
    private IDictionary _CustomFormatters;
    private double _Variation;

    #endregion //Private Data Members
  }

  /// <summary>
  /// Carries the measurement type name given to OnFormattingChanged.
  /// </summary>
  public class FormatChangeEventArgs : EventArgs
  {
    public readonly string MeasurementType;

    public FormatChangeEventArgs(string MeasurementType)
    {
      this.MeasurementType = MeasurementType;
    }
  }
}
