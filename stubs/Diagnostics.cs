// Stand-in for the maker's exception management and trace logging libraries: both write to
// standard error.
using System;
using System.Diagnostics;

namespace Torrimex.Toolkit.ExceptionManagement
{
  public static class ExceptionManager
  {
    public static void Publish(Exception exception)
    {
      Console.Error.WriteLine(exception);
    }
  }
}

namespace Torrimex.Navsuite.Logging
{
  public class TraceLogFilter
  {
    public static readonly TraceLogFilter Default = new TraceLogFilter();

    public void WriteLine(TraceLevel level, string format, params object[] args)
    {
      Console.Error.WriteLine(level + ": " + string.Format(format, args));
    }
  }
}
