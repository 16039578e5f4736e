using System;
using System.Collections.Generic;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// The base for all our Coversion Units formatters. This encapsulates all the complex logic to execute formats.
    /// 
    /// This base classes' implementation of ICustomFormatter requires some additional information. It requires the format
    /// package to overide the format passed in the "format string" This is done because .net reformats format strings defining
    /// custom formatters - eg: converters. If we could be sure that a custom formatter only had a two field format
    /// string (such as "Speed.Knots") eg a single unit. Then we could use the "arg" only. But this is not defined or ensured.
    /// 
    /// This class is written to take an arbitraty number of fields.    
    /// 
    /// Consider that if your hoping to be all nice n simple and call TimeSpan.ToString("Speed.Knots") your about to be dissapointed.
    /// .net mungs the fields so they may no longer line up with what your formatter is expecting. If you could define that as the one
    /// and only customer formatter in your application. then it might work. Since make these classes singletons you can be assured
    /// you have only one and hence you could guarantee the format of the format string passed to .net (ie, in your applicaiton)
    /// you could guarantee you'd only pass Seed.Knots.. which then means that Knots will be the first field passed into arg. Note that
    /// all of this is moot because this base class implementation fo Format tries to accomodate formatters with more fields than
    /// your apps code expects. The general cases is to ensure the format packer is given a "safe format string"
    /// 
    /// Ie, Instead of Converters.Speed.Knots""... use something along the lines of:
    ///   String.Format(new Converters.SpeedFormatter(), "{0:Speed.Knots}", MyArg)
    /// </summary>
    internal abstract class BaseFormatter : IFormatAssignable, IUnitConversionInformation, System.ICustomFormatter
    {
        // all derived classes must define a static instances of their own UnitDefinitions.
        protected UnitDefinition[] fmtUnits;
        // this is the default values of FmtFlags should no values be provided to FormatStringFlags
        FmtFlags myDefaultFormat;
        // the unit invariant unit is allway a single unit, use this to simplify access of it.
        protected readonly int myIndexOfUnitInvariant;

        /// <summary>
        /// Null until a derived constructor assigns it; Format(arg, ShowUnits) splits it, so a
        /// formatter whose constructor never sets it fails there.
        /// </summary>
        protected string _DefaultFormatString = null;
        private string _MeasurementType;

        /// <summary>
        /// This functin must be implemented by all subclassed formatters, it is the main converter
        /// responsible for converting object "arg" to the "conversion" unit on behalf of our local
        /// Format call back.
        /// </summary>
        /// <param name="conversion"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        protected abstract object ConvertValue(int conversion, object arg);
        /// <summary>
        /// The unit index comes second here, the reverse of ConvertValue, so check argument order
        /// when calling or overriding.
        /// </summary>
        protected abstract object ConvertValueToInvariant(object arg, int conversion);

        /// <summary>
        /// Create and instance of a demontration formater.
        /// </summary>
        /// <param name="fmtUnitStrings"></param>
        public BaseFormatter( string MeasurementType, UnitDefinition[] fmtUnitStrings)
        {
            // An empty array would leave no unit-invariant entry, and every lookup below indexes
            // into fmtUnits.
            if ( (fmtUnitStrings == null) || (fmtUnitStrings.Length == 0))
                throw new ArgumentException("BaseFormatter must be constructed with at least one format definition!","fmtUnitStrings");
            _MeasurementType = MeasurementType;
            fmtUnits = fmtUnitStrings;
            // -1 marks "not found yet" so that the loop below can tell a first invariant unit from
            // a duplicate.
            myIndexOfUnitInvariant = -1;
            // do a little work upfront. Don't want to check every time we call.
            // One of the fmtUnitString's *must** define the Unit Invariant format.
            for ( int i=0; i<fmtUnitStrings.Length; i++)
            {
                if (fmtUnitStrings[i].IsUnitInvariant)
                {
                    // Exactly one unit may be the invariant; a second one throws, so the invariant
                    // index stays unambiguous.
                    if ( myIndexOfUnitInvariant == -1)
                        myIndexOfUnitInvariant = i;
                    else
                        throw new ArgumentException(
                            "BaseFormatter must be constructed with only least one format with 'IsUnitInvarinat=true!",
                            "fmtUnitStrings.IsUnitInvarinat");
                }
            }  
            if ( myIndexOfUnitInvariant == -1)
                throw new ArgumentException(
                            "BaseFormatter must be constructed with at least one format with 'IsUnitInvarinat=true!",
                            "fmtUnitStrings.IsUnitInvarinat");
    
        }

        /// <summary>
        /// Returns null when the flags are invalid or the conversion yields null; Format treats
        /// null as "fall back to the arg's own formatting".
        /// </summary>
        internal virtual string RenderString( FmtFlags flags, object arg)
        {
            if ( ! flags.IsValid)
                return null;
            object workValue = this.ConvertValue(flags.UnitID, arg);
            if ( workValue == null)
                return null;
            string s;
            if (flags.ShowUnit)
            {
                // UnitID indexes fmtUnits directly, so it must come from FindUnitsFormatIndex or
                // the default format.
                s = this.fmtUnits[flags.UnitID].DisplayUnit;
                // Doubled braces survive the first Format, so RawFormat "0.0" builds "{0:0.0}{1}";
                // the unit text is appended with no separator, so any space must live in
                // DisplayUnit (" km").
                string d = string.Format("{{0:{0}}}{{1}}", flags.RawFormat);
                return string.Format( LT.NumberFmt, d, workValue, s);
            }
            else
            {
                string d = string.Format("{{0:{0}}}", flags.RawFormat);
                return string.Format( LT.NumberFmt, d, workValue);
            }
        }

        /// <summary>
        /// Fields are matched in a fixed order, each optional: "ns", the measurement type, a unit
        /// ID, then "+u"/"-u". A field that fails to match stops the index advancing, so later
        /// fields are tested against the same slot.
        /// </summary>
        protected FmtFlags BuildFormatStringFlags(string format)
        {
            string[] fmtStrArray = null;
            string rawFormatString = null;
            int index = 0;
            // Starts from a copy of the default flags; a null format returns it unchanged, so
            // unspecified parts keep their defaults.
            FmtFlags flags = myDefaultFormat;
            
          
            // easy, object default formatter... We can get away with this 
            // becuase the units provide specification of the format of the arg.
            // presumanly, if user wants to do that someone else has already
            // taken care of "arg"
            if (format == null)
                return flags;

            // Build up as much information as necessary to execute the string
            // conversion.
            SplitStrings(format, out fmtStrArray, ref rawFormatString);
            // the 'ns' unit conversion attribute.
            if ((index < fmtStrArray.Length) && fmtStrArray[index].Equals("ns"))
                index++;
            // MeasurementType.Equals is called on the property, so a null measurement type throws
            // here once any format string is given.
            if ((index < fmtStrArray.Length) && MeasurementType.Equals(fmtStrArray[index]))
                index++;
            // On a miss, FindUnitsFormatIndex writes the default unit into flags.UnitID, so an
            // unknown unit name falls back rather than failing.
            if ((index < fmtStrArray.Length) &&  FindUnitsFormatIndex(fmtStrArray[index], out flags.UnitID))
                index ++;
            // if the format string has more values, maybe " KPH"
            if (index < fmtStrArray.Length)
            {
                if ( FindUnitsDisplayFlag(fmtStrArray[index], out flags.ShowUnit))
                    index++;
            }
            else
                FindUnitsDisplayFlag(null, out flags.ShowUnit);
            // Precedence: the bracketed format in the string, then the default's, then "0.00".
            if (rawFormatString != null)
                flags.RawFormat = rawFormatString;
            else if (myDefaultFormat.RawFormat != null)
                flags.RawFormat = myDefaultFormat.RawFormat;
            else
                flags.RawFormat = "0.00";
            flags.IsValid = true;
            return flags;
        }

        /// <summary>
        /// This function provide an implemenetation of ICustomFormatter. It's responsible
        /// to run the conversions of values from one unit set to another wihtin our application.
        /// 
        /// Because this is being implemented using the ICustomFormatter interface (a format callback), 
        /// you need to be aware of the way .net passes data into the Format function.
        /// 
        /// .net has limitations and idiosyncracies with its format callbacks.
        /// Unfortunatly you havn't much control of what the format & arg arguments
        /// are upon the format call back.. 
        /// 
        /// It is possible to pass format strings such as "Speed.KPH".
        /// 
        /// But.. 
        ///     
        /// [1] The format provided in your format callback is not always the same as what you passed into your formatter..
        ///     The .net (internal) PF framework parses through the format and strips out all characters that don't help with the
        ///     formatting (this is a hard coded operation that you cannot change!).
        ///     
        ///     I spent a fair bit of time to ensure some more impressive formatting could be done (ie "Speed.Knots.KPH"), but .net
        ///     can break this quite easiliy and IMHO it's too great a risk of out by one bugs. To make all this safe, I dumbed-down
        ///     the samples presented here and also added comments warning that you cannot use all possible formatting with String.Format.
        /// 
        /// [2] Also you cannot create a complex formater (ie something that could also handle IConvertible).
        /// 
        ///     You could move all these problems around.. but you'd find new edge cases all over the place. For instance,
        ///     because I define the Unit Invariant measurement first, things like TimeSpan.ToString("KPH") will always default
        ///     to the Unit Invariant measurement format (which technically is wrong. You *do not know* the instance position
        ///     of your formatter unless you track it!). Or, if you don't use one of the FORMAT samples defined below,
        ///     You're gonna end up with out by 1 errors. TimeSpan.ToString("Knots.KPH").. Since .net strips all characters that
        ///     aren't defined as "format"... You'll end up converting a "Knot" to "KPH"
        ///     
        ///     To get arround these problems.. make sure your format callback is only passed your custom formatter, then you can
        ///     be confident you know where your data is.. Otherwise.. your toasted. Oh another problem.. You can win a challenge
        ///     if you can find a properly formatted number to use as a formatter, because .net will always try to treat your
        ///     custom formatter as a really bad integer before it trys your format callback
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arg"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public virtual string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // format may be null (for example "{0}"), in which case the default flags are used.
            FmtFlags flags = BuildFormatStringFlags(format);
            string str = this.RenderString(flags, arg);
            // When rendering fails, the arg is formatted as if no custom formatter existed; a null
            // arg would throw in arg.ToString().
            if ( str != null)
                return str;
            else if (arg is IFormattable)
                return ((IFormattable)arg).ToString(format, formatProvider);
            else
                return arg.ToString();
        }

        public virtual string Format( object arg, bool ShowUnits)
        {
            // Uses the stored default string instead of a caller's format, then overrides only the
            // unit display flag.
            FmtFlags flags = BuildFormatStringFlags(DefaultFormatString);
            flags.ShowUnit = ShowUnits;
            string str = this.RenderString(flags, arg);
            if (str != null)
                return str;
            else if (arg is IFormattable)
                return ((IFormattable)arg).ToString(null, null);
            else
                return arg.ToString();
        }

        public virtual string DefaultFormatString 
        {   
            get { 
                return _DefaultFormatString; 
            }
            set {
                if (value == null)
                    throw new NullReferenceException("Cannot set the default format string to be null!");
               
                // Setting the same string again does nothing, so the parsed default state is not
                // rebuilt.
                if (value.Equals(_DefaultFormatString))
                    return;

                int index;
                string rawFormatString = null;
                string[] fmtStrArray = null;
                SplitStrings(value, out fmtStrArray, ref rawFormatString);
                // The default must have at least four dot fields: index 1 must equal
                // MeasurementType and index 2 must name a known unit. Example:
                // "ns.Speed.KPH.+u[0.0]" splits to {ns, Speed, KPH, +u} with raw format "0.0".
                // Field 0 is never checked.
                if (( fmtStrArray.Length < 4) || ! MeasurementType.Equals(fmtStrArray[1])
                        || !FindUnitsFormatIndex(fmtStrArray[2], out index))
                {
                    string msg = string.Format( "Default format strings must include all (4)format specifiers!, {0}",value);
                    throw new IndexOutOfRangeException(msg);
                }
                // The string is stored before the parsed fields are updated; those updates cannot
                // fail after the validation above.
                _DefaultFormatString = value;
                myDefaultFormat.IsValid = true;
                FindUnitsFormatIndex(fmtStrArray[2], out myDefaultFormat.UnitID);
                // Anything other than exactly "+u" turns units off.
                myDefaultFormat.ShowUnit = "+u".Equals(fmtStrArray[3]);
                myDefaultFormat.RawFormat = rawFormatString;
                if (myDefaultFormat.RawFormat == null)
                    myDefaultFormat.RawFormat = "0.00";
            }
        }

        public string MeasurmentInvariantUnit
        {
            get { return fmtUnits[myIndexOfUnitInvariant].DisplayUnit; }
        }
        public string MeasurmentInvariantNCSUnitString
        {
            get { return fmtUnits[myIndexOfUnitInvariant].NCSDisplayUnit; }
        }
        public virtual string CurrentDisplayUnit
        {
            // This returns UnitID, the same as CurrentUnit; DisplayUnit is exposed by
            // CurrentDisplayUnitDisplayString.
            get { return fmtUnits[myDefaultFormat.UnitID].UnitID; }
        }
        public virtual string CurrentUnit
        {
            get { return fmtUnits[myDefaultFormat.UnitID].UnitID; }
        }
        public virtual string CurrentDisplayUnitDisplayString
        {
            get { return fmtUnits[myDefaultFormat.UnitID].DisplayUnit; }
        }
        public string MeasurementType
        {
            get { return _MeasurementType; }
        }
        /// <summary>
        /// Converts from the invariant unit into the unit currently selected by the default format.
        /// </summary>
        public object ConvertFromInvariant(object UnitInvariantValue)
        {
            return ConvertValue(myDefaultFormat.UnitID, UnitInvariantValue);
        }

        public object ConvertToInvariant(object currentUnitsValue)
        {
            return this.ConvertValueToInvariant(currentUnitsValue, myDefaultFormat.UnitID);
        }

        protected virtual void SplitStrings(string FormatString, 
                                out string[] FormatSection, ref string RawFormatString)
        {
            string[] strArray;
            char[] sep = { '.' };
            // Only the first '[' counts. The raw format is everything after it minus the final
            // character, which is assumed to be ']'. Example: "ns.Depth.Feet.+u[0.0]" gives fields
            // {ns, Depth, Feet, +u} and raw "0.0".
            int index = FormatString.IndexOf( '[');
            if ( index != -1)
            {
                strArray = FormatString.Substring( 0, index).Split(sep);
                index++; // move past thebrace.
                RawFormatString = FormatString.Substring(index, FormatString.Length - index - 1);
            }
            else
            {
                strArray = FormatString.Split(sep);
                RawFormatString = null;
            }
            FormatSection = strArray;
        }

        /// <summary>
        /// Standard implementation of boolean FindFormatIndex function. The user knows which format
        /// (IndexOfUnit) is required to use the formatter. We check the format string to see if it includes 
        /// that substring.
        /// 
        /// As example: would find if format string was ".00[Knots]", ".00[knots]" includes "Knots" or 
        /// "Feet"
        /// </summary>
        /// <param name="formatString"></param>
        /// <returns></returns>
        protected virtual bool FindUnitsFormatIndex(string formatString, out int formatID)
        {
            // Matching is exact and case-sensitive against UnitID; on failure formatID is the
            // default unit, so callers can use it either way.
            formatID = 0;
            if ( formatString != null)
            {
                for ( int i=0; i < fmtUnits.Length; i++)
                {
                    if ( formatString.Equals(fmtUnits[i].UnitID) )
                    {
                        formatID = i;
                        return true;
                    }
                }   
            }
            formatID = myDefaultFormat.UnitID;
            return false;
        }

        /// <summary>
        /// Examine the format string for a substring indicating if the caller should show the
        /// the format string '+u' or  '-u'.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        protected virtual bool FindUnitsDisplayFlag(string FormatString, out bool UnitsDisplayFlag)
        {
            UnitsDisplayFlag = false;
            if (FormatString != null)
            {
                if (FormatString.Equals("+u"))
                {
                    UnitsDisplayFlag = true;
                    return true;
                }
                else if ( FormatString.Equals("-u"))
                {
                    UnitsDisplayFlag = false;
                    return true;
                }
            }
            // When neither "+u" nor "-u" is given, the default's setting is kept and false tells
            // the caller the field was not consumed.
            UnitsDisplayFlag = myDefaultFormat.ShowUnit;
            return false;
        }
    }
}
