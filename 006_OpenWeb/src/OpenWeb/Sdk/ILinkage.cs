/*
 * Declares a component's incoming and outgoing links keyed by string, with calls to initialise,
 * prepare, add a link and remove one by ID.
 */
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    public interface ILinkage
    {
        Dictionary<string, IOpenWebLink> LinksIn { get; }

        Dictionary<string, IOpenWebLink> LinksOut { get; }

        void Initialize(Dictionary<string, string> properties,
                        ILinkableComponent linkableComponent,
                        ILogger logger);

        void Prepare();

        void AddLink(ILink link, LinkableComponent lc);

        void RemoveLink(string LinkID);
    }
}
