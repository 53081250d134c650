// Stand-in for the external OpenMI 1.4 standard interfaces (OpenMI.Standard.dll), which no
// package registry serves. It holds only the interfaces, enums and members that this project
// calls or implements, so that the project builds and runs; a host built against the original
// assembly needs the original.
namespace OpenMI.Standard
{
    /// <summary>
    /// Declares the OpenMI enums and interfaces that the SDK and its tests build on. A linkable
    /// component publishes events and offers input and output exchange items, each pairing a
    /// quantity with an element set. It takes links between components and answers GetValues for a
    /// link with a scalar or vector value set.
    /// </summary>
    public enum EventType
    {
        GlobalProgress, DataChanged, Informative, SourceAfterGetValuesCall,
        SourceBeforeGetValuesReturn, TargetAfterGetValuesReturn, TargetBeforeGetValuesCall
    }

    public enum ElementType { XYPoint, XYPolyLine, XYPolygon, XYZPolyhedron }

    public enum ValueType { Scalar, Vector }

    public enum DimensionBase
    {
        Length, Mass, Time, ElectricCurrent, Temperature, AmountOfSubstance, LuminousIntensity, Currency
    }

    public interface IEvent { EventType Type { get; } }

    public interface IListener { void OnEvent(IEvent Event); }

    public interface IPublisher
    {
        EventType GetPublishedEventType(int providedEventTypeIndex);
        int GetPublishedEventTypeCount();
        void SendEvent(IEvent Event);
        void Subscribe(IListener listener, EventType eventType);
        void UnSubscribe(IListener listener, EventType eventType);
    }

    public interface ILinkableComponent : IPublisher
    {
        void Initialize(IArgument[] properties);
        string ComponentID { get; }
        string ComponentDescription { get; }
        string ModelID { get; }
        string ModelDescription { get; }
        int InputExchangeItemCount { get; }
        int OutputExchangeItemCount { get; }
        IInputExchangeItem GetInputExchangeItem(int inputExchangeItemIndex);
        IOutputExchangeItem GetOutputExchangeItem(int outputExchangeItemIndex);
        ITimeSpan TimeHorizon { get; }
        void AddLink(ILink link);
        void RemoveLink(string linkID);
        string Validate();
        void Prepare();
        IValueSet GetValues(ITime time, string linkID);
        ITimeStamp EarliestInputTime { get; }
        void Finish();
        void Dispose();
    }

    public interface IElementSet
    {
        string ID { get; }
        ElementType ElementType { get; }
        int ElementCount { get; }
        string GetElementID(int elementIndex);
        int GetVertexCount(int elementIndex);
        int GetFaceCount(int elementIndex);
        int[] GetFaceVertexIndices(int elementIndex, int faceIndex);
        double GetXCoordinate(int elementIndex, int vertexIndex);
        double GetYCoordinate(int elementIndex, int vertexIndex);
        double GetZCoordinate(int elementIndex, int vertexIndex);
    }

    public interface ISpatialReference { }

    public interface ITime { }

    public interface ITimeStamp : ITime { double ModifiedJulianDay { get; } }

    public interface ITimeSpan : ITime
    {
        ITimeStamp Start { get; }
        ITimeStamp End { get; }
    }

    public interface IValueSet
    {
        int Count { get; }
        bool IsValid(int elementIndex);
    }

    public interface IScalarSet : IValueSet { double GetScalar(int elementIndex); }

    public interface IVectorSet : IValueSet { IVector GetVector(int elementIndex); }

    public interface IVector
    {
        double XComponent { get; }
        double YComponent { get; }
        double ZComponent { get; }
    }

    /// <summary>
    /// IQuantity here has only ID and ValueType, while the OpenMI 1.4 interface also declares
    /// Description, Dimension and Unit.
    /// </summary>
    public interface IQuantity
    {
        string ID { get; }
        ValueType ValueType { get; }
    }

    public interface IUnit { }

    public interface IDimension { }

    public interface IExchangeItem
    {
        IQuantity Quantity { get; }
        IElementSet ElementSet { get; }
    }

    public interface IInputExchangeItem : IExchangeItem { }

    public interface IOutputExchangeItem : IExchangeItem
    {
        int DataOperationCount { get; }
        IDataOperation GetDataOperation(int dataOperationIndex);
    }

    public interface IArgument
    {
        string Key { get; }
        string Value { get; }
        bool ReadOnly { get; }
        string Description { get; }
    }

    public interface IDataOperation
    {
        string ID { get; }
        int ArgumentCount { get; }
        IArgument GetArgument(int argumentIndex);
        void Initialize(IArgument[] properties);
        bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem,
                     IDataOperation[] SelectedDataOperations);
    }

    public interface ILink
    {
        string ID { get; }
        ILinkableComponent SourceComponent { get; }
        IElementSet SourceElementSet { get; }
        IQuantity SourceQuantity { get; }
        ILinkableComponent TargetComponent { get; }
        IElementSet TargetElementSet { get; }
        IQuantity TargetQuantity { get; }
        int DataOperationsCount { get; }
        IDataOperation GetDataOperation(int dataOperationIndex);
    }
}
