/*
 * Formats sample readings with NauticalFormatProvider using "ns.<measurement>.<unit>" format
 * strings. In these, +u or -u shows or hides the unit and a bracketed pattern sets the digits. The
 * program then converts a speed from the current display unit back to m/s.
 */
using System;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.Common.UnitConversion.Constants;
using Torrimex.Navsuite.Geo;

// Values are given in the invariant units: m/s, meters, degrees Celsius, degrees, seconds.
var provider = NauticalFormatProvider.Instance;
double meters = 12500;
var position = new Position(50.5, -1.25);
// Times are passed as seconds since Conversion.UTCTimeDatum, the start of 1970 UTC.
double seconds = (new DateTime(2026, 12, 14, 9, 30, 0, DateTimeKind.Utc) - Conversion.UTCTimeDatum).TotalSeconds;

Console.WriteLine(string.Format(provider, "Speed:       {0:ns.Speed.Knots.+u[0.0]}", 5.0));
// DistFmt builds a format string suited to the size of the distance.
Console.WriteLine(string.Format(provider, "Distance:    " + NauticalFormatProvider.DistFmt(meters), meters));
Console.WriteLine(string.Format(provider, "Temperature: {0:ns.Temperature.DegF.+u[0.0]}", 21.5));
Console.WriteLine(string.Format(provider, "Position:    {0:ns.Position.DegMins}", position));
Console.WriteLine(string.Format(provider, "Position:    {0:ns.Position.Dec}", position));
Console.WriteLine(string.Format(provider, "Bearing:     {0:ns.Bearing}", 271.6));
// UTC output puts the date on a second line, so the line feed is replaced to keep one line per
// reading.
Console.WriteLine(string.Format(provider, "UTC:         {0:ns.UTC.24U.-u}", seconds).Replace("\n", " "));
var speed = provider.GetUnitInfo("Speed");
Console.WriteLine("Speed 10{0} in m/s: {1:0.000}", speed.CurrentDisplayUnitDisplayString, speed.ConvertToInvariant(10.0));
