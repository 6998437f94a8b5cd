/*
 * Holds one message entry as a check flag plus a type string and a message key string, which start
 * as false and empty.
 */
using Designer.Connector;
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;

namespace Designer.Database
{
    public class AdvanceMessageInfo
    {
        public AdvanceMessageInfo()
        {
        }

        public bool Check = false;
        public string Type = "";
        public string MessageKey = "";
    }
}
