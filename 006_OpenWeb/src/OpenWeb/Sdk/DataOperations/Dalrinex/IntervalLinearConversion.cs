/*
 * Applies y = A·x + B to each scalar element while inside the time window. An optional input range
 * [Min, Max] selects which values are converted. Unlike IntervalLimitedMinMax, the range does not
 * clamp: values outside it are copied through unchanged. Outside the time window, the whole input
 * is copied. InitialiseRun must run first so that the window, A, B and the range are set before
 * TransformScalar reads them.
 */
using System;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;

namespace OpenWeb.Sdk.DataOperations.Dalrinex
{
  internal class IntervalLinearConversion : Interval
  {
    // 
    // Input/Output descriptions for linear conversion operation.
    //
    public new const string ClassId = "OpenWeb.Sdk.DataOperation.IntervalLinearConversion";

    // 
    // Constants defining metadata properties for linear conversion    
    //
    private const string A = "OpenWEB_SDK.ArgDouble.A";
    private const string B = "OpenWEB_SDK.ArgDouble.B";
    private const string Min = "OpenWEB_SDK.ArgDouble.Min";
    private const string Max = "OpenWEB_SDK.ArgDouble.Max";
    // internal variables controlling linear conversion
    private double _a = 1, _b;
    // internal variables controlling value filtering
    private double? _min = null, _max = null;

    public IntervalLinearConversion(ILogger logger)
      : base(ClassId, logger)
    {
      AddArguments(
        new Argument(A, _a.ToString(), false, "A in Linear conversion y = Ax + B"),
        new Argument(B, _b.ToString(), false, "B in Linear conversion y = Ax + B"),
        new Argument(Min, _min.ToString(), false, "Dont apply conversion if below this value [Quantity]"),
        new Argument(Max, _max.ToString(), false, "Dont apply conversion if below this value [Quantity]")
        );
    }

    public override void InitialiseRun(IElementSet from, IElementSet to, IArgument[] args)
    {
      base.InitialiseRun(from, to, args);

      // The conversion maps element i of the input to element i of the output, so the counts must
      // match.
      if (from.ElementCount != to.ElementCount)
      {
        Throw("from.ElementCount != to.ElementCount");
      }

      // A and B are read as mandatory, unlike the range bounds.
      _a = GetMandatoryValueDouble(A);
      _b = GetMandatoryValueDouble(B);
      Log(ELogSeverity.Debug1,string.Format("{0}*X + {1}", _a, _b));


      _min = GetOptionalValueDouble(Min);

      _max = GetOptionalValueDouble(Max);

      Log(ELogSeverity.Debug2,string.Format("Active within range [{0},{1}]",_min == null ? "-inf" : _min.ToString(),_max == null ? "inf" : _max.ToString()));
    }

    /// <summary>
    /// Both bounds are inclusive, so a value equal to Min or Max still counts as inside and is
    /// converted.
    /// </summary>
    protected bool OutsideValueInterval(double value)
    {
      if (_min != null && value < _min)
        return true;

      if (_max != null && value > _max)
        return true;

      return false;
    }


    protected override void TransformScalar(double time)
    {
      if (_valuesOut == null)
        _valuesOut = new double[_to.ElementCount];

      if (OutsideTimeInterval(time))
      {
        _valuesIn.CopyTo(_valuesOut, 0);
      }
      else
        for (int i = 0; i < _to.ElementCount; i++)
        {
            // The range is tested on the input, not the result. With A 2, B 1, Min 0 and Max 10,
            // input 4 gives 9, input 10 gives 21, and input 12 stays 12.
            _valuesOut[i] = OutsideValueInterval(_valuesIn[i]) ? _valuesIn[i] : _valuesIn[i] * _a + _b;
        }
    }

    protected override void TransformVector(double time)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Requires base validity, matching element counts, and scalar quantities on both sides.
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
    /// Builds a new instance with the same logger and passes it to InitiliseClone to take on this
    /// instance's state.
    /// </summary>
    public override object Clone()
    {
      var copy = new IntervalLinearConversion(Logger);
      copy.InitiliseClone(this);

      return copy;
    }
  }
}
