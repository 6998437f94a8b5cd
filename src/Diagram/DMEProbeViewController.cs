/*
 * Drives three probe pins on a DME view: an oscillator probe on left-direction audio ports and two
 * monitor probes on right-direction ones. Each probe is stored on the device at one parameter
 * address whose value names a component and port. SelectPort sends a set request to toggle or move
 * a probe without touching the diagram. ReplyGetPrmVal and NotifySetPrmVal take device values and
 * redraw markers through ChengedPrmValForProbePin. Probes only work while the view's document is a
 * DMEDocument on the Audio sheet layer; Update requests values when shown and clears markers and
 * cursor otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    /// DME制御 ピンの制御クラス
    /// </summary>
    class DMEProbeViewController
    {
        #region "変数宣言"

        /// <summary>
        /// May be null. IsControl treats a missing view as not controllable.
        /// </summary>
        private DMEDrawView m_view;

        #endregion
        
        #region "プロパティ"

        /*==========================================================*/
        /* DMEDrawView                                              */
        /*==========================================================*/
        public GoView View
        {
            // Exposes the stored DMEDrawView as its GoView base type, and UpdateMouseCursor sets
            // cursors through it.
            get { return m_view; }
        }

        /*==========================================================*/
        /* Visible                                                  */
        /*==========================================================*/
        private bool m_visible;
        /// <summary>
        /// Reads as false whenever IsControl fails, whatever the stored flag holds, so probes count
        /// as hidden on any sheet layer other than Audio. Setting the property stores the flag and
        /// runs Update at once, which either requests probe values or clears the markers and
        /// cursor.
        /// </summary>
        public bool Visible {
            get {
                if (IsControl() == false)
                {
                    return false;
                }
                return m_visible;
            }
            set {
                m_visible = value;
                Update();
            }
        }

        #endregion

        #region "動作制御クラス"

        /// <summary>
        /// Device parameter addresses of the three probes. Each address holds one value: empty for
        /// an unset probe, or "componentID,portNo" naming the port the probe is attached to.
        /// </summary>
        public readonly string PRM_ADDR_PROBE_OSCILLATOR = "Component/61001/Oscillator/Out:0:0";
        public readonly string PRM_ADDR_PROBE_MONITOR1   = "Component/61001/Monitor/In:0:0";
        public readonly string PRM_ADDR_PROBE_MONITOR2   = "Component/61001/Monitor/In:1:0";

        public DMEProbeViewController(DMEDrawView view)
        {
            m_view = view;
        }

        /// <summary>
        /// Always returns true. When probes are shown, only a value request is sent, and the cursor
        /// switches later in ReplyGetPrmVal. Otherwise UpdateMouseCursor sees Visible as false and
        /// restores the default cursor, and ClearProbe removes every marker.
        /// </summary>
        public bool Update()
        {
            if (m_visible == true && IsControl() == true)
            {
                RequestGetPrmValForProbe();
            }
            else
            {
                UpdateMouseCursor();
                
                ClearProbe();
            }
            return true;
        }

        /// <summary>
        /// Toggles a probe on the clicked audio port by sending one request with up to two rows: an
        /// unset row with an empty value and a set row. Markers change only once the device reports
        /// the new values. Returns false if probes are hidden, the view or document is missing, or
        /// the object is not an audio Port. Otherwise it returns the connector's result, or true
        /// when no row was built.
        /// </summary>
        public bool SelectPort(GoObject obj)
        {
            if (Visible == false)
            {
                return false;
            }

            // ビューを確認
            if (m_view == null)
            {
                return false;
            }

            // ドキュメントを確認
            var doc = m_view.Document as DMEDocument;
            if (doc == null)
            {
                return false;
            }

            var port = obj as Port;

            // Maps a probe name to its parameter address. An unknown name yields an empty string,
            // and its row is then dropped.
            Func<String, String> GetPrmAddr = (_type) =>
            {
                var addr = "";
                if (_type == "oscillator")
                {
                    addr = PRM_ADDR_PROBE_OSCILLATOR;
                }
                else if (_type == "monitor1")
                {
                    addr = PRM_ADDR_PROBE_MONITOR1;
                }
                else if (_type == "monitor2")
                {
                    addr = PRM_ADDR_PROBE_MONITOR2;
                }
                return addr;
            };

            // Builds the set value as component ID and port number joined by a comma; for example,
            // component ID 12 and port 3 give "12,3". A port without a ProcessorComponentNode
            // parent yields an empty string, which drops the set row.
            Func<Port, String> GetPrmVal = (_port) =>
            {
                if (_port == null)
                {
                    return "";
                }

                var cpt = _port.Parent as ProcessorComponentNode;
                if (cpt == null)
                {
                    return "";
                }
                
                return cpt.ComponentID + "," + port.No.ToString();
            };

            if (port == null)
            {
                return false;
            }
            
            // 音声ポートを確認
            if (port.Type != DNVAL.PORT_TYPE_AUDIO)
            {
                return false;
            }

            // 送信成功フラグ
            var ret = true;

            // 信号を解除するプローブ名称
            var unsetPortName = string.Empty;
            // 信号を送る先のプローブ名称
            var setPortName = string.Empty;

            // 発信ポート側の処理
            if (port.Direction == DesignerPortDirection.Left)
            {
                // Left-direction ports can carry only the oscillator probe: clicking the port that
                // shows it removes it, and any other left port receives it. The previous holder
                // needs no unset row, because its single address is overwritten and
                // ChengedPrmValForProbePin clears every old oscillator marker first.
                if (port.OverImageType == "oscillator")
                {
                    unsetPortName = "oscillator";
                }
                else
                {
                    setPortName = "oscillator";
                }
            }
            
            // 受信ポート側の処理
            else if (port.Direction == DesignerPortDirection.Right)
            {
                // 受信ポートへの切り替えをシフトキーで判断
                if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
                {
                    // With Shift held the click targets monitor2. A port showing monitor1 moves to
                    // monitor2 (unset monitor1, set monitor2), a port showing monitor2 drops it,
                    // and any other port receives monitor2.
                    if (port.OverImageType == "monitor1")
                    {
                        unsetPortName = "monitor1";
                        setPortName = "monitor2";
                    }
                    else if (port.OverImageType == "monitor2")
                    {
                        unsetPortName = "monitor2";
                    }
                    else
                    {
                        setPortName = "monitor2";
                    }
                }
                else
                {
                    // Without Shift the roles swap: monitor1 toggles, and a port showing monitor2
                    // is switched over to monitor1.
                    if (port.OverImageType == "monitor1")
                    {
                        unsetPortName = "monitor1";
                    }
                    else if (port.OverImageType == "monitor2")
                    {
                        unsetPortName = "monitor2";
                        setPortName = "monitor1";
                    }
                    else
                    {
                        setPortName = "monitor1";
                    }
                }
            }

            // プローブの切り替えコマンドを送信
            var prmVals = new List<Dictionary<String, Object>>();

            // Ports of any other direction build no rows. The unset row is placed before the set
            // row, so for a moved monitor the emptied address comes first in the list.
            if (unsetPortName != string.Empty)
            {
                var prmAddr = GetPrmAddr(unsetPortName);
                if (prmAddr != string.Empty)
                {
                    var prmVal = new Dictionary<String, Object>();
                    prmVal.Add("prmAddr", prmAddr);
                    prmVal.Add("prmValue", "");
                    prmVals.Add(prmVal);
                }
            }
            if (setPortName != string.Empty)
            {
                var prmAddr = GetPrmAddr(setPortName);
                var comptID = GetPrmVal(port);
                if (prmAddr != string.Empty && comptID != string.Empty)
                {
                    var prmVal = new Dictionary<String, Object>();
                    prmVal.Add("prmAddr", prmAddr);
                    prmVal.Add("prmValue", comptID);
                    prmVals.Add(prmVal);
                }
            }
            
            // Sends only when at least one row exists, and the key names the target device by the
            // document's DeviceUID.
            if (0 < prmVals.Count)
            {
                var key = new Dictionary<String, Object>();
                key.Add("deviceGUID", doc.DeviceUID);

                ret = ConnectorInterface
                                .request("" /*処理後、結果を受け取るセンダー情報*/,
                                    "setData_prm_val",
                                    key, prmVals);
            }

            return ret;
        }

        /// <summary>
        /// When any component other than the probe component is added, markers are refreshed from
        /// the device if shown or cleared if hidden. Non-component objects and the probe component
        /// itself are ignored. Always returns true.
        /// </summary>
        public bool AddedObject(IDesignerObject dobj)
        {
            var cptNode = dobj as ProcessorComponentNode;
            if (cptNode == null)
            {
                return true;
            }

            if (cptNode.ComponentAddress != DMEDrawView.COMPONENT_ADDRES_PROBE)
            {
                if (Visible)
                {
                    RequestGetPrmValForProbe();
                }
                else
                {
                    ClearProbe();
                }                
            }
            return true;
        }

        public bool DeletedObject(IDesignerObject dobj)
        {
            var cptNode = dobj as ProcessorComponentNode;
            if (cptNode == null)
            {
                return true;
            }

            if (cptNode.ComponentAddress == DMEDrawView.COMPONENT_ADDRES_PROBE)
            {
                // Hiding through the setter runs Update, which clears every marker and restores
                // the default cursor.
                Visible = false;
            }
                
            return true;
        }

        /*==========================================================*/
        /* ReplyGetPrmVal         [設計パラメータ取得応答]          */
        /*                                                          */
        /* 機能                                                     */
        /*      ローカル装置の設計パラメータ取得要求に対する応答を  */
        /*      受け取り、取得パラメータを保持する。                */
        /*                                                          */
        /* 引数                                                     */
        /*      reqUID      : リクエストUID                         */
        /*      key         : itemDataのprmAddr、prmIndexのみを固有 */
        /*                    としたのリスト                        */
        /*      vals        : 各装置単位での設計パラメータの更新情報*/
        /*      reqResult   : 実行結果                              */
        /*      progress    : 進捗                                  */
        /*      msg         : メッセージ                            */
        /* 戻り値                                                   */
        /*      true:正常、false:異常                               */
        /* 説明                                                     */
        /*      なし                                                */
        /*==========================================================*/
        public bool ReplyGetPrmVal(string reqUID, Dictionary<String, Object> key,
                                        List<Dictionary<String, Object>> vals,
                                        uint reqResult, int progress, string msg)
        {
            if (vals == null || key == null)
            {
                return false;
            }
            // A reqResult of 1 is reported as handled without touching markers or cursor.
            if (reqResult == 1u)
            {
                return true;
            }
            if (key.ContainsKey("deviceGUID") == false)
            {
                return false;
            }

            var fgguid = key["deviceGUID"].ToString();
            // A reply for another device is accepted as handled but changes nothing.
            if (m_view.DeviceUID != fgguid)
            {
                return true;
            }

            if (Visible == true)
            {
                // Reuses NotifySetPrmVal to apply the values, then switches to the probe cursor.
                // While probes are hidden, both markers and cursor stay as they are.
                NotifySetPrmVal(key, vals);

                UpdateMouseCursor();
            }

            return true;
        }

        /*==========================================================*/
        /* NotifySetPrmVal         [設計パラメータ設定通知]         */
        /*                                                          */
        /* 機能                                                     */
        /*      ローカル装置の設計パラメータ設定に対する通知を      */
        /*      受け取り、保持しているパラメータを更新する。        */
        /*                                                          */
        /* 引数                                                     */
        /*      key         : itemDataのprmAddr、prmIndexのみを固有 */
        /*                    としたのリスト                        */
        /*      vals        : 各装置単位での設計パラメータの更新情報*/
        /* 戻り値                                                   */
        /*      true:正常、false:異常                               */
        /* 説明                                                     */
        /*      なし                                                */
        /*==========================================================*/
        public bool NotifySetPrmVal(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            if (vals == null || key == null)
            {
                return false;
            }
            // A missing deviceGUID counts as an error, while a different device returns true.
            if (key.ContainsKey("deviceGUID") == false)
            {
                return false;
            }

            var fgguid = key["deviceGUID"].ToString();
            if (m_view.DeviceUID != fgguid)
            {
                return true;
            }

            if (Visible == true)
            {
                // Applies only rows whose prmAddr is one of the three probe addresses. Rows with
                // no prmAddr or with another address are skipped, and the method still returns
                // true.
                foreach (var item in vals)
                {
                    if (item.ContainsKey("prmAddr"))
                    {
                        var addr = item["prmAddr"].ToString();
                        if (addr == PRM_ADDR_PROBE_OSCILLATOR || 
                            addr == PRM_ADDR_PROBE_MONITOR1 || 
                            addr == PRM_ADDR_PROBE_MONITOR2)
                        {
                            ChengedPrmValForProbePin(addr, item);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Redraws one probe from a device value. First every audio-mode node loses this probe's
        /// marker, on its left ports for the oscillator or its right ports for the monitors, and
        /// then a non-empty value marks the named port. An empty value therefore just removes the
        /// probe. A malformed value, unknown component or missing port returns false after the
        /// clearing has already happened.
        /// </summary>
        private bool ChengedPrmValForProbePin(string addr, Dictionary<String, Object> val)
        {
            if (m_view == null)
            {
                return false;
            }

            // ドキュメントを確認
            var doc = m_view.Document as DMEDocument;
            if (doc == null)
            {
                return false;
            }

            // 接続情報を取得
            if (!val.ContainsKey("prmValue"))
            {
                return false;
            }


            string strPrmValue = val["prmValue"].ToString();

            // ポートの判断を行う
            string portName = string.Empty;
            if (addr == PRM_ADDR_PROBE_OSCILLATOR)
            {
                portName = "oscillator";
            }
            else if(addr == PRM_ADDR_PROBE_MONITOR1)
            {
                portName = "monitor1";
            }
            else if (addr == PRM_ADDR_PROBE_MONITOR2)
            {
                portName = "monitor2";
            }
            else
            {
                return false;
            }

            // ノードをすべて探索して現在のオーバーイメージを消す
            var gos = doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode));
            foreach (var o in gos)
            {
                var cpt = o as ProcessorComponentNode;
                if (cpt == null)
                {
                    continue;
                }

                // Only audio-mode nodes are cleared here, whereas ClearProbe clears the ports of
                // every node.
                if (cpt.ObjectDispMode != "audio")
                {
                    continue;
                }

                if (portName == "oscillator")
                {
                    for (int indX = 0; indX < cpt.LeftPortsCount; indX++)
                    {
                        var port = cpt.GetLeftPort(indX) as Port;
                        if (port != null && port.OverImageType == portName)
                        {
                            port.OverImageType = "";
                        }
                    }
                }
                else
                {
                    for (int indX = 0; indX < cpt.RightPortsCount; indX++)
                    {
                        var port = cpt.GetRightPort(indX) as Port;
                        if (port != null && port.OverImageType == portName)
                        {
                            port.OverImageType = "";
                        }
                    }
                }
            }


            // 接続値から、コンポーネント情報とポート番号を取得する
            if (strPrmValue != string.Empty)
            {
                // Expects the "componentID,portNo" form built by SelectPort, and rejects anything
                // other than exactly two integer fields. Example: "12,3" resolves the component
                // address for ID 12 through the view, then marks its port 3 on the left side for
                // the oscillator or the right side for a monitor.
                string[] exd = strPrmValue.Split(',');

                // 接続値の型を確認
                if (exd.Count() != 2)
                {
                    return false;
                }

                int index = 0;
                int portNo = 0;
                if (!int.TryParse(exd[0], out index) || !int.TryParse(exd[1], out portNo))
                {
                    return false;
                }

                // コンポーネント実装情報からコンポーネントを特定
                string address = m_view.GetComponentAddress(index.ToString());
                var cpt = m_view.GetConponent(address);
                if (cpt == null)
                {
                    return false;
                }

                var port = (portName == "oscillator" ? cpt.GetLeftPort(portNo)
                                                     : cpt.GetRightPort(portNo)) as Port;
                if (port == null)
                {
                    return false;
                }

                // ポートのオーバーイメージを切り替え
                if (port.OverImageType != portName)
                {
                    port.OverImageType = portName;
                }

                // The overlay's visibility follows the stored m_visible flag.
                if (port.OverImage != null)
                {
                    port.OverImage.Visible = m_visible;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets both the default and the current cursor of the view. While probes are visible it
        /// uses a pin image rendered at 40 by 40 from the SVG resource, otherwise the system
        /// default cursor. A new cursor object is created on every visible call.
        /// </summary>
        private bool UpdateMouseCursor()
        {
            if (m_view == null)
            {
                return false;
            }

            if (Visible == true)
            {
                //プローブピンのカーソル画像を取得
                var cur = CursorCreator.CreateCursor(
                            new System.Drawing.Bitmap(
                                SvgReaderInstance
                                .instance().FromSVG("mouse_pin",
                                    Properties.Resources.icon_mouse_pin, 40, 40)),
                            0, 40);
                View.DefaultCursor = cur;
                View.Cursor = cur;
            }
            else
            {
                View.DefaultCursor = System.Windows.Forms.Cursors.Default;
                View.Cursor = System.Windows.Forms.Cursors.Default;
            }

            return true;
        }

        /// <summary>
        /// Removes probe markers from every port in the document, not only audio-mode ones. Returns
        /// false only when the view or DMEDocument is missing.
        /// </summary>
        public  bool ClearProbe()
        {
            if (m_view == null)
            {
                return false;
            }

            // ドキュメントを確認
            var doc = m_view.Document as DMEDocument;
            if (doc == null)
            {
                return false;
            }

            // Undoバッファを破棄するフラグのON
            doc.SkipsUndoManager = true;

            // ノードをすべて探索して現在のオーバーイメージを消す
            var gos = doc.GetTypeMatchObjects(doc, typeof(Port));
            // Runs while SkipsUndoManager is on, so marker resets are not recorded as undoable
            // edits.
            foreach (var o in gos)
            {
                var port = o as Port;
                if (port == null)
                {
                    continue;
                }

                if (port.OverImageType != string.Empty)
                {
                    port.OverImageType = string.Empty;
                }
            }

            // Undoバッファを破棄するフラグのOFF
            doc.SkipsUndoManager = false;

            return true;
        }

        /// <summary>
        /// Asks the view's device for the current values of all three probe addresses in one
        /// request, and returns the connector's result.
        /// </summary>
        private bool RequestGetPrmValForProbe()
        {
            var keys = new List<Dictionary<String, Object>>();
            var key = new Dictionary<String, Object>();
            key.Add("prmAddr", PRM_ADDR_PROBE_OSCILLATOR);
            keys.Add(key);

            key = new Dictionary<String, Object>();
            key.Add("prmAddr", PRM_ADDR_PROBE_MONITOR1);
            keys.Add(key);

            key = new Dictionary<String, Object>();
            key.Add("prmAddr", PRM_ADDR_PROBE_MONITOR2);
            keys.Add(key);

            var akey = new Dictionary<String, Object>();
            akey.Add("deviceGUID", m_view.DeviceUID);

            return ConnectorInterface.request("" /*処理後、結果を受け取るセンダー情報*/,
                                    "getData_prm_val", 
                                            akey, keys);
        }

        /// <summary>
        /// Probes can be controlled only when a view exists and its document is a DMEDocument whose
        /// SheetLayer is "Audio". Every read of Visible goes through this check.
        /// </summary>
        private bool IsControl()
        {
            if (m_view == null)
            {
                return false;
            }

            var doc = m_view.Document as DMEDocument;
            if (doc == null)
            {
                return false;
            }

            if (doc.SheetLayer != "Audio")
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
