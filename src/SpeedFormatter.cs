/*
 * Converts speeds held in the mps unit into Knots, MPH or KPH and back. The default shows KPH to
 * one decimal followed by the unit text. ConvertValue multiplies by a per-meter distance constant
 * divided by HoursPerSecond, and ConvertValueToInvariant divides by the same ratio, so each case
 * number must match its table position.
 */
using Torrimex.Navsuite.Common.UnitConversion.Constants;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// Example of a simpliistic formatter. Never seen any complex formatters be happy with a Speeds many values! :)
    /// </summary>
    [CustomFormatterAttribute("Speed")]
    internal class SpeedFormatter : BaseFormatter
    {
        /// <summary>
        /// Index 0, mps, is not scaled in either direction. Indexes 1 to 3 map to cases 1 to 3
        /// below.
        /// </summary>
        static private UnitDefinition[] SpeedFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("mps", " m/s", "ms", true),
            new UnitDefinition("Knots", " kn", "kn"),
            new UnitDefinition("MPH", " Mph", "mph"),
            new UnitDefinition("KPH", " km/h", "kph"),
        };

        public SpeedFormatter( string MeasurementType)
            : base( MeasurementType, SpeedFmtUnits)

        {
            // This gives unit index 3, unit text shown and pattern 0.0, so RenderString formats
            // the value with {0:0.0}{1}.
            DefaultFormatString = "ns.Speed.KPH.+u[0.0]";
        }

        protected override object ConvertValue(int conversion, object arg)
        {
            double value = 0.0;
            // Unparsable input yields 0.0 rather than null, so Format never falls back to the
            // argument's own formatting.
            if ( double.TryParse( arg.ToString(), System.Globalization.NumberStyles.Float, null, out value))
            {
                switch (conversion)
                {
                    case 0: break;
                    case 1: value *= Conversion.NauticalMilesPerMeter / Conversion.HoursPerSecond; break;
                    case 2: value *= Conversion.StatuteMilePerMeters / Conversion.HoursPerSecond; break;
                    case 3: value *= Conversion.KmPerMeter / Conversion.HoursPerSecond; break;
                }
            }
            return value;
        }
        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), System.Globalization.NumberStyles.Float, null, out value))
            {
                switch (conversion)
                {
                    case 0: break;
                    case 1: value /= Conversion.NauticalMilesPerMeter / Conversion.HoursPerSecond; break;
                    case 2: value /= Conversion.StatuteMilePerMeters / Conversion.HoursPerSecond; break;
                    case 3: value /= Conversion.KmPerMeter / Conversion.HoursPerSecond; break;
                }
            }
            return value;
        }
    }
}
