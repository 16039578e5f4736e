/*
 * Formats a latitude given in decimal degrees as degrees and minutes, or as degrees, minutes and
 * seconds, followed by a north or south marker. RenderString picks the branch from the unit ID in
 * the parsed flags and hands any other unit to the base formatter. The helpers split the magnitude
 * with Angle and carry rounding overflow, so no minutes or seconds field prints as 60.
 */
using System;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Geo;
using Torrimex.Toolkit.LanguageTranslation;


namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatter(Conversion.Latitude)]
    internal class LatitudeFormatter : BaseFormatter
    {
        /// <summary>
        /// No DegMinSec entry is listed; the Dec entry (ID 1) takes that branch.
        /// </summary>
        private static UnitDefinition[] LatitudeFmtUnits =
        {
            new UnitDefinition("DegMins", "" , "DegMins", true),
            new UnitDefinition("Dec", "", "Dec"),
        };

        public LatitudeFormatter(string MeasurementType)
            : base(MeasurementType, LatitudeFmtUnits)
        {
            DefaultFormatString = "ns.Latitude.DegMins.-u";
        }

        #region UnitConversion

        /// <summary>
        /// Values pass through as degrees for every unit; the unit only matters in RenderString.
        /// </summary>
        protected override object ConvertValue(int conversion, object arg)
        {
            return Convert.ToDouble(arg);
        }
        
        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
        internal override string RenderString(FmtFlags flags, object arg)
        {

            double degrees = Convert.ToDouble(arg);

            if (flags.IsValid && flags.UnitID == (int)LatitudeFmtConsts.UnitIDDegMins)
            {
               
                // Magnitudes under 0.00001 degrees print as zeros with no hemisphere marker, so a
                // tiny negative value never shows as south.
                if (Math.Abs(degrees) < 0.00001)
                    return string.Format(LT.NumberFmt, "00{0}00.000{1}", Conversion.DegreesSymbol, Conversion.MinutesSymbol);
                else
                    return string.Format(LT.NumberFmt, "{0}{1}", GetAngleDegMin(degrees), GetNorthSouthString(degrees));
            }
            else if (flags.IsValid && flags.UnitID == (int)LatitudeFmtConsts.UnitIDDegMinSec)
            {
                // Same zero shortcut with a wider threshold, again with no hemisphere marker.
                if (Math.Abs(degrees) < 0.00003)
                    return string.Format("00{0}00{1}00.0{2}", Conversion.DegreesSymbol, Conversion.MinutesSymbol, Conversion.SecondsSymbol);
                else
                    return string.Format(LT.NumberFmt, "{0}{1}", GetAngleDegMinSec(degrees), GetNorthSouthString(degrees));
            }

            // Invalid flags and any other unit fall back to the base rendering.
            return base.RenderString(flags, arg);
        }

        private string GetAngleDegMin(double angleDeg)
        {
            int deg;
            double min;
            bool neg;
            Angle ang = Angle.Deg(angleDeg);

            ang.ToDegMin(out deg, out min, out neg);
            
            //round up to next whole deg to avoid "60.000'" (ID - 2413)
            if (min >= 59.9995)
            { 
                // Minutes from 59.9995 up would round to 60.000 under the 00.000 pattern, so they
                // carry into the degree, e.g. 12° 59.9996' prints as 13°00.000'.
                deg++;
                min = 0;
            }

            // The degree is printed without a sign because the hemisphere marker carries it.
            return string.Format(LT.NumberFmt, "{0:00}{1}{2:00.000}{3}", Math.Abs(deg), Conversion.DegreesSymbol, min, Conversion.MinutesSymbol);
        }

        private string GetAngleDegMinSec(double angleDeg)
        {
            int deg, min;
            double sec;
            bool neg;
            Angle ang = Angle.Deg(angleDeg);

            ang.ToDegMinSec(out deg, out min, out sec, out neg);

            // round up to next whole deg to avoid "60"
            if (sec >= 59.95)     // ID - 2413
            {
                // Seconds from 59.95 up would print as 60.0, so they carry into the minute and,
                // when that reaches 60, into the degree, e.g. 12° 59' 59.97 seconds prints as
                // 13°00'00.0.
                min++;
                sec = 0;

                if (min == 60)
                {
                    deg++;
                    min = 0;
                }
            }
            return string.Format(LT.NumberFmt, "{0:00}{1}{2:00}{3}{4:00.0}{5}", Math.Abs(deg), Conversion.DegreesSymbol, min, Conversion.MinutesSymbol, sec, Conversion.SecondsSymbol);
        }

        private string GetNorthSouthString(double latDeg)
        {
            // Zero counts as north.
            return (latDeg >= 0) ? Conversion.North : Conversion.South;
        }


    }
}
