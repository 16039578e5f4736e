using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatterAttribute("Duration")]
    internal class DurationFormatter : BaseFormatter
    {
        /// <summary>
        /// One invariant unit with an empty display string; the output is produced by Duration, not
        /// a number format.
        /// </summary>
        static private UnitDefinition[] DurationFmtUnits = new UnitDefinition[]
        {
            new UnitDefinition("Duration", "", "Duration", true),
        };

        public DurationFormatter( string MeasurementType)
            : base( MeasurementType, DurationFmtUnits)
        {
            // The "[0.00]" pattern is effectively ignored, since ConvertValue returns a string
            // that the numeric format does not change.
            DefaultFormatString = "ns.Duration.Duration.-u[0.00]";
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
          return Duration.Seconds(Convert.ToDouble(arg)).ToShortString();
        }

        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            throw new Exception("The method or operation is not implemented.");
        }

    }
}
