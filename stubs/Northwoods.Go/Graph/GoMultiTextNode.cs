// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a node showing a list of text items, each with a port on
// its left and right.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoMultiTextNode : GoNode
    {
        private GoListGroup myListGroup = new GoListGroup();
        private List<GoObject> myLeftPorts = new List<GoObject>();
        private List<GoObject> myRightPorts = new List<GoObject>();

        public GoMultiTextNode()
        {
            Add(myListGroup);
        }

        public int ItemCount
        {
            get { return myListGroup.Count; }
        }

        public GoObject GetLeftPort(int i)
        {
            return i >= 0 && i < myLeftPorts.Count ? myLeftPorts[i] : null;
        }

        public GoObject GetRightPort(int i)
        {
            return i >= 0 && i < myRightPorts.Count ? myRightPorts[i] : null;
        }

        public GoListGroup ListGroup
        {
            get { return myListGroup; }
        }

        public float FromEndSegmentLengthStep { get; set; }
        public float ToEndSegmentLengthStep { get; set; }
    }
}
