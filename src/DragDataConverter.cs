/*
 * Turns designer data into JSON text for drag and drop. Each cnv overload builds nested
 * dictionaries and lists and wraps them under a "source" object. That object carries PVCDef's
 * version, application name and "widget" type, plus a widget list whose entries each hold one
 * device. The result is then serialized with JsonConverter. The first overload handles components
 * and single parameters, the second a link group as a link master, the third a parameter group as
 * a snapshot. All three return the text through the ref argument and report success with a bool;
 * any exception empties the string and yields false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Memory;
using Designer.Core;

namespace Designer
{
    /// <summary>
    /// Has no instance state; the overloads share only the key constants below and the PVCDef
    /// strings.
    /// </summary>
    class DragDataConverter
    {
        #region [const]
        /// <summary>
        /// Keys that each dictionary in the first overload's prmList must hold. A missing key
        /// throws KeyNotFoundException, which the method turns into a false result.
        /// </summary>
        public const string PRM_LIST_KEY_CPT_ID = "cptId";
        public const string PRM_LIST_KEY_PRM = "parameter";
        public const string PRM_LIST_KEY_CPT_LABEL = "cptLabel";

        #endregion
        #region [Methods]
        /// <summary>
        /// 部品ダイヤグラムノードデータからドラッグ&ドロップデータへ変換
        /// </summary>
        public static bool cnv(ref string json, List<Dictionary<string, object>> prmList, List<DiagramNodeInfo> infoList, Device device, string srcID)
        {
            bool result = true;
            try
            {
                // These stay null when their source list is null, and the top-level "cpts" and
                // "prms" keys are then left out rather than sent empty.
                List<Object> cpts = null;
                List<Object> prms = null;

                //★CPT
                if (infoList != null)
                {
                    cpts = new List<Object>();
                    foreach (DiagramNodeInfo item in infoList)
                    {
                        //prms初期設定
                        Dictionary<string, Object> dicCpt = new Dictionary<string, object>();
                        List<Object> cptPrms = new List<object>();

                        //parameter追加
                        foreach (Parameter prm in item.Node.Component.Parameters)
                        {
                            // Only parameters with the remote setup bit (0x8) set are listed. For
                            // example, Assign 0x9 gives 0x9 & 0x8 = 0x8 and is kept, while Assign
                            // 0x1 gives 0 and is skipped.
                            if ((prm.Assign & (int)Core.CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_REMOTE_SETUP) == (int)Core.CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_REMOTE_SETUP)
                            {
                                Dictionary<string, Object> dicPrm = new Dictionary<string, object>();
                                dicPrm.Add("stringAddr", "512/" + item.ID + "/" + prm.StringAddr);
                                // The number address follows the string address pattern with
                                // NumberAddr and a trailing "/0". For example, ID 30001 and
                                // NumberAddr 5 give "512/30001/5/0".
                                dicPrm.Add("numberAddr", "512/" + item.ID + "/" + prm.NumberAddr + "/0"); 
                                dicPrm.Add("assign", Utility.IntToHexString(prm.Assign));

                                cptPrms.Add(dicPrm);
                            }
                        }
                        //cpt
                        dicCpt.Add("cptID", item.Node.UID.ToString("B"));
                        // At component level both addresses are the same "512/<ID>" string, with
                        // no parameter part.
                        dicCpt.Add("stringAddr", "512/" + item.ID);
                        dicCpt.Add("numberAddr", "512/" + item.ID);
                        dicCpt.Add("assign", Utility.IntToHexString(item.Node.Category.Assign));
                        dicCpt.Add("rmtBit", Utility.IntToHexString(item.Node.Category.RmtBit));
                        dicCpt.Add("name", item.Name);
                        dicCpt.Add("label", item.Label);
                        // Added even when no parameter passed the filter, in which case it is an
                        // empty list.
                        dicCpt.Add("prms", cptPrms);

                        //CPTs
                        cpts.Add(dicCpt);
                    }
                }

                //★PRM
                {             
                    //prms初期設定
                    List<Object> ls_widget = new List<Object>();

                    if (prmList != null)
                    {
                        prms = new List<Object>();
                        foreach (Dictionary<string, Object> item in prmList)
                        {
                            //prms初期設定
                            string cptId = int.Parse(item[PRM_LIST_KEY_CPT_ID].ToString()).ToString();
                            // The as cast yields null for a value that isn't a Parameter. The
                            // Parent access below then throws, and the whole call returns false.
                            Parameter prm = item[PRM_LIST_KEY_PRM] as Parameter;
                            string cptLabel = item[PRM_LIST_KEY_CPT_LABEL].ToString();

                            // The component and category are reached through the Parent chain only
                            // to fill the name fields of the widget entry.
                            Component cpt = prm.Parent as Component;
                            Category category = cpt.Parent as Category;


                            // This filter decides only what goes into "prms". The widget entry
                            // built below is added for every parameter in prmList, whether or not
                            // the bit is set.
                            if ((prm.Assign & (int)Core.CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_REMOTE_SETUP) == (int)Core.CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_REMOTE_SETUP)
                            {
                                Dictionary<string, Object> dicPrm = new Dictionary<string, object>();
                                dicPrm.Add("stringAddr", "512/" + cptId + "/" + prm.StringAddr);
                                dicPrm.Add("numberAddr", "512/" + cptId + "/" + prm.NumberAddr + "/0"); 
                                dicPrm.Add("assign", Utility.IntToHexString(prm.Assign));

                                prms.Add(dicPrm);
                            }

                            // Each parameter gets its own widget holding one device with one
                            // parameter description, so ls_widget gets one entry per prmList item.
                            List<Object> cptPrms = new List<Object>();
                            Dictionary<string, Object>  dicCpt = new Dictionary<string, object>();

                            dicCpt.Add("category", category.Name);
                            dicCpt.Add("componentname", cpt.Name);
                            dicCpt.Add("componentlabel", cptLabel);
                            dicCpt.Add("memno","512");
                            dicCpt.Add("componentid", cptId);
                            dicCpt.Add("elementno", prm.ElementNo.ToString());
                            dicCpt.Add("x", prm.PrmX.ToString());
                            dicCpt.Add("y", prm.PrmY.ToString());
                            dicCpt.Add("paramno", prm.PrmNo.ToString());
                            // The index is always sent as "0".
                            dicCpt.Add("index", 0.ToString());
                            cptPrms.Add(dicCpt);

                            List<Object> dev = new List<Object>();
                            Dictionary<string, Object> dicDev = new Dictionary<string, object>();
                            dicDev.Add("model", device.Name);
                            dicDev.Add("identifier", device.No.ToString());
                            dicDev.Add(PRM_LIST_KEY_PRM, cptPrms);
                            dev.Add(dicDev);

                            Dictionary<string, Object> dicWidget = new Dictionary<string, object>();
                            dicWidget.Add("device", dev);
                            ls_widget.Add(dicWidget);

                        }

                    }
                    //★WIDGET
                    {
                        Dictionary<string, Object> dicPrmSetCmd = new Dictionary<string, Object>();
                        {
                            // processID and deviceID use the same "B" format as cptID.
                            dicPrmSetCmd.Add("processID", GlobalDatabaseInstance.instance().Application.AppUID.ToString("B"));
                            dicPrmSetCmd.Add("srcID", srcID);
                            dicPrmSetCmd.Add("deviceID", device.ID.ToString("B"));
                            
                            //cpts
                            if (cpts != null && cpts.Count > 0)
                            { dicPrmSetCmd.Add("cpts", cpts); }
                            //prm
                            if (prms != null && prms.Count > 0)
                            { dicPrmSetCmd.Add("prms", prms); }

                            {
                                // By this point "cpts" and "prms" have been added only if their
                                // lists exist and are non-empty, while "source" is always added.
                                Dictionary<string, Object> dicParent = new Dictionary<string, object>();

                                dicParent.Add("version", PVCDef.SOURCE_VERSION);
                                dicParent.Add("application", PVCDef.APPLICATION_NAME);
                                dicParent.Add("type", PVCDef.DRAG_TYPE);
                                dicParent.Add("widget", ls_widget);

                                dicPrmSetCmd.Add("source", dicParent);

                                // json changes only here, after the whole structure is built, or
                                // in the catch.
                                json = JsonConverter.toJson(dicPrmSetCmd);
                            }
                        }

                    }
                }
            }
                        
            catch (Exception)
            {
                // Any failure, such as a null device or a missing dictionary key, ends here. The
                // caller receives an empty string and false, with no exception details.
                json = "";
                result = false;
            }

            //result
            return result;
        }
     
        /// <summary>
        /// Builds a link master widget for one link group. systemNo becomes venueID, and
        /// linkgroup.No is the link id in both the outer command and the entry.
        /// </summary>
        public static bool cnv(ref string json, int systemNo, SumLinkGroup linkgroup, Device device, string srcID)
        {
            bool result = true;

            try
            {
                // Combines the remote setup, GPI, DCP, WDCP and parameter group bits: 0x8 | 0x1 |
                // 0x2 | 0x4 | 0x10000 = 0x1000F. The link group bit (0x20000) is left out.
                int linkassign = (int)(CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_REMOTE_SETUP
                                | CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_GPI
                                | CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_DCP
                                | CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_WDCP
                                | CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_PRM_GROUP);

                //親設定
                Dictionary<string, object> dicLinkmasterCmd = new Dictionary<string, object>();
                {
                    //親設定
                    GlobalDatabase gb = GlobalDatabaseInstance.instance();

                    dicLinkmasterCmd.Add("processID", gb.Application.AppUID.ToString("B"));
                    dicLinkmasterCmd.Add("srcID", srcID);
                    dicLinkmasterCmd.Add("venueID", systemNo.ToString());
                    dicLinkmasterCmd.Add("memID", "512");
                    dicLinkmasterCmd.Add("linkID", linkgroup.No.ToString());
                    dicLinkmasterCmd.Add("assign", Utility.IntToHexString(linkassign));
                }

                //Linkmaster
                //子設定リスト処理
                List<Object> ls_linkmaster = new List<Object>();
                Dictionary<string, object> dicLinkmaster = new Dictionary<string, object>();

                CmdAttrVal.MAPI_LINK_TYPE linktype = CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED;

                //タイプ登録がある場合(DESIGNERで設定されている）
                if (Enum.TryParse<CmdAttrVal.MAPI_LINK_TYPE>(((int)linkgroup.Type).ToString(), out linktype))
                {
                    string slinktype = string.Empty;

                    if (PVCDef.LINK_TYPE_MAP.ContainsKey(linktype))
                    {
                        slinktype = PVCDef.LINK_TYPE_MAP[linktype];
                    }

                    //親設定
                    dicLinkmaster.Add("name", linkgroup.Label);
                    // memno and memID are fixed at "512", the same prefix the first overload uses
                    // for component addresses.
                    dicLinkmaster.Add("memno","512");
                    dicLinkmaster.Add("linkid", linkgroup.No.ToString());
                    dicLinkmaster.Add("linktype", slinktype);

                    ls_linkmaster.Add(dicLinkmaster);
                }

                {
                    List<Object> dev = new List<Object>();
                    Dictionary<string, Object> dicDev = new Dictionary<string, object>();
                    dicDev.Add("model", device.Name);
                    dicDev.Add("identifier", device.No.ToString());
                    // Holds at most one entry, which is added only when the type parse succeeds.
                    dicDev.Add("linkmaster", ls_linkmaster);
                    dev.Add(dicDev);

                    List<Object> ls_widget = new List<Object>();
                    Dictionary<string, Object> dicWidget = new Dictionary<string, object>();
                    dicWidget.Add("device", dev);
                    ls_widget.Add(dicWidget);


                    Dictionary<string, Object> dicParent = new Dictionary<string, object>();
                    dicParent.Add("version", PVCDef.SOURCE_VERSION);
                    dicParent.Add("application", PVCDef.APPLICATION_NAME);
                    dicParent.Add("type", PVCDef.DRAG_TYPE);
                    dicParent.Add("widget", ls_widget);

                    // The widget structure is nested under "source" inside the outer command, as
                    // in the first overload.
                    dicLinkmasterCmd.Add("source", dicParent);

                    json = JsonConverter.toJson(dicLinkmasterCmd);
                }

            }
            catch (Exception)
            {
                // Any exception, for example from a null linkgroup or device, leaves an empty
                // string and false.
                json = string.Empty;
                result = false;
            }

            //result
            return result;
        }
       
        /// <summary>
        /// Builds a snapshot widget for a parameter group. Unlike the other overloads, the top
        /// level holds only "source", with no processID, srcID or deviceID.
        /// </summary>
        public static bool cnv(ref string json, SumParameterGroup group, Device device, int snapshotNo=-1)
        {
            bool result = true;

            try
            {
                Dictionary<string, Object> dicWid = new Dictionary<string, object>();

                List<Object> ls_snapshot = new List<object>();
                {
                    Dictionary<string, Object> dicSnp = new Dictionary<string, object>();
                    // A negative snapshotNo, including the default -1, sends an empty "no".
                    // Otherwise its decimal text is sent, so 3 gives "3".
                    string sNo = snapshotNo >= 0 ? snapshotNo.ToString() : "";
                    string sId = Utility.ToString(group.ID);

                    dicSnp.Add("parametersetid", sId);
                    dicSnp.Add("name", group.Label);
                    dicSnp.Add("no", sNo);

                    List<Object> ls_prms = new List<object>();
                    // Collects preset labels in the order of group.Presets; a group without
                    // presets sends an empty list.
                    foreach( SumParameterGroupPreset item in group.Presets)
                    {
                        ls_prms.Add(item.Label);
                    }

                    dicSnp.Add("list", ls_prms);

                    // Exactly one snapshot entry is sent per call.
                    ls_snapshot.Add(dicSnp);
                }

                List<Object> dev = new List<Object>();
                Dictionary<string, Object> dicDev = new Dictionary<string, object>();
                dicDev.Add("model", device.Name);
                dicDev.Add("identifier", device.No.ToString());
                dicDev.Add("snapshot", ls_snapshot);
                dev.Add(dicDev);

                List<Object> ls_widget = new List<Object>();
                Dictionary<string, Object> dicWidget = new Dictionary<string, object>();
                dicWidget.Add("device", dev);
                ls_widget.Add(dicWidget);


                 Dictionary<string, Object> dicParent = new Dictionary<string, object>();
                dicParent.Add("version", PVCDef.SOURCE_VERSION);
                dicParent.Add("application", PVCDef.APPLICATION_NAME);
                dicParent.Add("type", PVCDef.DRAG_TYPE);
                dicParent.Add("widget", ls_widget);

                dicWid.Add("source", dicParent);

                json = JsonConverter.toJson(dicWid);
            }
            catch (Exception)
            {
                // On any exception, such as from a null group or device, the caller gets an empty
                // string and false.
                json = string.Empty;
                result = false;
            }

            //result
            return result;
        }
        #endregion
    }
}
