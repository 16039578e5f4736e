/*
 * Formats electrical current readings through BaseFormatter with one unit and no scaling: the
 * input is parsed as a double and returned unchanged. With the default format the value prints
 * with two decimals and no unit, because a string with no bracketed pattern gets the base's 0.00
 * pattern and the fourth field is -u.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// Example of a simpliistic formatter. Never seen any complex formatters be happy with a CurrentElectricals many values! :)
    /// </summary>
    [CustomFormatterAttribute("CurrentElectrical")]
    internal class CurrentElectricalFormatter : BaseFormatter
    {
        static private UnitDefinition[] CurrentElectricalFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("CurrentElectrical", "A", "A", true),
        };

        public CurrentElectricalFormatter( string MeasurementType)
            : base( MeasurementType, CurrentElectricalFmtUnits)
        {
            DefaultFormatString = "ns.CurrentElectrical.CurrentElectrical.-u";

        }

        protected override object ConvertValue( int conversion, object arg)
        {
            double WorkValue = 0.0;

            // Parsing goes through arg.ToString() in the current culture. On failure null is
            // returned, which makes RenderString return null and Format fall back to the
            // argument's own formatting.
            if (double.TryParse(arg.ToString(), System.Globalization.NumberStyles.Float, null, out WorkValue))
            {
                return WorkValue;
            }

            return null;
        }
        protected override object ConvertValueToInvariant( object arg, int conversion)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private string _CurrentDisplayUnit = "Ampere";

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
