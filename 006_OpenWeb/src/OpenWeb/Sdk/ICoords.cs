/*
 * Declares indexed elements with IDs and X, Y, Z coordinates, initialised from arguments;
 * GetElementIndex maps an ID back to its index.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    public interface ICoords
    {
        void Initialise(IArg[] args);

        string Description
        {
            get;
            set;
        }

        int ElementCount
        {
            get;
        }

        string GetElementID(int index);

        int GetElementIndex(string id);

        double GetX(int index);

        double GetY(int index);

        double GetZ(int index);

        string InternalId
        {
            get;
        }
    }
}
