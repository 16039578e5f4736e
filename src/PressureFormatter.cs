/*
 * Converts pressures held in pascals to bar, hPa or psi for display and back again, under the name
 * Pressure. The conversion index is the position in PressureFmtUnits, which lines up with the
 * switch cases.
 */
using System;
using Torrimex.Toolkit.LanguageTranslation;

using Torrimex.Navsuite.Common.UnitConversion.Constants;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  [CustomFormatterAttribute("Pressure")]
  internal class PressureFormatter : BaseFormatter
  {
    /// <summary>
    /// Pascal is the invariant unit, so case 3 leaves the value as it is.
    /// </summary>
    private static readonly UnitDefinition[] PressureFmtUnits = new UnitDefinition[]{new UnitDefinition("Bar", " Bar", "B"),
                                                                                     new UnitDefinition("hPa"," hPa","hPa"),
                                                                                     new UnitDefinition("Psi", " PSI", "PSI"),
                                                                                     new UnitDefinition("Pascal", " Pa", "Pa",true)};


#region Constructors
    public PressureFormatter( string MeasurementType): base(MeasurementType, PressureFmtUnits)
    {
      DefaultFormatString = "ns.Pressure.Psi.+u[0.0]";
    }
#endregion //Constructors

#region Base Class Override
    protected override object ConvertValue(int conversion, object arg)
    {
      double value = 0;

      // The value is parsed from its text in the current culture, so a non-numeric argument yields
      // 0 rather than an error. For example, 101325 with case 1 becomes 101325 × HPaPerPascal.
      if (Double.TryParse(arg.ToString(), System.Globalization.NumberStyles.Float, null, out value))
      {
        switch (conversion)
        {
          case 0: //Bar
            value = value * Conversion.BarPerPascal;
            break;
          case 1: //hPa
            value = value * Conversion.HPaPerPascal;
            break;
          case 2: //Psi
            value = value * Conversion.PSIPerPascal;
            break;
          case 3: //Pa
            break;
        }
      }

      return value;
    }

    protected override object ConvertValueToInvariant(object arg, int conversion)
    {
      double value = 0;

      // Inverse of ConvertValue: dividing by the same factor takes a display value back to
      // pascals, and an unknown index leaves the parsed number unchanged.
      if (Double.TryParse(arg.ToString(), System.Globalization.NumberStyles.Float, null, out value))
      {
        switch (conversion)
        {
          case 0: //Bar
            value /= Conversion.BarPerPascal;
            break;
          case 1: //hPa
            value /= Conversion.HPaPerPascal;
            break;
          case 2: //Psi
            value /= Conversion.PSIPerPascal;
            break;
          case 3: //Pa
            break;
        }
      }

      return value;
    }
  #endregion //BaseClass Override

  }
}
