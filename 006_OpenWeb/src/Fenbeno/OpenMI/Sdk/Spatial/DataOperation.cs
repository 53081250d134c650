using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Spatial
{
    [Serializable]
    public class DataOperation : Backbone.DataOperation
    {
        public DataOperation()
        {
        }
        
        public DataOperation(IDataOperation source) : base(source)
        {
        }

        public DataOperation(string ID) : base(ID)
        {
        }

        /// <summary>
        /// Determines whether the <see cref="IDataOperation"/> is Valid for the provided link
        /// </summary>
        /// <remarks>
        /// This function first determines if the current data operation is applicable to the link (spatial with spatial etc)
        /// Second it determines any limitations on what types of spatial operations can be occur, if more than one type
        /// of spatial operation is required this will fail.
        /// </remarks>
        /// <param name="inputExchangeItem">Input Exchange Item</param>
        /// <param name="outputExchangeItem">The output exchange item.</param>
        /// <param name="SelectedDataOperations">The selected data operations.</param>
        /// <returns></returns>
        public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] SelectedDataOperations)
        {
            bool valid = true;
            bool supported = false;

            ElementMapper elementMapper = new ElementMapper();

            // This operation counts as supported only if its ID is among the IDs the mapper offers
            // for this output and input element type pair.
            foreach (string supportedId in elementMapper.GetIDsForAvailableDataOperations(
                outputExchangeItem.ElementSet.ElementType, inputExchangeItem.ElementSet.ElementType))
            {

                if (ID == supportedId)
                {
                    supported = true;
                }
            }

            // An unsupported operation is rejected at once, without looking at the other selected
            // operations.
            if (!supported) return false; //short cut if not support no need to check for conflics with others

            ///need to determine this operation is conflicting with others
            /// in this case can not mix spatial mappings as they have to be single for this link
            /// for example cant mix reverse interpolation with average etc
            int SpatialmappingCount = 0;

            // The selected list may include this operation itself. Any selected operation whose
            // "Type" argument is "SpatialMapping" and whose ID differs from this one makes the
            // link invalid.
            foreach (IDataOperation DataOperation in SelectedDataOperations)
            {
                for (int i = 0; i < DataOperation.ArgumentCount; i++)
                {
                    if (DataOperation.GetArgument(i).Key == "Type" && (DataOperation.GetArgument(i).Value == "SpatialMapping"))
                    {
                        SpatialmappingCount++;
                        if (DataOperation.ID != ID)
                        {
                             valid = false;
                        }
                    }

                }
            }
            // Two or more spatial mappings are rejected even when they all share this ID. Zero or
            // one is accepted.
            if (SpatialmappingCount > 1) valid = false;
            
            return valid;
        }
    }
}
