/*
 * Describes a measurement formatter that, besides ICustomFormatter, reports its invariant and
 * current display units and converts values both ways between them.
 * NauticalFormatProvider.GetUnitInfo returns registered formatters through this interface.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  // Interface for UnitConversionInformation
  public interface IUnitConversionInformation : ICustomFormatter
  {
    // MeasurmentInvariantUnit
    string MeasurmentInvariantUnit
    {
      get;
    }

    string MeasurmentInvariantNCSUnitString
    {
      get;
    }

    // Unit String
    string CurrentDisplayUnit
    {
      get;
    }

    // Unit ProperString
    string CurrentDisplayUnitDisplayString
    {
      get;
    }

    string CurrentUnit
    {
      get;
    }

    string Format(object arg, bool ShowUnits);

    // Conversion Methods
    object ConvertFromInvariant(object unitInvariantValue);
    object ConvertToInvariant(object displayUnitValue);

    string MeasurementType
    {
      get;
    }
  }
}
