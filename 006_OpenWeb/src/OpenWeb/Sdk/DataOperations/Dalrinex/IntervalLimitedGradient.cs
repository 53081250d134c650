/*
 * Limits how fast each scalar element may change while inside the time window. The limit is a
 * gradient in quantity per second. _valuesOut holds the previous output, and each new output moves
 * toward the input by at most gradient times the elapsed seconds. On the first call after
 * InitialiseRun, or outside the window, the input is copied unchanged. Every call records its time
 * for the next step.
 */
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;
using System;

namespace OpenWeb.Sdk.DataOperations.Dalrinex
{
  internal class IntervalLimitedGradient : Interval
  {
    //Input/Output descriptions for limited gradient data operation.
    public new const string ClassId = "OpenWeb.Sdk.DataOperation.IntervalLimitedGradient";

    //Constants defining metadata properties for gradient limiting    
    private const string Gradient = "OpenWEB_SDK.ArgDouble.Gradient";
    private double _gradient;
    private double? _timePrevious = null;

    public IntervalLimitedGradient(ILogger logger) : base(ClassId, logger)
    {
      AddArguments(
        new Argument(Gradient, _gradient.ToString(), false, "Maximum gradient to allow [Quantity/s]")
        );
    }

    public override void InitialiseRun(IElementSet from, IElementSet to, IArgument[] args)
    {
      base.InitialiseRun(from, to, args);

      // The limit is applied element by element, so both element sets need the same count.
      if (from.ElementCount != to.ElementCount)
      {
        Throw("from.ElementCount != to.ElementCount");
      }

      // The sign is dropped, so -2 and 2 both allow a change of ±2 per second.
      _gradient = Math.Abs(GetMandatoryValueDouble(Gradient));
      // Resetting here makes the first transform after initialisation pass the input through.
      _timePrevious = null;

      Log(ELogSeverity.Debug1, string.Format("Limited Gradient: +/- {0}", _gradient));
    }

    protected override void TransformScalar(double time)
    {
      if (_valuesOut == null)
        _valuesOut = new double[_to.ElementCount];

      if (_timePrevious == null || OutsideTimeInterval(time))
      {
        _valuesIn.CopyTo(_valuesOut, 0);
      }
      else
      {

        double dv,error,sign;
        // Times are in days, so multiplying by 86400 gives seconds. For example, 0.0001 days gives
        // 8.64 s.
        double dt = (time - (double)_timePrevious) * 86400;

        for (int i = 0; i < _to.ElementCount; i++)
        {
          // The change is measured from the previous output, not the previous input. With gradient
          // 1, dt 10, previous output 0 and input 50, the error is 5, so the output becomes 10.
          dv = _valuesIn[i] - _valuesOut[i];
          error = dv/dt;
          sign = (error > 0) ? 1 : -1;

          if(Math.Abs(error) < _gradient)
          {
            _valuesOut[i] = _valuesIn[i];
          } else if (sign == 1)
          {
            _valuesOut[i] +=  sign*_gradient*dt;
          }
          else
          {
            _valuesOut[i] +=  sign*_gradient*dt;
          }
        }


      }

      // The time is stored even outside the window, so the first step after re-entry measures dt
      // from the last call.
      _timePrevious = time;
    }

    protected override void TransformVector(double time)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Accepts only scalar quantities with equal element counts on both sides, after the base
    /// checks pass.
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

    public override object Clone()
    {
      var copy = new IntervalLimitedGradient(Logger);
      copy.InitiliseClone(this);
      return copy;
    }
  }
}
