/*
 * Converts temperatures held in Celsius to Fahrenheit or Kelvin for display, and back to Celsius
 * through ConvertValueToInvariant. Celsius shown to two decimals is the default format.
 */
using System;
using System.Globalization;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatter(Conversion.Temperature)]
    internal class TemperatureFormatter : BaseFormatter
    {
        private static UnitDefinition[] TemperatureFmtUnits =
        {
            new UnitDefinition("DegC", "°C" , "C", true),
            new UnitDefinition("DegF", "°F" , "F"),
            new UnitDefinition("DegK", "°K" , "K")
        };

        public TemperatureFormatter(string MeasurementType)
            : base(MeasurementType, TemperatureFmtUnits)
        {
            DefaultFormatString = "ns.Temperature.DegC.+u[0.00]";
            EventMediatorFacade.Subscribe(this);
        }

        /// <summary>
        /// Fahrenheit scales and offsets the Celsius value, while Kelvin only offsets it; Celsius
        /// and any unknown unit ID leave it unchanged. An unparseable arg yields 0.0 because
        /// TryParse zeroes its out value.
        /// </summary>
        protected override object ConvertValue(int conversion, object arg)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), NumberStyles.Float, null, out value))
            {
                switch (conversion)
                {
                    case (int)TemperatureFmtConsts.UnitIDDegrees_C:
                        // default unit - do nothing
                        break;

                    case (int)TemperatureFmtConsts.UnitIDDegrees_F:
                        value = value * Conversion.DegreesFPerDegreeC + Conversion.DegreesFOffsetFromDegreeC;
                        break;

                    case (int)TemperatureFmtConsts.UnitIDDegrees_K:
                        value += Conversion.DegreesKOffsetFromDegreeC;
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Inverse of ConvertValue: for Fahrenheit the offset is removed before dividing by the
        /// scale, the reverse of the order used there, so a round trip gives back the Celsius value
        /// up to floating-point error.
        /// </summary>
        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), NumberStyles.Float, null, out value))
            {
                switch (conversion)
                {
                    case (int)TemperatureFmtConsts.UnitIDDegrees_C:
                        // default unit - do nothing
                        break;

                    case (int)TemperatureFmtConsts.UnitIDDegrees_F:
                        value = (value - Conversion.DegreesFOffsetFromDegreeC) / Conversion.DegreesFPerDegreeC;
                        break;

                    case (int)TemperatureFmtConsts.UnitIDDegrees_K:
                        value -= Conversion.DegreesKOffsetFromDegreeC;
                        break;
                }
            }

            return value;
        }
    }
}
