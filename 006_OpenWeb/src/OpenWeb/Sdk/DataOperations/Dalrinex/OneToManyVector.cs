/*
 * Broadcasts one three-component vector value to every target element. TransformVector reads x, y
 * and z from the first three input values and writes them into each consecutive triple of
 * _valuesOut. For example, input [1,2,3] with two targets gives [1,2,3,1,2,3]. IsValid checks the
 * pairing before use, and scalar transforms throw.
 */
using System;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;
using ValueType = OpenMI.Standard.ValueType;

namespace OpenWeb.Sdk.DataOperations.Dalrinex
{
  internal class OneToManyVector : DataOperationRuntime
  {
    //Input/Output descriptions for one to many data operation.
    public new const string ClassId = "OpenWeb.Sdk.DataOperation.OneToMany.Vector";

    public OneToManyVector(ILogger logger) : base(ClassId, logger)
    {
    }

    protected override void TransformScalar(double time)
    {
      throw new NotSupportedException();
    }

    protected override void TransformVector(double time)
    {
      // Each target element needs three slots, so the output is sized 3·count.
      if (_valuesOut == null)
        _valuesOut = new double[3*_to.ElementCount];

      // For each target element copy the source x/y/z components
      for (int i = 0; i < _to.ElementCount; i++)
      {        
        // Expand x/y/z components
        for (int j = 0; j < 3; j++)
          _valuesOut[3 * i + j] = _valuesIn[j];          
      }
    }

    public override bool IsValid(IInputExchangeItem inputExchangeItem,
      IOutputExchangeItem outputExchangeItem,
      IDataOperation[] selectedDataOperations)
    {
      // Output quantities should have a one to one element to input quantities
      if (inputExchangeItem.Quantity != outputExchangeItem.Quantity)
      {
        Log(ELogSeverity.Warning, string.Format("Quantity missmatch {0} != {1}", inputExchangeItem.Quantity.ID, outputExchangeItem.Quantity.ID));
        return false;
      }      
      if (inputExchangeItem.Quantity.ValueType != outputExchangeItem.Quantity.ValueType)
      {
        Log(ELogSeverity.Warning, string.Format("ValueType missmatch {0},{1} != {2},{3}", inputExchangeItem.Quantity.ID, inputExchangeItem.Quantity.ValueType.ToString(), outputExchangeItem.Quantity.ID, outputExchangeItem.Quantity.ValueType.ToString()));
        return false;
      }
      // The output exchange item must supply exactly one element, because only the first three
      // input values are read.
      if (outputExchangeItem.ElementSet.ElementCount != 1)
      {
        Log(ELogSeverity.Warning, "Source ElementSet count != 1");
        return false;
      }
      // The input exchange item must accept at least one element to receive the copies.
      if (inputExchangeItem.ElementSet.ElementCount < 1)
      {
        Log(ELogSeverity.Warning, "Target ElementSet count < 1");
        return false;
      }            
      return true;
    }

    public override object Clone()
    {
      var copy = new OneToManyVector(Logger);
      copy.InitiliseClone(this);
      return copy;
    }
  }
}
