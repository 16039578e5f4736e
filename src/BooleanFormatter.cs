/*
 * Formats values as true or false through the shared BaseFormatter machinery, with one unit and no
 * conversion. The constructor must set DefaultFormatString after the base constructor has stored
 * the measurement type and unit table, because the setter checks the string's second field against
 * MeasurementType and its third against the table.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Boolean")]
    internal class BooleanFormatter : BaseFormatter
    {
        static private UnitDefinition[] BooleanFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("Bool", "bool", "bool", true),
        };

        public BooleanFormatter( string MeasurementType)
            : base( MeasurementType, BooleanFmtUnits)
        {
            DefaultFormatString = "ns.Boolean.Bool.-u";
        }

        private string _CurrentDisplayUnit = string.Empty;

        /// <summary>
        /// Returns an empty string instead of the table's unit ID, so no unit name is offered for
        /// booleans.
        /// </summary>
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
          return Convert.ToBoolean(arg);
        }
        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
          return Convert.ToBoolean(arg);
        }

    }
}
