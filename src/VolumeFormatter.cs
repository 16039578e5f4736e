/*
 * Converts volumes held in liters into Imperial or US gallons for display, with liters shown to
 * one decimal as the default format.
 */
using System;
using System.Globalization;
using Torrimex.Navsuite.Common.UnitConversion.Constants;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [CustomFormatter(Conversion.Volume)]
    internal class VolumeFormatter: BaseFormatter
    {
        private static UnitDefinition[] VolumeFmtUnits =
        {
            new UnitDefinition("GallonsImp", " gal(Imp)", "G(Imp)"),
            new UnitDefinition("GallonsUS", " gal(US)", "G(US)"),
            new UnitDefinition("Liters", " L", "l", true)
        };

        public VolumeFormatter(string MeasurementType)
            : base(MeasurementType, VolumeFmtUnits)
        {
            DefaultFormatString = "ns.Volume.Liters.+u[0.0]";
        }

        /// <summary>
        /// Gallon units multiply by a per-liter factor, while liters and any unknown unit ID pass
        /// through unchanged. An unparseable arg yields 0.0 because TryParse zeroes its out value.
        /// </summary>
        protected override object ConvertValue(int conversion, object arg)
        {
            double value = 0.0;
            if (double.TryParse(arg.ToString(), NumberStyles.Float, null, out value))
            {
                switch (conversion)
                {
                    case (int)VolumeFmtConsts.UnitIDGallonsImp:
                        value *= Conversion.GallonsImpPerLiters;
                        break;

                    case (int)VolumeFmtConsts.UnitIDGallonsUs:
                        value *= Conversion.GallonsPerUSLiters;
                        break;
                }
            }

            return value;
        }

        protected override object ConvertValueToInvariant(object arg, int conversion)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
