/*
 * Turns a count of seconds since Conversion.UTCTimeDatum into UTC time, local time or local date
 * text, shifting local values by a time zone offset held in hours. Initialize reads the system
 * time zone and the date format from the cached global settings; it runs at construction and on
 * every refresh of that dataset. Between refreshes, mediator events for date format and time zone
 * changes update the same two fields. RenderString takes either a ready DateTime or raw seconds,
 * which ConvertValue turns into a DateTime for the selected unit, and writes it in the pattern
 * that unit calls for.
 */
using System;
using Torrimex.Navsuite.Common.UnitConversion.Constants;


using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Logging;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatter(Conversion.TimeLocal)]
    [CustomFormatter(Conversion.DateLocal)]
    [CustomFormatter(Conversion.UTC)]
    internal class TimeFormatter : BaseFormatter
    {
        /// <summary>
        /// Tick counts above this ceiling make ConvertValue return null instead of attempting the
        /// DateTime arithmetic.
        /// </summary>
        private const long TICKSCEILING = 4611686018427387904;

        /// <summary>
        /// The three local units come before the two UTC ones; RenderString compares unit IDs
        /// against UnitIDUTC24H and treats lower IDs as local.
        /// </summary>
        private static readonly UnitDefinition[] TimeFmtUnits =
        {
            new UnitDefinition("24L", "(Local)", "24H Local"),
            new UnitDefinition("12L", "(Local)", "12H Local"),
            new UnitDefinition("24D", "(Date)", "24D DateLocal"),
            new UnitDefinition("24U", "(UTC)", "24H UTC", true),
            new UnitDefinition("12U", "(UTC)", "12H UTC")
        };
        /// <summary>
        /// Offset from UTC in hours, kept as a decimal so half-hour zones keep their fraction.
        /// </summary>
        private decimal _TimeZoneOffset;
        private NavsuiteGlobalSettings _NavsuiteGlobalSettings;
        private string _CurrentDisplayUnit = string.Empty;
        /// <summary>
        /// Custom .NET date pattern used by every time and date unit; replaced by the
        /// SystemDateFormat setting or a SystemDateFormatChanged event.
        /// </summary>
        private string _DateFormat = "MM/dd/yy";

        public TimeFormatter(string MeasurementType)
            : base(MeasurementType, TimeFmtUnits)
        {
            // Matches the measurement type literals; any unknown type falls to the UTC default.
            switch (MeasurementType)
            {
                case "TimeLocal":
                    DefaultFormatString = "ns.TimeLocal.12L.-u";
                    break;

                case "DateLocal":
                    DefaultFormatString = "ns.DateLocal.24D.-u";
                    break;

                case "UTC":
                default:
                    DefaultFormatString = "ns.UTC.24U.-u";
                    break;
            }

            // Initialize expects the NavsuiteGlobalSettings dataset to be in the cache already,
            // since it reads that dataset's rows directly; the subscription afterwards routes
            // later refreshes and change events here.
            Initialize();

            EventMediatorFacade.Subscribe(this);
        }


        /// <summary>
        /// Initialize the TimeFormatter's cached time settings
        /// </summary>
        public void Initialize()
        {
            // The lock keeps overlapping calls from the constructor and from refresh events from
            // interleaving their updates of the offset and the date format.
            lock (this)
            {
                _NavsuiteGlobalSettings = DataCache.Instance.GetDataSet(typeof(NavsuiteGlobalSettings)) as NavsuiteGlobalSettings;
                NavsuiteGlobalSettings.GlobalSettingsRow systemTimeZoneRow = _NavsuiteGlobalSettings.GlobalSettings.FindBySettingName("SystemTimeZone");

                // Calculate the time zone offset
                TimeZoneInformation tz = TimeZoneInformation.CurrentTimeZone;
                // Without a SystemTimeZone row the machine's current zone is used. With one, a
                // different name first publishes SystemTimeZoneChangedEventArgs so subscribers,
                // this type's handler among them, can react, and the offset is then computed from
                // the named zone.
                if (systemTimeZoneRow == null)
                {
                    // ignore the setting
                    tz = TimeZoneInformation.CurrentTimeZone;
                }                   
                else
                {
                    // compare the currently cached system time zone with the time zone stored in
                    // the cached data settings, and if different then publish a 
                    // SystemTimeZoneChangedEventArgs event so system clock is updated
                    if (systemTimeZoneRow.SettingValue != tz.Name)
                    {
                        EventMediatorFacade.Publish(new SystemTimeZoneChangedEventArgs(systemTimeZoneRow.SettingValue));
                    }

                    tz = TimeZoneInformation.FromName(systemTimeZoneRow.SettingValue);
                }
                
                // The DST or standard bias is already the zone's whole offset in minutes east, so
                // no base bias or sign flip is needed; SystemTimeZoneOffsetChanged gets the same.
                _TimeZoneOffset = (TimeZoneInformation.IsDayLightSaving(tz.Name) ?
                                    tz.DaylightBias : tz.StandardBias);
                // Minutes become hours, e.g. 330 gives 5.5 and -300 gives -5.
                if (_TimeZoneOffset != 0)
                    _TimeZoneOffset = _TimeZoneOffset / 60;

                // Set the string format for dates
                NavsuiteGlobalSettings.GlobalSettingsRow dateFormatRow = _NavsuiteGlobalSettings.GlobalSettings.FindBySettingName("SystemDateFormat");
                // A missing SystemDateFormat row restores the default pattern, undoing any earlier
                // change made by an event.
                if (dateFormatRow == null)
                {
                    _DateFormat = "MM/dd/yy";
                }
                else
                {
                    _DateFormat = dateFormatRow.SettingValue;
                }
            }
        }
        
        #region cached dataset callback methods

        /// <summary>
        /// Event mediator callback when the cached dataset gets refreshed
        /// </summary>
        /// <param name="dataSetName"></param>
        [EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
        private void Instance_CachedDataSetRefreshed(string dataSetName)
        {
            // Only a refresh of NavsuiteGlobalSettings, matched by full type name, reloads the
            // settings.
            if (dataSetName == typeof(NavsuiteGlobalSettings).FullName)
            {
                Initialize();
            }
        }

        #endregion

        #region time/date formatting callback methods

        /// <summary>
        /// Event mediator callback when the system date format is changed
        /// </summary>
        /// <param name="newFormat">the new format string (i.e <a href="http://msdn2.microsoft.com/en-us/library/8kb3ddd4.aspx">Custom Date and Time Format Strings</a>)</param>
        [EventHandler(typeof(SystemDateFormatChangedEventArgs))]
        private void SystemDateFormatChanged(string newFormat)
        {
            // A null format is ignored and the current pattern is kept.
            if (newFormat != null)
            {
                _DateFormat = newFormat;
            }
        }

        /// <summary>
        /// Event mediator callback when the system time zone is changed
        /// </summary>
        /// <param name="newTimeZone">The new time zone name</param>
        [EventHandler(typeof(SystemTimeZoneChangedEventArgs))]
        private void SystemTimeZoneOffsetChanged(string newTimeZone)
        {
            // Adds the zone's daylight or standard bias to its base bias, turns minutes into hours
            // and negates the result, e.g. a bias of 300 with a standard bias of 0 gives 5 and
            // then -5. Initialize replaces this value on the next settings refresh.
            TIME_ZONE_INFORMATION timeZoneInfo = TimeZoneInformation.GetTimeZoneInfo(newTimeZone);
            _TimeZoneOffset = timeZoneInfo.bias;

            if (TimeZoneInformation.IsDayLightSaving(newTimeZone))
                _TimeZoneOffset += timeZoneInfo.daylightBias;
            else
                _TimeZoneOffset += timeZoneInfo.standardBias;

            if (_TimeZoneOffset != 0)
                _TimeZoneOffset = _TimeZoneOffset / 60;

            _TimeZoneOffset *= -1;
        }

        #endregion

        #region Properties

        public override string CurrentDisplayUnit
        {
            get { return _CurrentDisplayUnit; }
        }

        public override string CurrentDisplayUnitDisplayString
        {
            get { return _CurrentDisplayUnit; }
        }

        #endregion

        #region Time-specific UnitConversion

        /// <summary>
        /// Parses with the current culture and default number styles, then checks the rounded
        /// second count, in ticks, against TICKSCEILING before building any date. An unparseable
        /// arg, a value past the ceiling or any exception gives null.
        /// </summary>
        protected override object ConvertValue(int conversion, object arg)
        {
            double value;
            if (double.TryParse(arg.ToString(), out value))
            {
                try
                {
                    long num_ticks = (Convert.ToInt64(value) * TimeSpan.TicksPerSecond) + Conversion.UTCTimeDatum.Ticks;
                    if (num_ticks > TICKSCEILING)
                        return null;
                    
                    // AddSeconds keeps the fractional seconds, while the ceiling check above used
                    // the rounded whole seconds.
                    DateTime timeUTC = Conversion.UTCTimeDatum.AddSeconds(value);   // UTC time
                    // The hour offset is rounded to whole seconds, e.g. 5.5 hours gives 19800.
                    int timeZoneOffset = Convert.ToInt32(_TimeZoneOffset * TimeSpan.SecondsPerHour);
                    DateTime timeLocal = timeUTC.AddSeconds(timeZoneOffset);          // Local Time 

                    // The local date drops the time of day, UTC units get the unshifted time, and
                    // both local clock units and any unknown ID get local time.
                    switch (conversion)
                    {
                        case (int)TimeFmtConsts.UnitIDLocalDate:
                            arg = timeLocal.Date;
                            break;

                        case (int)TimeFmtConsts.UnitIDUTC24H:
                        case (int)TimeFmtConsts.UnitIDUTC12H:
                            arg = timeUTC;
                            break;

                        case (int)TimeFmtConsts.UnitIDLocal24H:
                        case (int)TimeFmtConsts.UnitIDLocal12H:
                        default:
                            arg = timeLocal;
                            break;

                    }
                    return arg;
                }
                catch (Exception e)
                {
                    // Logs the message and the inputs, then returns null, which RenderString
                    // passes on as its result.
                    TraceLogFilter.Default.WriteLine(System.Diagnostics.TraceLevel.Error, "Problem in timeFormatter {0}", e.Message);
                    TraceLogFilter.Default.WriteLine(System.Diagnostics.TraceLevel.Error, "arg {0}; Conversion {1}", arg, conversion);
                    return null;
                }
            }

            return null;
        }

        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// A DateTime arg is used as given, except that a UTC value under a local unit ID is
        /// shifted by the offset and marked Local. Local or Unspecified values are never shifted,
        /// so they must already be in the wanted zone. Any other arg goes through ConvertValue, and
        /// a null from it comes back as null.
        /// </summary>
        internal override string RenderString(FmtFlags flags, object arg)
        {
            DateTime dt;
            object dateTime = null;
            if (arg is DateTime)
            {
                dt = (DateTime)arg;
                // check to see if DateTime arg is Utc
                // add the time zone offset to convert from Utc to local for the local units
                if ((dt.Kind == DateTimeKind.Utc) && (flags.UnitID < (int)TimeFmtConsts.UnitIDUTC24H))
                {
                    dt = new DateTime(dt.Ticks + Convert.ToInt64(TimeSpan.TicksPerHour * _TimeZoneOffset), DateTimeKind.Local);
                }
            }
            else
            {
                dateTime = this.ConvertValue(flags.UnitID, arg);

                if (dateTime == null)
                {
                    return null;
                }

                dt = (DateTime)dateTime;
            }
          
            string returnStr = null;
            // Clock units write the time, a newline and then the date in _DateFormat: 14:05 for
            // 24-hour, or 2:05PM for 12-hour under a culture whose PM designator is PM. Unknown
            // unit IDs fall back to the culture's long time pattern.
            switch (flags.UnitID)
            {
                case (int)TimeFmtConsts.UnitIDLocalDate:
                    returnStr = dt.Date.ToString(_DateFormat);
                    break;
                case (int)TimeFmtConsts.UnitIDLocal24H:
                case (int)TimeFmtConsts.UnitIDUTC24H:
                    returnStr = dt.ToString("HH:mm" + "\n" + _DateFormat);
                    break;
                case (int)TimeFmtConsts.UnitIDLocal12H:
                case (int)TimeFmtConsts.UnitIDUTC12H:
                    returnStr = dt.ToString("h:mmtt" + "\n" + _DateFormat);
                    break;
                default:
                    returnStr = string.Format("{0:T}", dt);
                    break;
            }

            return returnStr;
        }

        #endregion
    }
}
