/*
 * Formats flow rates through BaseFormatter using one unit, without scaling: the parsed double is
 * returned as it is. The default string omits the unit text and has no bracket, so the base's 0.00
 * pattern applies.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Rate")]
    internal class RateFormatter : BaseFormatter
    {
        static private UnitDefinition[] RateFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("Rate", "m^3/hrs", "m^3/hrs", true),
        };

        public RateFormatter( string MeasurementType)
            : base( MeasurementType, RateFmtUnits)
        {
            DefaultFormatString = "ns.Rate.Rate.-u";

        }

        protected override object ConvertValue( int conversion, object arg)
        {
            double WorkValue = 0.0;

            // When the text can't be parsed as a double in the current culture, null is returned
            // and Format uses the argument's own formatting.
            if (double.TryParse(arg.ToString(), System.Globalization.NumberStyles.Float, null, out WorkValue))
            {
                return WorkValue;
            }

            return null;
        }
        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both display-unit overrides return this fixed text.
        /// </summary>
        private string _CurrentDisplayUnit = "m^3/hrs";

        public override string CurrentDisplayUnit
        {
            get { return _CurrentDisplayUnit; }
        }

        public override string CurrentDisplayUnitDisplayString
        {
            get { return this._CurrentDisplayUnit; }
        }
    }
}
