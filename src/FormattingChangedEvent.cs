/*
 * Handler signature for NauticalFormatProvider.FormattingChanged; the args name the changed
 * measurement type.
 */
using System;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  [Serializable]
  public delegate void FormattingChangedEvent(object sender, FormatChangeEventArgs args);
}
