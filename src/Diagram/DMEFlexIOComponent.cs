/*
 * Diagram node for a flexible I/O processor component whose ports are built from the
 * component-type description in its database record and can be recoloured to show them as enabled
 * or disabled. CreateLeftPorts and CreateRightPorts look up the type info for the current display
 * mode and pass its port list to CreatePorts, which pairs each entry with an enable flag by
 * position. Later, ChangeLeftPortEnable and ChangeRightPortEnable repaint one existing port. An
 * enabled port gets its own database back colour and a disabled one gets DisablePortColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Northwoods.Go;

using Designer.Database;
using Designer.Common;

namespace Designer.Diagram
{
    [Serializable()]
    class DMEFlexIOComponent : ProcessorComponentNode
    {
        public DMEFlexIOComponent(string mode, string model, string dbKey, string typeName, string label, string addr, string id) : base(mode, model, dbKey, typeName, label, addr, id)
        {
        }
        public DMEFlexIOComponent()
        {
        }

        /// <summary>
        /// Forwards unchanged to the base Initialize. The XML transformer calls this after Allocate
        /// to fill a node made by the parameterless constructor.
        /// </summary>
        public void Initialize(string uid, string mode, string model, string dbKey, string typeName, string label, string addr, string id)
        {
            base.Initialize(uid, mode, model, dbKey, typeName, label, addr, id);
        }

        /// <summary>
        /// Returns false only when the database record or its component type can't be found. An
        /// index outside the type's left-port list, or a port without a Port or DBPort, changes
        /// nothing but still returns true. The loop walks the type's port list only to bound
        /// portIndex: with 4 left ports, an index of 4 or -1 never matches.
        /// </summary>
        public bool ChangeLeftPortEnable(int portIndex, bool portEnable)
        {
            DBProcessorComponent dbCpt = DatabaseInfo as DBProcessorComponent;
            if (dbCpt == null)
            {
                return false;
            }

            ComponentTypeInfo cptType = dbCpt.GetComponentTypeInfo(ComponentTypeName);
            if (cptType == null)
            {
                return false;
            }

            List<PortInfo> leftPorts = cptType.GetLeftPorts(ObjectDispMode);
            for (int idx = 0; idx < leftPorts.Count; ++idx)
            {
                if (idx == portIndex)
                {
                    Port leftPort = GetLeftPort(idx) as Port;
                    if (leftPort != null)
                    {
                        DBPort leftDbPort = leftPort.DatabaseInfo as DBPort;
                        if (leftDbPort != null)
                        {
                            if (portEnable)
                            {
                                leftPort.SetColor(leftDbPort.BackColor);
                            }
                            else
                            {
                                leftPort.SetColor(DisablePortColor);
                            }
                        }
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Mirror of ChangeLeftPortEnable for the right-hand ports, with the same return rules and
        /// with bounds taken from GetRightPorts.
        /// </summary>
        public bool ChangeRightPortEnable(int portIndex, bool portEnable)
        {
            DBProcessorComponent dbCpt = DatabaseInfo as DBProcessorComponent;
            if (dbCpt == null)
            {
                return false;
            }

            ComponentTypeInfo cptType = dbCpt.GetComponentTypeInfo(ComponentTypeName);
            if (cptType == null)
            {
                return false;
            }

            List<PortInfo> rightPorts = cptType.GetRightPorts(ObjectDispMode);
            for (int idx = 0; idx < rightPorts.Count; ++idx)
            {
                if (idx == portIndex)
                {
                    Port rightPort = GetRightPort(idx) as Port;
                    if (rightPort != null)
                    {
                        DBPort rightDbPort = rightPort.DatabaseInfo as DBPort;
                        if (rightDbPort != null)
                        {
                            if (portEnable)
                            {
                                rightPort.SetColor(rightDbPort.BackColor);
                            }
                            else
                            {
                                rightPort.SetColor(DisablePortColor);
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Returns null rather than an empty list when the record or its type info is missing.
        /// </summary>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            DBProcessorComponent dbCpt = DatabaseInfo as DBProcessorComponent;
            if (dbCpt == null)
            {
                return null;
            }

            ComponentTypeInfo cptType = dbCpt.GetComponentTypeInfo(ComponentTypeName);
            if (cptType == null)
            {
                return null;
            }


            // Four enable flags, all true, so at most the first four port entries become ports,
            // each created enabled. CreatePorts skips any index past the end of this list.
            List<bool> portEnableInfo = new List<bool>();
            portEnableInfo.Add(true);
            portEnableInfo.Add(true);
            portEnableInfo.Add(true);
            portEnableInfo.Add(true);

            List<PortInfo> leftPorts = cptType.GetLeftPorts(ObjectDispMode);
            return CreatePorts(leftPorts, portEnableInfo);
        }
        protected override List<DesignerPort> CreateRightPorts()
        {
            DBProcessorComponent dbCpt = DatabaseInfo as DBProcessorComponent;
            if (dbCpt == null)
            {
                return null;
            }

            ComponentTypeInfo cptType = dbCpt.GetComponentTypeInfo(ComponentTypeName);
            if (cptType == null)
            {
                return null;
            }

            // Same fixed four-flag list as on the left side, so right-hand ports are capped at
            // four in the same way.
            List<bool> portEnableInfo = new List<bool>();
            portEnableInfo.Add(true);
            portEnableInfo.Add(true);
            portEnableInfo.Add(true);
            portEnableInfo.Add(true);

            List<PortInfo> rightPorts = cptType.GetRightPorts(ObjectDispMode);
            return CreatePorts(rightPorts, portEnableInfo);
        }

        /// <summary>
        /// Builds one Port per non-null PortInfo through SetPort and keeps only those SetPort
        /// accepts. A null entry is skipped but still uses up its index, so the flags stay matched
        /// to positions. With entries [A, null, C, D, E] and four flags, A, C and D are built with
        /// flags 0, 2 and 3, and E is dropped because index 4 has no flag.
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts, List<bool> portEnableInfo)
        {
            List<DesignerPort> ret = new List<DesignerPort>();

            for (int idx = 0; idx < dbPorts.Count(); ++idx)
            {
                PortInfo dbPort = dbPorts[idx];
                if (dbPort == null)
                {
                    continue;
                }

                Port port = new Port();
                if (port != null)
                {
                    if (portEnableInfo.Count() <= idx)
                    {
                        continue;
                    }

                    bool isEnable = portEnableInfo[idx];
                    if (SetPort(port, dbPort, true, isEnable))
                    {
                        ret.Add(port);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Database keys for the input and output variants of this component.
        /// </summary>
        public static readonly string DatabaseKeyInput = "DME:Component:FlexIn";
        public static readonly string DatabaseKeyOutput = "DME:Component:FlexOut";

    }
}
