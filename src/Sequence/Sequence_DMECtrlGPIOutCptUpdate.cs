/*
 * Configures the CtrlGPIOut control component on a device diagram to match what is wired to its
 * left ports, using a state machine that advances one step per Cycle call. It first reads each
 * port's Function parameter. Ports that are unassigned and trace back to a source component port
 * get that source's parameter address recorded; unconnected ports that are assigned get a reset
 * queued. Further reads fetch the source parameters and, for normalized-button sources, their On
 * and Off values, all into one container list that later lookups search. SeqSetup turns these into
 * a plain write list and a normalized write list, which are sent in that order, each reply matched
 * by request ID and command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using Northwoods.Go;

using Designer;
using Designer.Sequence;
using Designer.Diagram;
using Designer.Dialog;
using Designer.Common;
using Designer.Connector;
using Designer.Database;

namespace Designer.Sequence
{
    /// <summary>
    /// m_view and m_ctrlGPIOutCpt are assigned only in CanExecSequence, and every state method
    /// dereferences them, so the states depend on that check having returned true.
    /// </summary>
    class Sequence_DMECtrlGPIOutCptUpdate : Sequence
    {
        private DMEDrawView m_view;
        private ProcessorComponentNode m_ctrlGPIOutCpt;

        // Parameter Info
        private static readonly string PRM_BASE_ADDR_CTRL_GPIOUT_FUNCTION   = DMEDrawView.COMPONENT_ADDRES_CTRL_GPIOUT + "/Function";
        /// <summary>
        /// Format for the Function parameter of left port x; address() fills {x}, so x=2 gives the
        /// base address followed by ":2:0". The base address without the suffix is what
        /// GetParameterContainer(baseAddr, x, y) compares against BaseAddress.
        /// </summary>
        private static readonly string PRM_ADDR_CTRL_GPIOUT_FUNCTION        = PRM_BASE_ADDR_CTRL_GPIOUT_FUNCTION + ":{x}:0";
        private static readonly string PRM_BASE_ADDR_CTRL_GPIOUT_THRESHOLD  = DMEDrawView.COMPONENT_ADDRES_CTRL_GPIOUT + "/Threshold";
        /// <summary>
        /// Threshold of port x, written as 0 on reset, as a fixed value for "OnOff" sources, or as
        /// a value derived in SeqSetup.
        /// </summary>
        private static readonly string PRM_ADDR_CTRL_GPIOUT_THRESHOLD       = PRM_BASE_ADDR_CTRL_GPIOUT_THRESHOLD + ":{x}:0";
        private static readonly string PRM_BASE_ADDR_CTRL_GPIOUT_PRMTYPE    = DMEDrawView.COMPONENT_ADDRES_CTRL_GPIOUT + "/ParamType";
        /// <summary>
        /// ParamType of port x; SeqSetup writes 1 to it only when the source kind ends up as
        /// "OnOff".
        /// </summary>
        private static readonly string PRM_ADDR_CTRL_GPIOUT_PRMTYPE         = PRM_BASE_ADDR_CTRL_GPIOUT_PRMTYPE + ":{x}:0";

        /// <summary>
        /// Compared with the source component's DatabaseKey; only sources with this key get On/Off
        /// value lookups.
        /// </summary>
        private static readonly string CPT_DBKEY_CONTROL_NORMALIZED_BUTTON  = "DME:Component:ControlNormalizedButton";

        // Button/NormalizedButton
        private static readonly string PRM_ADDR_ON                          = "{cptAddr}/On:0:0";
        /// <summary>
        /// {cptAddr} becomes the source component address and {x} the X of the connected parameter,
        /// so the On and Off values read match the source parameter's index. In m_rangePrmAddrs the
        /// OnValue address comes first, and SeqSetup treats it as the maximum.
        /// </summary>
        private static readonly string PRM_ADDR_ON_VALUE                    = "{cptAddr}/OnValue:{x}:0";
        private static readonly string PRM_ADDR_OFF_VALUE                   = "{cptAddr}/OffValue:{x}:0";

        // Get Prms State
        public enum SEQ_STATE
        {
            /// <summary>
            /// INIT (0) marks a finished sequence: Cycle reports success when a step leaves the
            /// state at INIT, and NextState sends no progress for it.
            /// </summary>
            SEQ_STATE_INIT = 0,
            /// <summary>
            /// START and GET_PRMS share the value 1, so one switch case covers both; the following
            /// members count up from there to 12.
            /// </summary>
            SEQ_STATE_START = 0x01,

            SEQ_STATE_GET_PRMS = 0x01,        // Get Parameters Info
            SEQ_STATE_WAIT_GET_PRMS,
            SEQ_STATE_UPDATE_NEEDS_TO_CHECK,

            SEQ_STATE_GET_PRMS_CONNECT,       // Get Parameters Info for Connect
            SEQ_STATE_WAIT_GET_PRMS_CONNECT,

            SEQ_STATE_GET_PRMS_RANGE,         // Get Parameters Info for Range
            SEQ_STATE_WAIT_GET_PRMS_RANGE,

            SEQ_STATE_SETUP,                  // Update Parameters

            SEQ_STATE_SET_PRMS,               // Set Parameters
            SEQ_STATE_WAIT_SET_PRMS,

            SEQ_STATE_SET_NORMALIZED_PRMS,    // Set NormalizedParameters
            SEQ_STATE_WAIT_SET_NORMALIZED_PRMS,

            /// <summary>
            /// NUM (13) serves only as the progress denominator in NextState, e.g. WAIT_GET_PRMS
            /// (2) reports (100/13)*2, truncated to 15 percent.
            /// </summary>
            SEQ_STATE_NUM
        };
        /// <summary>
        /// Starting at START makes the first running step issue the Function read.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        public SEQ_STATE SeqState { get { return m_seqState; } }

        /// <summary>
        /// Containers from all three getData_prm_info replies accumulate here; both
        /// GetParameterContainer overloads return the first match, so an address returned twice
        /// resolves to its earliest entry.
        /// </summary>
        private List<ParameterContainer> m_getPrmInfoList = new List<ParameterContainer>();

        /// <summary>
        /// Keys are left port indices, each visited once by the first loop in
        /// SeqUpdateNeedsToCheck; values are the resolved source parameter addresses.
        /// </summary>
        private Dictionary<int, string> m_connectPrmAddrs = new Dictionary<int, string>();      // Key=X, Val=prmAddr
        /// <summary>
        /// Only normalized-button sources whose connected parameter is their On parameter get an
        /// entry; the list order [OnValue, OffValue] is read by SeqSetup as [max, min].
        /// </summary>
        private Dictionary< string, List<string> > m_rangePrmAddrs = new Dictionary< string, List<string> >();  // Key=Addr, Val=prmAddrList

        /// <summary>
        /// Plain writes sent by setData_prm_val: Function, Threshold and ParamType entries, each a
        /// dictionary with prmAddr and prmValue.
        /// </summary>
        private List< Dictionary<string,object> > m_setPrmVals = new List<Dictionary<string,object>>();
        /// <summary>
        /// Threshold writes sent by setData_prm_to_normalized_val; each also carries prmAddr2, the
        /// source parameter (or its OnValue parameter) tied to that threshold.
        /// </summary>
        private List< Dictionary<string,object> > m_setNormalizedPrmVals = new List<Dictionary<string,object>>();

        public Sequence_DMECtrlGPIOutCptUpdate(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor)
        {
        }

        ~Sequence_DMECtrlGPIOutCptUpdate()
        {
        }


        /// <summary>
        /// Takes the view from Key["view"] and the component from Key["obj"]. A missing entry, a
        /// wrong type, or a component whose address is not the CtrlGPIOut address returns false;
        /// only a full pass stores them in the fields the states use.
        /// </summary>
        protected override bool CanExecSequence()
        {
            if (! Key.ContainsKey("view"))     return false;
            if (! Key.ContainsKey("obj"))      return false;

            DMEDrawView view = Key["view"] as DMEDrawView;
            ProcessorComponentNode cpt = Key["obj"] as ProcessorComponentNode;
            if (view == null)   return false;
            if (cpt == null)    return false;

            if (cpt.ComponentAddress != DMEDrawView.COMPONENT_ADDRES_CTRL_GPIOUT)   return false;

            m_view          = view;
            m_ctrlGPIOutCpt = cpt;

            return true;
        }
        
        /// <summary>
        /// Runs one state step per call while ExecState is RUN. A true result only means the step
        /// went through or is still waiting, so success is reported only once the state has reached
        /// INIT; a false result reports failure with 0 percent. base.Cycle() runs in every case,
        /// including when not running.
        /// </summary>
        protected override void Cycle()
        {
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence() == true)
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100);
                    }
                }
                else
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
                }
            }

            base.Cycle();
        }

        /// <summary>
        /// A timeout ends the sequence with a failure result, whatever state it is in.
        /// </summary>
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0);
        }

        /// <summary>
        /// Dispatches on m_seqState; INIT, NUM and any other value have no case, land in default
        /// and return false.
        /// </summary>
        private bool ExecSequence()
        {
            bool seqRes = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:                     seqRes = SeqGetPrms();                  break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS:             seqRes = SeqWaitGetPrms();              break;
                case SEQ_STATE.SEQ_STATE_UPDATE_NEEDS_TO_CHECK:     seqRes = SeqUpdateNeedsToCheck();       break;

                case SEQ_STATE.SEQ_STATE_GET_PRMS_CONNECT:          seqRes = SeqGetPrmsConnect();           break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_CONNECT:     seqRes = SeqWaitGetPrmsConnect();       break;

                case SEQ_STATE.SEQ_STATE_GET_PRMS_RANGE:            seqRes = SeqGetPrmsRange();             break;
                case SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_RANGE:       seqRes = SeqWaitGetPrmsRange();         break;

                case SEQ_STATE.SEQ_STATE_SETUP:                     seqRes = SeqSetup();                    break;

                case SEQ_STATE.SEQ_STATE_SET_PRMS:                  seqRes = SeqSetPrms();                  break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS:             seqRes = SeqWaitSetPrms();              break;

                case SEQ_STATE.SEQ_STATE_SET_NORMALIZED_PRMS:       seqRes = SeqSetNormalizedPrms();        break;
                case SEQ_STATE.SEQ_STATE_WAIT_SET_NORMALIZED_PRMS:  seqRes = SeqWaitSetNormalizedPrms();    break;

                // Error or Unknown State
                default: seqRes = false; break;
            }

            return seqRes;
        }

        // #1
        private bool SeqGetPrms()
        {
            // Requests the Function parameter of every left port in one getData_prm_info call
            // keyed by the device GUID. A component with no left ports has nothing to read, so the
            // step fails; a rejected request also returns false.
            bool seqRes = true;
            // ----------------------------------------------------------------

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID",   m_view.DeviceUID);

            string prmAddr;
            List<Dictionary<string, object>> valList = new List<Dictionary<string, object>>();
            for (int x = 0; x < m_ctrlGPIOutCpt.LeftPortsCount; x++)
            {
                Dictionary<string, object> val = new Dictionary<string, object>();
                prmAddr = address(PRM_ADDR_CTRL_GPIOUT_FUNCTION, x);
                val.Add("prmAddr",  prmAddr);
                valList.Add(val);
            }

            if (0 < valList.Count())
            {
                seqRes = ConnectorInterface.request(this.RequestID, "getData_prm_info", key, valList);
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS);
                }
            }
            else
            {
                seqRes = false;
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #2
        private bool SeqWaitGetPrms()
        {
            // An empty receive list returns true so the next Cycle polls again. Infos for other
            // requests, other commands or still-executing results are skipped. A FAILED result
            // sets seqRes false for the rest of the loop, so no later reply can advance the state
            // and the step fails.
            bool seqRes = true;
            // ----------------------------------------------------------------

            List<SequenceCommandInfo> recvInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfos);

            if (recvInfos.Count == 0)   return true;

            foreach (SequenceCommandInfo recvInfo in recvInfos)
            {
                if (recvInfo.RequestID != this.RequestID)           continue;
                if (recvInfo.Cmd != "getData_prm_info")             continue;
                if (recvInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)   continue;

                if (recvInfo.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    seqRes = false;
                }
                
                if (seqRes == true)
                {
                    foreach (Dictionary<string, object> val in recvInfo.Vals)
                    {
                        // Each returned value dictionary becomes a ParameterContainerDME, later
                        // found by SeqUpdateNeedsToCheck through base address, X and Y.
                        m_getPrmInfoList.Add(new ParameterContainerDME(val));
                    }
                }
                
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_UPDATE_NEEDS_TO_CHECK);
                }
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #3
        private bool SeqUpdateNeedsToCheck()
        {
            // Decides per left port what to change. The first loop handles ports traced to a
            // source component port: a Function other than "No Assign" is left alone, otherwise
            // the source parameter address is recorded. The second loop queues a reset for
            // assigned ports with no traced source. Example: port 0 linked to a source and
            // unassigned, and port 1 unlinked but assigned, give m_connectPrmAddrs {0: source
            // address} plus two reset writes for port 1.
            bool seqRes = true;
            // ----------------------------------------------------------------
            for (int x = 0; x < m_ctrlGPIOutCpt.LeftPortsCount; x++)
            {
                Port port = m_ctrlGPIOutCpt.GetLeftPort(x) as Port;
                if (port == null)       continue;
                if (port.LinksCount < 1)    continue;

                // Only the first link is followed; its FromPort is passed to
                // SearchFromConnectedComponentPort. A null result skips the index here, and the
                // second loop then handles it.
                Port oppPort = port.Links.First().FromPort as Port;

                Port fromPort = m_view.SearchFromConnectedComponentPort(oppPort);
                if (fromPort == null)   continue;
                
                ParameterContainer funcPrm = GetParameterContainer(PRM_BASE_ADDR_CTRL_GPIOUT_FUNCTION, x, 0);
                if (funcPrm == null)                continue;
                // Ports that already have a function keep it; only unassigned ones are connected
                // automatically.
                if (funcPrm.Value.ToString() != "No Assign")    continue;

                string prmAddr = GetParameterAddress(fromPort);
                // An empty address means the source port's tooltip name did not resolve against
                // its component properties, so nothing is recorded for this port.
                if (prmAddr == "")  continue;
                
                string fromCptDbKey = GetComponentDatabaseKey(fromPort);
                // For a normalized button only its On parameter gets a range, built from the X of
                // the connected parameter: X=3 gives {cptAddr}/OnValue:3:0 and
                // {cptAddr}/OffValue:3:0 with the component address filled in.
                if(fromCptDbKey == CPT_DBKEY_CONTROL_NORMALIZED_BUTTON)
                {
                    // NormalizedButton
                    string fromCptAddr = GetComponentAddress(fromPort);
                    string prmAddrOn = PRM_ADDR_ON.Replace("{cptAddr}", fromCptAddr);
                    // This container, built from the address alone, is used only to compare
                    // parameter names and read X, not to hold a value.
                    ParameterContainerDME pcd = new ParameterContainerDME(new Dictionary<string, object>(){{"prmAddr",prmAddr}});
                    if( pcd.isEqualParameterName(prmAddrOn) == true)
                    {
                        List<string>range= new List<string>();
                        range.Add(PRM_ADDR_ON_VALUE.Replace("{cptAddr}",fromCptAddr).Replace("{x}", pcd.X.ToString()));
                        range.Add(PRM_ADDR_OFF_VALUE.Replace("{cptAddr}",fromCptAddr).Replace("{x}", pcd.X.ToString()));
                        // Several ports can share one source parameter; the range is stored once
                        // per address, while each port still gets its own m_connectPrmAddrs entry.
                        if (m_rangePrmAddrs.ContainsKey(prmAddr) != true)
                        {
                            m_rangePrmAddrs.Add(prmAddr, range);
                        }
                    }
                }

                m_connectPrmAddrs.Add(x, prmAddr);
            }

            for (int x = 0; x < m_ctrlGPIOutCpt.LeftPortsCount; x++)
            {
                Port port = m_ctrlGPIOutCpt.GetLeftPort(x) as Port;
                if (port == null)       continue;

                // A traced source means the first loop already handled this port, so only unlinked
                // ports and ports whose link leads to no component port reach the reset block.
                if (0 < port.LinksCount)
                {
                    Port oppPort = port.Links.First().FromPort as Port;

                    Port fromPort = m_view.SearchFromConnectedComponentPort(oppPort);
                    if (fromPort != null)   continue;
                }

                {
                    ParameterContainer funcPrm = GetParameterContainer(PRM_BASE_ADDR_CTRL_GPIOUT_FUNCTION, x, 0);
                    if (funcPrm == null)                continue;
                    // Ports that are already unassigned need no write; otherwise Function goes
                    // back to "No Assign" and Threshold to 0.
                    if (funcPrm.Value.ToString() == "No Assign")     continue;

                    Dictionary<string, object> val = new Dictionary<string, object>();
                    val.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_FUNCTION, x));
                    val.Add("prmValue", "No Assign");
                    m_setPrmVals.Add(val);

                    Dictionary<string, object> thresholdVal = new Dictionary<string, object>();
                    thresholdVal.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_THRESHOLD, x));
                    thresholdVal.Add("prmValue", 0);
                    m_setPrmVals.Add(thresholdVal);
                }
            }

            // With no connected ports the reads are skipped and only reset writes are sent; if
            // there are none either, SeqSetPrms finds an empty list and returns false.
            if (0 < m_connectPrmAddrs.Count())
            {
                seqRes = NextState(SEQ_STATE.SEQ_STATE_GET_PRMS_CONNECT);
            }
            else
            {
                seqRes = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS);
            }

            // ----------------------------------------------------------------
            return seqRes;
        }


        // #4
        private bool SeqGetPrmsConnect()
        {
            // Reads the info of every recorded source parameter in one request. The empty branch
            // fails, though SeqUpdateNeedsToCheck moves here only when the map has entries.
            bool seqRes = true;
            // ----------------------------------------------------------------

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID",   m_view.DeviceUID);

            List<Dictionary<string, object>> valList = new List<Dictionary<string, object>>();
            foreach(KeyValuePair<int, string>kv in m_connectPrmAddrs)
            {
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("prmAddr",  kv.Value);
                valList.Add(val);
            }

            if (0 < valList.Count())
            {
                seqRes = ConnectorInterface.request(this.RequestID, "getData_prm_info", key, valList);
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_CONNECT);
                }
            }
            else
            {
                seqRes = false;
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #5
        private bool SeqWaitGetPrmsConnect()
        {
            // Same reply handling as SeqWaitGetPrms; the source containers join m_getPrmInfoList
            // so SeqSetup can find them by exact address.
            bool seqRes = true;
            // ----------------------------------------------------------------

            List<SequenceCommandInfo> recvInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfos);

            if (recvInfos.Count == 0)   return true;

            foreach (SequenceCommandInfo recvInfo in recvInfos)
            {
                if (recvInfo.RequestID != this.RequestID)           continue;
                if (recvInfo.Cmd != "getData_prm_info")             continue;
                if (recvInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)   continue;

                if (recvInfo.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    seqRes = false;
                }
                
                if (seqRes == true)
                {
                    foreach (Dictionary<string, object> val in recvInfo.Vals)
                    {
                        m_getPrmInfoList.Add(new ParameterContainerDME(val));
                    }
                }

                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_GET_PRMS_RANGE);
                }
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #6
        private bool SeqGetPrmsRange()
        {
            // Merges the On/Off value addresses of all range entries and drops duplicates, so a
            // button shared by several ports is read once. With no ranges it goes straight to
            // SETUP without a request.
            bool seqRes = true;
            // ----------------------------------------------------------------
            // Get Parameters Info using Keys

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID",   m_view.DeviceUID);

            List<Dictionary<string, object>> valList = new List<Dictionary<string, object>>();

            List<string> prmAddrs = new List<string>();
            foreach(KeyValuePair<string, List<string>>kv in m_rangePrmAddrs)
            {
                foreach(string prmAddr in kv.Value)
                {
                    if (prmAddrs.Contains(prmAddr) != true)
                    {
                        prmAddrs.Add(prmAddr);
                    }
                }
            }
            foreach(string prmAddr in prmAddrs)
            {
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("prmAddr",  prmAddr);
                valList.Add(val);
            }

            if (0 < valList.Count())
            {
                seqRes = ConnectorInterface.request(this.RequestID, "getData_prm_info", key, valList);
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_WAIT_GET_PRMS_RANGE);
                }
            }
            else
            {
                seqRes = NextState(SEQ_STATE.SEQ_STATE_SETUP);
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #7
        private bool SeqWaitGetPrmsRange()
        {
            // Same reply handling; on success the OnValue and OffValue containers join the list
            // and SETUP follows.
            bool seqRes = true;
            // ----------------------------------------------------------------

            List<SequenceCommandInfo> recvInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfos);

            if (recvInfos.Count == 0)   return true;

            foreach (SequenceCommandInfo recvInfo in recvInfos)
            {
                if (recvInfo.RequestID != this.RequestID)           continue;
                if (recvInfo.Cmd != "getData_prm_info")             continue;
                if (recvInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)   continue;

                if (recvInfo.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    seqRes = false;
                }
                
                if (seqRes == true)
                {
                    foreach (Dictionary<string, object> val in recvInfo.Vals)
                    {
                        m_getPrmInfoList.Add(new ParameterContainerDME(val));
                    }
                }

                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_SETUP);
                }
            }

            // ----------------------------------------------------------------
            return seqRes;
        }
        
        // #8
        private bool SeqSetup()
        {
            // Builds the write lists for each connected port, and Function becomes
            // "Parameter/ParamEdit". A normalized button's On parameter gets the midpoint of its
            // On and Off values as a normalized threshold. An "OnOff" kind gets a fixed plain
            // threshold. Any other kind gets the source's current value as a normalized threshold.
            // ParamType 1 is added when the kind, after any range replacement, is "OnOff".
            bool seqRes = true;
            // ----------------------------------------------------------------

            foreach(KeyValuePair<int, string>kv in m_connectPrmAddrs)
            {
                string prmAddr = kv.Value;

                ParameterContainer prm = GetParameterContainer(prmAddr);
                // A source whose info did not come back gets no writes at all, not even the
                // Function change.
                if (prm == null)    continue;

                string kind = prm.Kind;

                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_FUNCTION, kv.Key));
                val.Add("prmValue", "Parameter/ParamEdit");
                m_setPrmVals.Add(val);

                if (m_rangePrmAddrs.ContainsKey(prmAddr) == true)
                {
                    // With fewer than two range entries, or a missing On or Off container, this
                    // port gets no threshold, though its Function is still set.
                    if (2 <= m_rangePrmAddrs[prmAddr].Count)
                    {
                        ParameterContainer prmMax = GetParameterContainer(m_rangePrmAddrs[prmAddr][0]);
                        ParameterContainer prmMin = GetParameterContainer(m_rangePrmAddrs[prmAddr][1]);
                        if(prmMax != null && prmMin != null)
                        {
                            int max, min;
                            // A value that fails to parse leaves the int at 0. Examples: max 100,
                            // min 0 gives (100/2)+0 = 50; max 10, min 3 gives (7/2)+3 = 6 because
                            // of integer division.
                            int.TryParse (prmMax.Value.ToString(), out max);
                            int.TryParse (prmMin.Value.ToString(), out min);

                            // From here prmAddr and kind refer to the OnValue parameter, so
                            // prmAddr2 points there and the ParamType check below uses its kind.
                            prmAddr = prmMax.Address;
                            int threshold = ((max - min) / 2) + min;
                            kind = prmMax.Kind;

                            Dictionary<string, object> thresholdVal = new Dictionary<string, object>();
                            thresholdVal.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_THRESHOLD, kv.Key));
                            thresholdVal.Add("prmValue", threshold);
                            thresholdVal.Add("prmAddr2", prmAddr);
                            m_setNormalizedPrmVals.Add(thresholdVal);
                        }
                    }
                }
                else if( kind == "OnOff")
                {
                    Dictionary<string, object> thresholdVal = new Dictionary<string, object>();
                    thresholdVal.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_THRESHOLD, kv.Key));
                    thresholdVal.Add("prmValue", 500000);
                    m_setPrmVals.Add(thresholdVal);
                }
                else
                {
                    Dictionary<string, object> thresholdVal = new Dictionary<string, object>();
                    thresholdVal.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_THRESHOLD, kv.Key));
                    int n;
                    // A numeric value is sent as an int; otherwise the raw prmValue entry of the
                    // info dictionary is sent as is.
                    if (Int32.TryParse(prm.Value.ToString(), out n) == true)
                    {
                        thresholdVal.Add("prmValue", n);
                    }
                    else
                    {
                        thresholdVal.Add("prmValue", prm.Info["prmValue"]);
                    }
                    thresholdVal.Add("prmAddr2", prmAddr);
                    m_setNormalizedPrmVals.Add(thresholdVal);
                }

                if( kind == "OnOff")
                {
                    Dictionary<string, object> prmTypeVal = new Dictionary<string, object>();
                    prmTypeVal.Add("prmAddr",  address(PRM_ADDR_CTRL_GPIOUT_PRMTYPE, kv.Key));
                    prmTypeVal.Add("prmValue", 1);
                    m_setPrmVals.Add(prmTypeVal);
                }
            }

            if (seqRes == true)
            {
                seqRes = NextState(SEQ_STATE.SEQ_STATE_SET_PRMS);
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #9
        private bool SeqSetPrms()
        {
            // Sends all queued plain writes in one setData_prm_val request. An empty list fails
            // the step, which happens when no port needed a reset and no connected source was
            // found in the read info.
            bool seqRes = true;
            // ----------------------------------------------------------------

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID",   m_view.DeviceUID);

            if (0 < m_setPrmVals.Count())
            {
                seqRes = ConnectorInterface.request(this.RequestID, "setData_prm_val", key, m_setPrmVals);
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_PRMS);
                }
            }
            else
            {
                seqRes = false;
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #10
        private bool SeqWaitSetPrms()
        {
            // Waits for the plain write reply; the normalized writes are sent only after it
            // succeeds.
            bool seqRes = true;
            // ----------------------------------------------------------------

            List<SequenceCommandInfo> recvInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfos);

            if (recvInfos.Count == 0)   return true;

            foreach (SequenceCommandInfo recvInfo in recvInfos)
            {
                if (recvInfo.RequestID != this.RequestID)           continue;
                if (recvInfo.Cmd != "setData_prm_val")              continue;
                if (recvInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)   continue;

                if (recvInfo.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    seqRes = false;
                }
                
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_SET_NORMALIZED_PRMS);
                }
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #11
        private bool SeqSetNormalizedPrms()
        {
            // Sends the threshold entries that carry prmAddr2 in one setData_prm_to_normalized_val
            // request.
            bool seqRes = true;
            // ----------------------------------------------------------------

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("deviceGUID",   m_view.DeviceUID);

            // An empty normalized list skips the normalized write and ends the sequence at INIT.
            if (0 < m_setNormalizedPrmVals.Count())
            {
                seqRes = ConnectorInterface.request(this.RequestID, "setData_prm_to_normalized_val", key, m_setNormalizedPrmVals);
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_NORMALIZED_PRMS);
                }
            }
            else
            {
                seqRes = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        // #12
        private bool SeqWaitSetNormalizedPrms()
        {
            // Final wait; moving to INIT here is what lets Cycle report success at 100 percent.
            bool seqRes = true;
            // ----------------------------------------------------------------

            List<SequenceCommandInfo> recvInfos = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfos);

            if (recvInfos.Count == 0)   return true;

            foreach (SequenceCommandInfo recvInfo in recvInfos)
            {
                if (recvInfo.RequestID != this.RequestID)           continue;
                if (recvInfo.Cmd != "setData_prm_to_normalized_val") continue;
                if (recvInfo.Result == SEQ_RESULT_FLAG_EXCUTEING)   continue;

                if (recvInfo.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    seqRes = false;
                }
                
                if (seqRes == true)
                {
                    seqRes = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            // ----------------------------------------------------------------
            return seqRes;
        }

        /// <summary>
        /// Sets the state, steps the base class with NextStep, and reports progress for every state
        /// except INIT. It always returns true, so each step's outcome comes from its request calls
        /// and reply checks.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool seqRes = true;

            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Example: SETUP (8) gives 7.69 * 8 = 61.5, truncated to 61.
                float percent = (100.0f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)percent);
            }

            return seqRes;
        }

        /// <summary>
        /// Exact address match over every container read so far; null when the address was never
        /// returned.
        /// </summary>
        private ParameterContainer GetParameterContainer(String prmAddr)
        {
            ParameterContainer prm = null;
            foreach (ParameterContainer prmTmp in m_getPrmInfoList)
            {
                if (prmTmp.Address == prmAddr)
                {
                    prm = prmTmp;
                    break;
                }
            }

            return prm;
        }

        /// <summary>
        /// Matches by base address and port index, e.g. (Function base, 2, 0) finds the Function
        /// entry of port 2; null if that port's info was not returned.
        /// </summary>
        private ParameterContainer GetParameterContainer(String baseAddr, int x, int y)
        {
            ParameterContainer prm = null;
            foreach (ParameterContainer prmTmp in m_getPrmInfoList)
            {
                if (prmTmp.BaseAddress != baseAddr)                  continue;
                if (prmTmp.X != x)  continue;
                if (prmTmp.Y != y)  continue;

                prm = prmTmp;
                break;
            }

            return prm;
        }

        /// <summary>
        /// Resolves the port's tooltip name to a parameter address through the owning component's
        /// first property dictionary; returns "" when the port, the component info or the lookup is
        /// missing.
        /// </summary>
        private string GetParameterAddress(Port port)
        {
            if (port == null)               return "";

            string cptPrmName   = port.ToolTipName;

            ProcessorComponentNode cpt = port.Node as ProcessorComponentNode;
            Dictionary<string, object> cptInfo = GetComponentInfo(cpt);
            if (cptInfo == null)                    return "";

            string prmAddr = "";                    
            if (ParameterGetter.GetParameterAddress(ref prmAddr, cptPrmName, cptInfo) == false)  return "";
            return prmAddr;
        }

        /// <summary>
        /// Returns only the first property dictionary; null for a null component, a failed
        /// GetProperties call or an empty list.
        /// </summary>
        private Dictionary<string, object> GetComponentInfo(ProcessorComponentNode cpt)
        {
            if (cpt == null)    return null;

            List<Dictionary<string, object>> cptPropList = new List<Dictionary<string, object>>();
            if (cpt.GetProperties(ref cptPropList) == false)    return null;
            if (cptPropList.Count <= 0) return null;

            return cptPropList.First();
        }

        /// <summary>
        /// Returns "" unless the port's node is a ProcessorComponentNode whose DatabaseInfo is a
        /// DBProcessorComponent; the result is compared with the normalized button key.
        /// </summary>
        private string GetComponentDatabaseKey(Port port)
        {
            if (port == null)               return "";

            ProcessorComponentNode cpt = port.Node as ProcessorComponentNode;
            if (cpt == null)                return "";

            DBProcessorComponent dbCpt = cpt.DatabaseInfo as DBProcessorComponent;
            if (dbCpt == null)              return "";

            return dbCpt.DatabaseKey;
        }

        /// <summary>
        /// Address of the component that owns the port, used to fill {cptAddr}; "" for a null port
        /// or another node type.
        /// </summary>
        private string GetComponentAddress(Port port)
        {
            if (port == null)               return "";

            ProcessorComponentNode cpt = port.Node as ProcessorComponentNode;
            if (cpt == null)                return "";

            return cpt.ComponentAddress;
        }

        /// <summary>
        /// Replaces every {x} in the format with the index, e.g. x=5 turns ":{x}:0" into ":5:0".
        /// </summary>
        private string address(string prmAddrFormat, int x)
        {
            return prmAddrFormat.Replace("{x}", x.ToString());
        }
    }
}
