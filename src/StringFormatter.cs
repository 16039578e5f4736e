/*
 * Passes values through as text under the name String, with one invariant unit and no display
 * unit.
 */
using System;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Common.UnitConversion.Constants;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  [CustomFormatterAttribute("String")]
  internal class StringFormatter : BaseFormatter
  {
    private static UnitDefinition[] StringFmtUnits = new UnitDefinition[]{new UnitDefinition("String","", "String", true)};

    /// <summary>
    /// Never reassigned here, so both display-unit properties return an empty string.
    /// </summary>
    private string _CurrentDisplayUnit = string.Empty;
    public StringFormatter( string MeasurementType): base(MeasurementType, StringFmtUnits)
    {
      DefaultFormatString = "ns.String.String.-u[0.00]";
    }

    public override string CurrentDisplayUnit
    {
      get
      {
        return _CurrentDisplayUnit;
      }
    }

    public override string CurrentDisplayUnitDisplayString
    {
      get
      {
        return _CurrentDisplayUnit;
      }
    }

    protected override object ConvertValue(int conversion, object arg)
    {
      // Every unit index gives the same result, the value's own text through Convert.ToString.
      return Convert.ToString(arg);
    }

    protected override object ConvertValueToInvariant(object arg, int conversion)
    {
        throw new Exception("The method or operation is not implemented.");
    }

  }
}
