/*
 * Tags a formatter class with the measurement name it handles. NauticalFormatProvider.Initialize
 * scans its assembly for this attribute, creates each tagged BaseFormatter subclass with that name
 * and registers it under the name in lower case.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Torrimex.Navsuite.Common.UnitConversion
{
  /// <summary>
  /// The Custom Formatter Attribute Defines a custom class that is used to create a Custom Formatter.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  [Serializable]
  public class CustomFormatterAttribute: Attribute
  {
    #region Constructors
    /// <summary>
    /// The name is stored as given; case is folded only when the provider uses it as a lookup key.
    /// </summary>
    public CustomFormatterAttribute(string FormatName)
    {
      _FormatName = FormatName;
    }
    #endregion //Constructors

    #region Properties
    public string FormatName
    {
      get
      {
        return _FormatName;
      }
    }

    #endregion //Properties

    #region Static Methods

    /// <summary>
    /// Returns the first matching attribute, including one inherited from a base class, or null
    /// when the type carries none.
    /// </summary>
    public static CustomFormatterAttribute FindAttribute(Type obj)
    {
      foreach (Attribute attribute in obj.GetCustomAttributes(typeof(CustomFormatterAttribute), true))
      {
        CustomFormatterAttribute formatter = attribute as CustomFormatterAttribute;
        if (formatter != null)
        {
          return formatter;
        }
      }
      return null;
    }
    #endregion //Static Methods

    #region Private Data Members

    string _FormatName;

    #endregion //Private Data Members
  }
}
