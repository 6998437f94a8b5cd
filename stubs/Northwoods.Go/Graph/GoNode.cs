// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a group that is a node of a graph; its ports are the
// children that are IGoPorts (at any depth).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoNode : GoGroup, IGoNode, IGoLabeledPart
    {
        private object myUserObject;

        public GoNode()
        {
        }

        public object UserObject
        {
            get { return myUserObject; }
            set { myUserObject = value; }
        }

        public GoObject GoObject
        {
            get { return this; }
        }

        // The text of the node's label (empty when there is none).
        public virtual string Text
        {
            get
            {
                GoText t = LabelText;
                return t != null ? t.Text : "";
            }
            set
            {
                GoText t = LabelText;
                if (t != null) t.Text = value;
            }
        }

        internal virtual GoText LabelText
        {
            get { return null; }
        }

        public IEnumerable<IGoPort> Ports
        {
            get
            {
                List<IGoPort> ports = new List<IGoPort>();
                CollectPorts(this, ports);
                return ports;
            }
        }

        private static void CollectPorts(GoGroup g, List<IGoPort> ports)
        {
            foreach (GoObject c in g)
            {
                IGoPort p = c as IGoPort;
                if (p != null) ports.Add(p);
                GoGroup sub = c as GoGroup;
                if (sub != null && !(sub is IGoNode)) CollectPorts(sub, ports);
            }
        }

        public GoNodeLinkEnumerator Links
        {
            get { return new GoNodeLinkEnumerator(CollectLinks(0)); }
        }

        IEnumerable<IGoLink> IGoNode.Links
        {
            get { return CollectLinks(0); }
        }

        public IEnumerable<IGoLink> SourceLinks
        {
            get { return CollectLinks(1); }
        }

        public IEnumerable<IGoLink> DestinationLinks
        {
            get { return CollectLinks(2); }
        }

        // which: 0 all links, 1 links coming into the node, 2 links going out of it.
        private List<IGoLink> CollectLinks(int which)
        {
            List<IGoLink> links = new List<IGoLink>();
            foreach (IGoPort p in Ports)
            {
                foreach (IGoLink l in p.Links)
                {
                    if (which == 1 && l.ToPort != p) continue;
                    if (which == 2 && l.FromPort != p) continue;
                    if (!links.Contains(l)) links.Add(l);
                }
            }
            return links;
        }
    }
}
