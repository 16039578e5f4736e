/*
 * Formats percentages through BaseFormatter with one unit and no scaling. The parsed double is
 * returned as it is, so a value is shown as given, not multiplied by 100. The default string has
 * -u and no bracket, so output uses the base pattern 0.00 with no % sign.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Percent")]
    internal class PercentFormatter : BaseFormatter
    {
        static private UnitDefinition[] PercentFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("Percent", "%", "%", true),
        };

        public PercentFormatter( string MeasurementType)
            : base( MeasurementType, PercentFmtUnits)
        {
            DefaultFormatString = "ns.Percent.Percent.-u";

        }

        protected override object ConvertValue(int conversion, object arg)
        {
            double WorkValue = 0.0;

            // A failed parse returns null, which sends Format back to the argument's own
            // formatting.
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

        private string _CurrentDisplayUnit = "Percent";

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
