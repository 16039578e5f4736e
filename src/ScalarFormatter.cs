/*
 * Formats unitless numbers through BaseFormatter with one table entry, no scaling, and a default
 * of two decimals with no unit text. The display-unit overrides return an empty string, while
 * CurrentUnit, which is not overridden, still returns the table's unit ID.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Scalar")]
    internal class ScalarFormatter : BaseFormatter
    {
        static private UnitDefinition[] ScalarFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("Scalar", "", "Scalar", true),
        };

        public ScalarFormatter( string MeasurementType)
            : base( MeasurementType, ScalarFmtUnits)
        {
            DefaultFormatString = "ns.Scalar.Scalar.-u[0.00]";
        }

        private string _CurrentDisplayUnit = string.Empty;

        public override string CurrentDisplayUnit
        {
            get { return _CurrentDisplayUnit; }
        }

        public override string CurrentDisplayUnitDisplayString
        {
            get { return this._CurrentDisplayUnit; }
        }

        protected override object ConvertValue(int conversion, object arg)
        {
            double WorkValue = 0.0;

            // A parse failure returns null, so Format falls back to the argument's own formatting.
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

    }
}
