using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Wrapper
{
    /// <summary>
    /// Defines the interface that any model needs to comply with to be used as
    /// a communicating engine in a composition.
    /// </summary>
    public interface IEngine : IRunEngine
    {
        /// <summary>
        /// Retrieves the ID of the model from which this engine was created (for example "Durin" or "Hydrotel")
        /// </summary>
        /// <returns>The ID of the model from which this engine was created</returns>
        string GetModelID();

        /// <summary>
        /// Retrieves a description of the model from which this engine was created
        /// </summary>
        /// <returns>A description of the model from which this engine was created</returns>
        string GetModelDescription();

        /// <summary>
        /// Define the time horizon for the engine
        /// </summary>
        /// <returns>The defined time horizon for the engine</returns>
        ITimeSpan GetTimeHorizon();

        /// <summary>
        /// Retrieves the number of exchange items with role = input of this engine
        /// Called by a Receiver linkebale component to retrieve the total number of link items
        /// it has to connect with other linkable components in a composition.
        /// </summary>
        /// <returns>int: the number of exchange items with role = input</returns>
        int GetInputExchangeItemCount();

        /// <summary>
        ///  Retrieves teh number of exchange items with role = output of this engine
        ///  Called by a Provider linkable component to retrieve the total number of links it has to connect
        ///  with other linkable components in a composition
        /// </summary>
        /// <returns>int: the number of exchange items with role = output</returns>
        int GetOutputExchangeItemCount();


        /// <summary>
        /// Retrieves the specified output exchange item.  Called by the RunEngine implementation of
        /// GetOutputExchangeItem( int exchangeItemIndex ) to get a wrapper exchange item containing meta-data
        /// describing that the exchange item.
        /// </summary>
        /// <param name="exchangeItemIndex">The index of the output exchange item in the list of output exchange items.
        /// This is a value between 0 and GetOutputExchangeItemCount()</param>
        /// <returns>an object that implements the ExchangeItem class that contains meta-data describing that exchange item</returns>
        OutputExchangeItem GetOutputExchangeItem( int exchangeItemIndex );

        /// <summary>
        /// Retrieves the specified input exchange item.  Called by the RunEngine implemetnation of
        /// GetInputExchangeItem(int exchangeItemIndex) to get a wrapper exchange item that contains meta-data
        /// describing that exchange item.
        /// </summary>
        /// <param name="exchangeItemIndex">The index of the input exchange item in the list of input exchange items.
        /// This is a value between 0 and GetInputExchangeItemCount()</param>
        /// <returns>an object that implements the ExchangeItem class that contains meta-data describing that exchange item</returns>
        InputExchangeItem GetInputExchangeItem(int exchangeItemIndex);
    }
}
