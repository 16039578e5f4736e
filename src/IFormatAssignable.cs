namespace Torrimex.Navsuite.Common.UnitConversion
{
  /// <summary>
  /// Interface for initializing custom formatter's DefaultFormatString (statically)
  /// </summary>
  public interface IFormatAssignable
  {
    string DefaultFormatString { get;  set;}
  }
}
