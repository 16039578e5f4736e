/*
 * Formats angles for four measurement kinds: absolute bearings, relative bearings, port/starboard
 * bearings and plain angles. The measurement type given to the constructor decides which path
 * Format takes. Absolute bearings may first be shifted to magnetic, then go through the base
 * formatter and get a true or magnetic suffix. The other three kinds are turned into whole
 * degrees, wrapped into 0..359 and built here with side letters, port/starboard abbreviations or
 * arrows. The position bearing mode comes from the cached global settings at construction and is
 * reloaded whenever that dataset refreshes, while the heading channel and magnetic-variation
 * availability are pushed in through setters. ConvertValue and ConvertValueToInvariant map degree
 * values to and from radians for the base class's unit handling.
 */
using System;
using System.Globalization;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatter(Conversion.Angle)]
    [CustomFormatter(Conversion.Bearing)]
    [CustomFormatter(Conversion.BearingRel)]
    [CustomFormatter(Conversion.BearingPortStarboard)]
    internal class BearingFormatter : BaseFormatter
    {
        #region private fields

        /// <summary>
        /// The side, true and magnetic suffixes are looked up once in the static constructor and
        /// are not looked up again; _Port and _Starboard below are handled the same way through
        /// field initializers.
        /// </summary>
        private static readonly string _Left;
        private static readonly string _Right;
        private static readonly string _True;
        private static readonly string _Magnetic;

        private static readonly string _Port = LT.Get("_abbrPort");
        private static readonly string _Starboard = LT.Get("_abbrStbd");

        /// <summary>
        /// Initialize reloads only _PositionBearingMode; _SelectedHeadingChannel and _HasMagVar
        /// change only through the setters below, so until a caller sets them they keep their
        /// defaults (false for _HasMagVar).
        /// </summary>
        private BearingMode _PositionBearingMode;
        private BearingMode _SelectedHeadingChannel;
        private bool _HasMagVar;
        
        private NavsuiteGlobalSettings _NavsuiteGlobalSettings;

        /// <summary>
        /// Units handed to the base formatter; ConvertValue turns a degree value into whichever of
        /// these the format's unit ID selects, and Rad is the only one that changes the number.
        /// </summary>
        private static UnitDefinition[] BearingFmtUnits =
        {
            new UnitDefinition("Deg", Conversion.DegreesSymbol.ToString(), "Deg", true),
            new UnitDefinition("Rad", " rad", "Rad"),
            new UnitDefinition("DegRel", Conversion.DegreesSymbol.ToString(), "DegRel")
        };
        #endregion

        #region public properties

        /// <summary>
        /// Write-only; Format reads it to pick the true or magnetic suffix and to decide whether a
        /// Var format is shifted to magnetic, and Initialize overwrites it on the next settings
        /// refresh.
        /// </summary>
        internal BearingMode PositionBearingMode
        {
            set
            {
                _PositionBearingMode = value;
            }
        }

        /// <summary>
        /// Together with the position bearing mode, decides whether an absolute bearing needs a
        /// magnetic variation that may be unavailable.
        /// </summary>
        internal BearingMode SelectedHeadingChannel
        {
            set
            {
                _SelectedHeadingChannel = value;
            }
        }

        /// <summary>
        /// When false and the heading channel and position mode use different references, Format
        /// returns LT.NoValue for absolute bearings whose format does not contain Pos.
        /// </summary>
        internal bool HasMagVar
        {
            set
            {
                _HasMagVar = value;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Picks the default format string from the measurement type; any other type leaves
        /// DefaultFormatString unchanged here. The subscription afterwards is what routes dataset
        /// refreshes to Instance_CachedDataSetRefreshed.
        /// </summary>
        public BearingFormatter(string MeasurementType)
            : base(MeasurementType, BearingFmtUnits)
        {

            switch (MeasurementType)
            {
                case Conversion.Bearing:
                    DefaultFormatString = "ns.Bearing.Deg.-u[000]";
                    break;

                case Conversion.BearingRel:
                    DefaultFormatString = "ns.BearingRel.DegRel.-u[000]";
                    break;

                case Conversion.BearingPortStarboard:
                    DefaultFormatString = "ns.BearingPortStarboard.Deg.-u[000]";
                    break;

                case Conversion.Angle:
                    DefaultFormatString = "ns.Angle.Deg.-u[000]";
                    break;
            }
         
            // Subscribe for settings updates
            Initialize();
            EventMediatorFacade.Subscribe(this);
        }        

        /// <summary>
        /// Reloads settings only when the refreshed dataset's name equals the full type name of
        /// NavsuiteGlobalSettings; refreshes of other datasets are ignored.
        /// </summary>
        [EventHandler(typeof(CachedDataSetRefreshedEventArgs))]
        private void Instance_CachedDataSetRefreshed(string dataSetName)
        {
            if (dataSetName == typeof(NavsuiteGlobalSettings).FullName)
            {
                Initialize();
            }
        }

        #endregion
        
        #region string Format() overrides

        public override string Format(string format, object arg, IFormatProvider formatProvider)
        {
            string bearing = string.Empty;

            if (MeasurementType == Conversion.Bearing)
            {
                // if bearing mode is magnetic, convert the value to an absolute magnetic bearing
                // before the conversion is done in the base class
                if (format != null && format.StartsWith("Var") && _PositionBearingMode.Equals(BearingMode.Magnetic))
                {
                    double magneticValue;
                    // The value is shifted only when it parses; otherwise arg is passed on
                    // unchanged.
                    if (ConvertToAbsoluteMagneticBearing(arg, out magneticValue))
                    {
                        arg = magneticValue;
                    }
                }
                else
                {
                    // show no value when requesting bearings, but bearing system variance doesn't exist
                    // in the cache 
                    if ((_SelectedHeadingChannel == BearingMode.Magnetic && _PositionBearingMode == BearingMode.True) ||
                        (_SelectedHeadingChannel == BearingMode.True && _PositionBearingMode == BearingMode.Magnetic))
                    {
                        if (!_HasMagVar)
                        {
                            // A null format counts as a non-position format and yields no value.
                            if (format == null || !format.Contains("Pos"))
                                return LT.NoValue;
                        }
                    }

                    // convert to degree variance from grid
                    format = "Var.+u[000]";
                }
                
                // Only a Var format with the position mode magnetic keeps its own format; every
                // other request arrives here with Var.+u[000], so any unit or precision the caller
                // asked for is dropped.
                bearing = base.Format(format, arg, formatProvider);
                // The suffix follows _PositionBearingMode, not the heading channel.
                bearing = AddBearingModeToFormatString(bearing);
            }
            else if (MeasurementType == Conversion.BearingRel)
            {
                // A null format here gives the unpadded side-letter form, and any other format
                // gives the padded form; see GetRelativeBearing.
                bearing = GetRelativeBearing(format, arg, formatProvider);
            }
            else if (MeasurementType == Conversion.BearingPortStarboard)
            {
                // An empty format selects the zero-padded 0..180 magnitude, and the side comes
                // from the port/starboard suffix instead, e.g. 270 becomes 090° plus the port
                // abbreviation.
                bearing = GetRelativeBearing("", arg, formatProvider);
                bearing = AddPortStarboardToFormatString(bearing, arg);
            }
            else if (MeasurementType == Conversion.Angle)
            {
                // Same padded 0..180 magnitude as for port/starboard, with the side shown by an
                // arrow on one side of the text.
                bearing = GetRelativeBearing("", arg, formatProvider);
                bearing = AddArrow(bearing, arg);
            }

            // Applies to every measurement type in this overload and replaces any 360 in the text,
            // so a bearing rendered as 360 shows as 000.
            bearing = bearing.Replace("360","000");

            return bearing;
        }

        /// <summary>
        /// Shorter path with no magnetic shift, no missing-variation check and no 360-to-000
        /// replacement; relative bearings get the unpadded side-letter form because the format
        /// passed is null.
        /// </summary>
        public override string Format(object arg, bool showUnits)
        {
            string bearing = string.Empty;
            if (MeasurementType == Conversion.Bearing)
            {
                bearing = base.Format(arg, showUnits);
                bearing = AddBearingModeToFormatString(bearing);
            }
            else if (MeasurementType == Conversion.BearingRel)
            {
                bearing = GetRelativeBearing(null, arg, null);
            }
            else if (MeasurementType == Conversion.BearingPortStarboard)
            {
                bearing = GetRelativeBearing("", arg, null);
                bearing = AddPortStarboardToFormatString(bearing, arg);
            }
            else if (MeasurementType == Conversion.Angle)
            {
                bearing = GetRelativeBearing("", arg, null);
                bearing = AddArrow(bearing, arg);
            }

            return bearing;
        }

        /// <summary>
        /// Subtracts the current magnetic variation, then adds 360 and takes % 360, e.g. 10 with a
        /// variation of 15 gives (10 - 15 + 360) % 360 = 355. Parsing uses the current culture, arg
        /// must not be null, and on false magneticValue is 0.
        /// </summary>
        private bool ConvertToAbsoluteMagneticBearing(object arg, out double magneticValue)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), NumberStyles.Float, null, out value))
            {
                magneticValue = (value - NauticalFormatProvider.Instance.MagneticVariation + 360.0) % 360;
                return true;
            }

            magneticValue = 0;
            return false;
        }

        /// <summary>
        /// Convert.ToInt32 turns arg into whole degrees, rounding a double half to even. Adding 720
        /// before % 360 lands inputs down to -720 in 0..359, e.g. -30 gives 330; below that, C#'s
        /// remainder keeps the sign and the result stays negative.
        /// </summary>
        private string GetRelativeBearing(string format, object arg, IFormatProvider formatProvider)
        {
            Int32 Number = Convert.ToInt32(arg);
            Number = (Number + 720) % 360;

            // A null format gives the side form: angles past 180 are taken as negative, e.g. 359
            // becomes -1 and prints 1° with the left abbreviation, 90 prints 90° with the right
            // one, and 0 and 180 carry no side letter.
            if (format == null)
            {
                // Don't follow standard rounding rules for conversion from 359 -> 179R.
                if (Number > 180)
                {
                    Number = Number - 360;
                }
                if (Number == 180)
                {
                    return "180" + Conversion.DegreesSymbol;                    
                }
                if (Number < 0)
                {
                    return (-Number).ToString() + Conversion.DegreesSymbol + _Left;
                }
                if (Number > 0)
                {
                    return Number.ToString() + Conversion.DegreesSymbol + _Right;
                }

                return "0" + Conversion.DegreesSymbol;
            }
            else
            {
                // A format starting with 360 keeps the full 0..359 value unpadded. Every other
                // format gives the magnitude off the bow padded to three digits, e.g. 270 becomes
                // -90 and then 090°.
                if (format.StartsWith("360"))
                {
                    return Number.ToString() + Conversion.DegreesSymbol;
                }
                if (Number > 180)
                {
                    Number = Number - 360;
                }
                Number = Math.Abs(Number);
                if (Number == 180)
                {
                    return string.Format("{0:000}{1}", 180, Conversion.DegreesSymbol);
                }
                if(Number == 0)
                {
                    return string.Format("{0:000}{1}", 0, Conversion.DegreesSymbol);
                }

                return string.Format("{0:000}{1}", Number, Conversion.DegreesSymbol);
            }
        }

        /// <summary>
        /// Appends the true suffix for BearingMode.True and the magnetic suffix for every other
        /// mode.
        /// </summary>
        private string AddBearingModeToFormatString(string bearing)
        {
            return bearing + (_PositionBearingMode == BearingMode.True ? _True : _Magnetic);
        }

        /// <summary>
        /// Uses the same rounding and wrap as GetRelativeBearing: 1..179 get the starboard
        /// abbreviation, 181..359 get the port one, and 0 and 180 get none.
        /// </summary>
        private string AddPortStarboardToFormatString(string bearing, object arg)
        {
            Int32 Number = Convert.ToInt32(arg);
            Number = (Number + 720) % 360;

            if (Number == 0 || Number == 180)
            {
                return bearing;
            }
            else
                return bearing + (Number < 180 ? _Starboard : _Port);
        }

        /// <summary>
        /// Values 1..179 get « after the text and 181..359 get » before it; 0 and 180 are returned
        /// unchanged.
        /// </summary>
        private string AddArrow(string bearing, object arg)
        {
            Int32 Number = Convert.ToInt32(arg);
            Number = (Number + 720) % 360;

            if (Number == 0 || Number == 180)
            {
                return bearing;
            }
            if (Number < 180)
            {
                return bearing + " «";
            }
            else
                return "» " + bearing;
        }
        #endregion

        #region UnitConversion

        /// <summary>
        /// Wraps the parsed value into [0, 360) before converting, e.g. -30 becomes 330 and 450
        /// becomes 90; Rad then multiplies by the radians-per-degree factor, so 90 gives about
        /// 1.5708. An unparseable arg comes back as 0.0 because TryParse zeroes its out value.
        /// </summary>
        protected override object ConvertValue(int conversion, object arg)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), NumberStyles.Float, null, out value))
            {
                // Take mod 360 of the arg
                value %= 360;
                // We want only positive values
                if (value < 0)
                    value += 360;

                switch (conversion)
                {
                    case (int)BearingFmtConsts.UnitIDDeg:
                        // default unit - do nothing
                        break;

                    case (int)BearingFmtConsts.UnitIDRad:
                        value *= 0.017453292519943295;
                        break;

                    case (int)BearingFmtConsts.UnitIDDegRel:
                        break;              
                }
            }

            return value;
        }

        /// <summary>
        /// Reverse of ConvertValue for radians: divides by the same factor to get degrees back and,
        /// like ConvertValue, returns 0.0 for text that does not parse.
        /// </summary>
        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), NumberStyles.Float, null, out value))
            {
                value %= 360;
                if (value < 0)
                    value += 360;

                switch (conversion)
                {
                    case (int)BearingFmtConsts.UnitIDDeg:
                        // default unit - do nothing
                        break;

                    case (int)BearingFmtConsts.UnitIDRad:
                        value /= 0.017453292519943295;
                        break;

                    case (int)BearingFmtConsts.UnitIDDegRel:
                        break;
                }
            }

            return value;
        }

        #endregion

        #region Methods for init/w settings
        /// <summary>
        /// Initialize the BearingFormatter's cached settings
        /// </summary>
        public void Initialize()
        {
            // The lock makes overlapping calls from the constructor and from refresh events run
            // one at a time.
            lock (this)
            {
                _NavsuiteGlobalSettings = DataCache.Instance.GetDataSet(typeof(NavsuiteGlobalSettings)) as NavsuiteGlobalSettings;
                // If the dataset is not in the cache, the current mode is kept as it was.
                if (_NavsuiteGlobalSettings != null)
                {
                    NavsuiteGlobalSettings.GlobalSettingsRow positionBearingModeRow = _NavsuiteGlobalSettings.GlobalSettings.FindBySettingName("PositionBearingMode");

                    if (positionBearingModeRow != null)
                    {
                        // The setting value is parsed as a 16-bit number and cast to BearingMode,
                        // so it must hold the enum's numeric value, not its name; a missing row
                        // falls back to True.
                        _PositionBearingMode = (BearingMode)Convert.ToInt16(positionBearingModeRow.SettingValue);
                    }
                    else
                        _PositionBearingMode = BearingMode.True;
                }
            }
        }
                
        #endregion

        /// <summary>
        /// static constructor to init. constants
        /// </summary>
        static BearingFormatter()
        {
            _Left = LT.Get("_abbrLeft");
            _Right = LT.Get("_abbrRight");
            _True = LT.Get("_abbrTrue");
            _Magnetic = LT.Get("_abbrMagnetic");
        }
    }
}
