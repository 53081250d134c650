/*
 * Declares read-only component and model descriptions, a time horizon, and exchange items fetched
 * by index alongside input and output counts; user data for a quantity and element set pair comes
 * back as key and value lists, split into source and target sides.
 */
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Describes a component and the exchange items it offers
    /// </summary>
    public interface IExchangable
    {
        string ComponentId
        {
            get;
        }

        string ComponentDescription
        {
            get;
        }

        string ModelId
        {
            get;
        }

        string ModelDescription
        {
            get;
        }

        ITimeSpan TimeHorizon
        {
            get;
        }

        int GetInputExchangeItemCount();

        int GetOutputExchangeItemCount();

        IOutputExchangeItem GetOutputExchangeItem(int exchangeItemIndex);

        IInputExchangeItem GetInputExchangeItem(int exchangeItemIndex);

        List<KeyValuePair<string, string>> GetUserDataTarget(string idQuantity, string idElementSet);

        List<KeyValuePair<string, string>> GetUserDataSource(string idQuantity, string idElementSet);
    }
}
