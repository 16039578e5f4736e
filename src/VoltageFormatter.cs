/*
 * Formats voltages through BaseFormatter with one unit and no scaling, parsing the argument as a
 * double and returning it unchanged. The default shows two decimals followed directly by the
 * unit's display text. An unparsable value returns null, so Format falls back to the argument's
 * own formatting.
 */
using System;
using Torrimex.Navsuite.Common.UnitConversion.Constants;


namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Voltage")]
    internal class VoltageFormatter : BaseFormatter
    {
        static private UnitDefinition[] VoltageFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("Volts", "V", "V", true),
        };

        public VoltageFormatter( string MeasurementType)
            : base( MeasurementType, VoltageFmtUnits)
        {
            DefaultFormatString = "ns.Voltage.Volts.+u[0.00]";
        }

        protected override object ConvertValue( int conversion, object arg)
        {
            double WorkValue = 0.0;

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
