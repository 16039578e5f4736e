/*
 * Formats engine speed through BaseFormatter with one unit and no scaling: the argument is parsed
 * as a double and returned unchanged. The default format has -u and no bracketed pattern, so
 * values print with two decimals and no unit text.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("RPM")]
    internal class RPMFormatter : BaseFormatter
    {
        static private UnitDefinition[] RPMFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("RPM", "RPM", "RPM", true),
        };

        public RPMFormatter( string MeasurementType)
            : base( MeasurementType, RPMFmtUnits)
        {
            DefaultFormatString = "ns.RPM.RPM.-u";

        }

        protected override object ConvertValue( int conversion, object arg)
        {
            double WorkValue = 0.0;

            // Null on a parse failure makes Format fall back to the argument's own ToString.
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
        /// Both display-unit properties return this in place of the table entry's values.
        /// </summary>
        private string _CurrentDisplayUnit = "RPM";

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
