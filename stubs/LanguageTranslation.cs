// Stand-in for the maker's language translation library (Torrimex.Toolkit.LanguageTranslation):
// reads the English strings file shipped beside the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Torrimex.Toolkit.LanguageTranslation
{
  public static class LT
  {
    private static readonly Lazy<Dictionary<string, string>> _Strings = new Lazy<Dictionary<string, string>>(Load);

    /// <summary>
    /// The current culture's number format.
    /// </summary>
    public static NumberFormatInfo NumberFmt
    {
      get { return CultureInfo.CurrentCulture.NumberFormat; }
    }

    /// <summary>
    /// The text shown where there is no value.
    /// </summary>
    public static string NoValue
    {
      get { return Get("_noValue"); }
    }

    /// <summary>
    /// The translated text of key; an unknown key gives the key itself.
    /// </summary>
    public static string Get(string key)
    {
      string text;
      return _Strings.Value.TryGetValue(key, out text) ? text : key;
    }

    private static Dictionary<string, string> Load()
    {
      var strings = new Dictionary<string, string>();
      foreach (XElement element in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Strings.en.xml")).Root.Elements("String"))
        strings[(string)element.Attribute("Key")] = element.Value;
      return strings;
    }
  }
}
