/*
 * Contract for nodes that expose internal DesignerNode lists and fill a list of port dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Designer.Diagram
{
    interface ISignalPortSupportedNode
    {
        List<DesignerNode> GetInternalNodes();
        bool GetSignalPorts(ref List<Dictionary<string, Object>> vals);
    }
}
