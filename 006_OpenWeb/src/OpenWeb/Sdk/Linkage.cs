/*
 * Files each link of one component by direction, incoming or outgoing, keyed by link ID. It wraps
 * each link with the model's user data for the end that belongs to this component: target user
 * data for an incoming link, source user data for an outgoing one. Initialize only keeps the
 * logger, which Prepare uses to report the two counts.
 */
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// The links of one component, sorted by which end the component is, keyed by link id.
    /// </summary>
    public class Linkage : ILinkage
    {
        private Dictionary<string, IOpenWebLink> _linksIn = new Dictionary<string, IOpenWebLink>();
        private Dictionary<string, IOpenWebLink> _linksOut = new Dictionary<string, IOpenWebLink>();
        private ILogger _logger;

        public Dictionary<string, IOpenWebLink> LinksIn { get { return _linksIn; } }

        public Dictionary<string, IOpenWebLink> LinksOut { get { return _linksOut; } }

        public void Initialize(Dictionary<string, string> properties, ILinkableComponent linkableComponent, ILogger logger)
        {
            _logger = logger;
        }

        public void Prepare()
        {
            if (_logger != null)
                _logger.Log(ELogSeverity.Progress, string.Format("Linkage: {0} links in, {1} links out", _linksIn.Count, _linksOut.Count));
        }

        public void AddLink(ILink link, LinkableComponent lc)
        {
            // Ends are compared by reference; a link whose source and target are both lc is filed
            // as incoming only, because this test comes first.
            if (link.TargetComponent == lc)
            {
                // Dictionary.Add throws on a link ID already filed in the same direction.
                _linksIn.Add(link.ID, new OpenWebLink(link, null,
                    lc.Model.GetUserDataTarget(link.TargetQuantity.ID, link.TargetElementSet.ID)));
            }
            else if (link.SourceComponent == lc)
            {
                _linksOut.Add(link.ID, new OpenWebLink(link,
                    lc.Model.GetUserDataSource(link.SourceQuantity.ID, link.SourceElementSet.ID), null));
            }
            else
            {
                throw new ExceptionSdk(string.Format("Link {0} neither starts nor ends at {1}", link.ID, lc.ComponentID));
            }
        }

        public void RemoveLink(string LinkID)
        {
            // Removing from both dictionaries needs no direction; an unknown ID is ignored.
            _linksIn.Remove(LinkID);
            _linksOut.Remove(LinkID);
        }
    }
}
