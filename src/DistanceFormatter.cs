/*
 * Converts distances held in meters to one of seven units and back, serving the Depth,
 * DistanceSmall and DistanceLarge measurement types with one shared unit table. The constructor
 * picks a default unit and decimal pattern for each type. ConvertValue multiplies by a per-meter
 * constant chosen by table index, and ConvertValueToInvariant divides by the same constant, so the
 * switch cases must stay aligned with the table order.
 */
using Torrimex.Navsuite.Common.UnitConversion.Constants;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Depth")]
    [CustomFormatterAttribute("DistanceSmall")]
    [CustomFormatterAttribute("DistanceLarge")]
    internal  class DistanceFormatter : BaseFormatter
    {
        /// <summary>
        /// Order matters: ConvertValue's cases refer to these positions by number. Meters, at index
        /// 3, has no case, so its value passes through unchanged.
        /// </summary>
        static private UnitDefinition[] DistanceFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("NauticalMiles", " nm", "nm"),
            new UnitDefinition("Miles", " mi", "mi"),
            new UnitDefinition("Kilometers", " km", "km"),
            new UnitDefinition("Meters", " mtr", "mtr", true),
            new UnitDefinition("Feet", " ft", "ft"),
            new UnitDefinition("Fathoms", " fa", "fa"),
            new UnitDefinition("Yards", " yd", "yd"),
        };

        public DistanceFormatter( string MeasurementType)
            : base( MeasurementType, DistanceFmtUnits)
        {
            // For any other measurement type no default string is set, and DefaultFormatString
            // stays null.
            switch( MeasurementType)
            {
                case "DistanceLarge":
                    // Example: this gives unit index 2, unit text shown and pattern 0.0, so
                    // RenderString builds {0:0.0}{1} and places the Kilometers display text after
                    // the converted value.
                    DefaultFormatString = "ns.DistanceLarge.Kilometers.+u[0.0]";
                    break;
                case "DistanceSmall":
                    DefaultFormatString = "ns.DistanceSmall.Meters.+u[0]";
                    break;
                case "Depth":
                    DefaultFormatString = "ns.Depth.Feet.+u[0.0]";
                    break;
            }
        }

        protected override object ConvertValue( int conversion, object arg)
        {
            double value = 0.0;
            // If parsing fails, value is left at 0.0 and returned, so the result is never null and
            // Format's fallback to the argument's own formatting is not reached.
            if (double.TryParse( arg.ToString(), System.Globalization.NumberStyles.Float, null, out value))
            {
                switch( conversion)
                {
                    case 0: value *= Conversion.NauticalMilesPerMeter;
                        break;
                    case 1: value *= Conversion.StatuteMilePerMeters;
                        break;
                    case 2: value *= Conversion.KmPerMeter;
                        break;
                    case 4: value *= Conversion.FeetPerMeter;
                        break;
                    case 5: value *= Conversion.FathomsPerMeter;
                        break;
                    case 6: value *= Conversion.YardsPerMeter;
                        break;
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
                    case 0: value /= Conversion.NauticalMilesPerMeter;
                        break;
                    case 1: value /= Conversion.StatuteMilePerMeters;
                        break;
                    case 2: value /= Conversion.KmPerMeter;
                        break;
                    case 4: value /= Conversion.FeetPerMeter;
                        break;
                    case 5: value /= Conversion.FathomsPerMeter;
                        break;
                    case 6: value /= Conversion.YardsPerMeter;
                        break;
                }

            }
            return value;
        }
    }
}
