/*
 * Clamps each scalar element to an optional [min, max] range while inside the time window, and
 * copies input unchanged outside it. InitialiseRun reads the time bounds through the base class,
 * checks that the element counts match, then reads the bounds as optional doubles. TransformScalar
 * fills _valuesOut element by element, allocating it on first use with the target element count.
 */
using System;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;

namespace OpenWeb.Sdk.DataOperations.Dalrinex
{
  /// <summary>
  /// Limits values to a minimum/maximum range while within the active time interval.
  /// </summary>
  internal class IntervalLimitedMinMax : Interval
  {
    //Input/Output descriptions for min/max limiting data operation.
    public new const string ClassId = "OpenWeb.Sdk.DataOperation.IntervalLimitedMinMax";

    // 
    // Constants defining metadata properties for value limiting    
    //
    private const string Min = "OpenWEB_SDK.ArgDouble.Min";
    private const string Max = "OpenWEB_SDK.ArgDouble.Max";
    // internal variables controlling value filtering
    private double? _min = null, _max = null;

    public IntervalLimitedMinMax(ILogger logger)
      : base(ClassId, logger)
    {
      AddArguments(
        new Argument(Min, _min.ToString(), false, "Minimum Value [Quantity]"),
        new Argument(Max, _max.ToString(), false, "Maximum Value [Quantity]")
        );
    }

    public override void InitialiseRun(IElementSet from, IElementSet to, IArgument[] args)
    {
      base.InitialiseRun(from, to, args);

      // Each output element comes from the input element at the same index, so the counts must
      // match.
      if (from.ElementCount != to.ElementCount)
      {
        Throw("from.ElementCount != to.ElementCount");
      }

      // An absent bound stays null, and the range is open on that side.
      _min = GetOptionalValueDouble(Min);

      _max = GetOptionalValueDouble(Max);

      Log(ELogSeverity.Debug2, string.Format("Value Limiting Range [{0},{1}]", _min == null ? "-inf" : _min.ToString(), _max == null ? "inf" : _max.ToString()));
    }
    
    protected override void TransformScalar(double time)
    {
      if (_valuesOut == null)
        _valuesOut = new double[_to.ElementCount];

      // Outside the time window no clamping happens at all.
      if (OutsideTimeInterval(time))
      {
        _valuesIn.CopyTo(_valuesOut, 0);
      }
      else
        for (int i = 0; i < _to.ElementCount; i++)
        {
          // The minimum is tested first, and values equal to a bound pass unchanged. With min 0
          // and max 100, -3 becomes 0, 120 becomes 100, and 50 stays 50.
          if (_min != null && _valuesIn[i] < _min)
          {
            _valuesOut[i] = (double) _min;
          }
          else if (_max != null && _valuesIn[i] > _max)
          {
            _valuesOut[i] = (double) _max;
          }
          else
          {          
            _valuesOut[i] = _valuesIn[i];
          }
        }
    }

    /// <summary>
    /// Only scalar values are handled, and IsValid rejects vector quantities.
    /// </summary>
    protected override void TransformVector(double time)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Requires base validity, equal element counts, and scalar value types on both exchange items.
    /// </summary>
    public override bool IsValid(IInputExchangeItem inputExchangeItem,
      IOutputExchangeItem outputExchangeItem,
      IDataOperation[] selectedDataOperations)
    {
      if (!base.IsValid(inputExchangeItem, outputExchangeItem, selectedDataOperations))
        return false;

      if (inputExchangeItem.ElementSet.ElementCount != outputExchangeItem.ElementSet.ElementCount)
        return false;

      if (inputExchangeItem.Quantity.ValueType != OpenMI.Standard.ValueType.Scalar)
        return false;

      if (outputExchangeItem.Quantity.ValueType != OpenMI.Standard.ValueType.Scalar)
        return false;

      return true;
    }

    /// <summary>
    /// Builds a fresh instance on the same logger and lets InitiliseClone carry over this
    /// instance's settings.
    /// </summary>
    public override object Clone()
    {
      var copy = new IntervalLimitedMinMax(Logger);
      copy.InitiliseClone(this);

      return copy;
    }
  }
}
