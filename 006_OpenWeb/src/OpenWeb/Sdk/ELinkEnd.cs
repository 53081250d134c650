/*
 * Names which end of a link is meant: source or target.
 */
using OpenMI.Standard;
using OpenWeb.Sdk;
using OpenWeb.Sdk.DataOperations;

namespace OpenWeb.Sdk
{
    public enum ELinkEnd
    {
        Source,
        Target,
    }
}
