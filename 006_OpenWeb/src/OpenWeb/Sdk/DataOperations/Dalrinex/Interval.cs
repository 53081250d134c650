/*
 * Defines the shared time window for the interval-limited data operations, with optional start and
 * end bounds in modified julian days. The constructor registers both bounds as optional arguments
 * with an empty default. InitialiseRun parses them, and a missing, empty or unparseable value
 * leaves that side unbounded. Subclasses then call OutsideTimeInterval from TransformScalar to
 * decide whether to pass input through unchanged.
 */
using System;
using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Dalrinex
{
  /// <summary>
  /// Base interval class used for linear conversion between start and end datetime
  /// Sub-classes should call OutsideTimeInterval() if they overload TransformScalar(double time)
  /// </summary>
  internal abstract class Interval : DataOperationRuntime
  {
    /// Constants defining metadata properties for linear interval conversion    
    private const string IntervalStart = "OpenWEB_SDK.ArgJulian.IntervalStart";
    private const string IntervalEnd = "OpenWEB_SDK.ArgJulian.IntervalEnd";
    /// <summary>
    /// Null means that side of the window is open; both start as null, so the registered defaults
    /// are empty text.
    /// </summary>
    private double? _intervalStart = null, _intervalEnd = null;

    public Interval(string id, ILogger logger) : base(id, logger)
    {
      AddArguments(
        new Argument(IntervalStart, _intervalStart.ToString(), false, "Start of time interval for which operation is active [Modified julian] or [DD/MM/YYYY HH:MM:SS] or if \"\" always started"),
        new Argument(IntervalEnd, _intervalEnd.ToString(), false, "End of time interval for which operation is active [Modified julian] or [DD/MM/YYYY HH:MM:SS] or if \"\" never ended")
        );
    }

    public override void InitialiseRun(IElementSet from, IElementSet to, IArgument[] args)
    {
      base.InitialiseRun(from, to, args);

      IArgument arg;

      // A failed parse is not fatal: the bound becomes null, and an error is logged only when the
      // argument is absent or holds non-empty text, so an empty value means unbounded without a
      // message.
      try
      {
        _intervalStart = GetMandatoryValueJulian(IntervalStart);
      }
      catch (Exception)
      {
        _intervalStart = null;

        if (!TryGetValue(IntervalStart, out arg))
        {          
          Log(ELogSeverity.Error, string.Format("Missing argument \"{0}\", defaulting to always started", IntervalStart));          
        }
        else
          if (arg.Value != "")
          {
            Log(ELogSeverity.Error, string.Format("Invalid argument \"{0}\" => \"{1}\", defaulting to always started", IntervalStart, arg.Value));
          }
      }

      try
      {
        _intervalEnd = GetMandatoryValueJulian(IntervalEnd);
      }
      catch (Exception)
      {
        _intervalEnd = null;

        if (!TryGetValue(IntervalEnd, out arg))
        {
          Log(ELogSeverity.Error, string.Format("Missing argument \"{0}\", defaulting to never ended", IntervalEnd));
        }
        else
          if (arg.Value != "")
          {
            Log(ELogSeverity.Error, string.Format("Invalid argument \"{0}\" => \"{1}\", defaulting to never ended", IntervalEnd, arg.Value));
          }
      }

      string interval;

      // Builds the window text for the debug log, showing a null bound as -inf or inf.
      if (_intervalStart != null && _intervalEnd != null)
        interval = string.Format("[{0},{1}]",_intervalStart,_intervalEnd);
      else if (_intervalStart != null)
        interval = string.Format("[{0},inf]", _intervalStart);
      else if (_intervalEnd != null)
        interval = string.Format("[-inf,{0}]", _intervalEnd);
      else
        interval = "[-inf,inf]";

      Log(ELogSeverity.Debug1, "Active Time Interval: " + interval);
    }      

    /// <summary>
    /// Test to see if we are outside time interval
    /// </summary>
    protected bool OutsideTimeInterval(double time)
    {
      // Both bounds are inclusive. With start 100 and end 200, time 200 is inside and 200.5 is
      // outside. With both bounds null, every time is inside.
      if (_intervalStart != null && time < _intervalStart)
        return true;

      if (_intervalEnd != null && time > _intervalEnd)
        return true;

      return false;
    }

    /// <summary>
    /// Copies the parsed bounds, so the clone has the same window without rerunning InitialiseRun.
    /// </summary>
    protected void UpdateClone(Interval clone)
    {
      clone._intervalStart = _intervalStart;
      clone._intervalEnd = _intervalEnd;
    }
  }
}
