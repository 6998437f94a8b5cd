/*
 * Draw view for a fixed-configuration device built on DeviceFixedConfigDrawView, which it creates,
 * loads and then keeps in step with live parameter values. Load turns every ComponentGroup in the
 * loaded document back into a normal, selectable group. Reply and Notify catch the bulk
 * parameter-value messages from the connector and send all others to the base class. Both paths
 * filter by device GUID and by the backup-source address, then show or hide the monitoring objects
 * that watch that address. Replies are handled only while their request ID is still listed in
 * WaitRequestIDList.
 */
using Designer.Common;
using Designer.Database;
using Designer.Properties;
using Designer.UI;
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;

namespace Designer.Diagram
{
    //-------------------------------------
    internal class DXSDrawView : DeviceFixedConfigDrawView
    {
        //---------------------------------------------
        private static readonly string PRM_ADDR_BACKUP_SOURCE = "DZR:InRedundancy/Backup";


        //---------------------------------------------
        public DXSDrawView( string devUID , string model , DesignerViewManager viewManager )
            : base( devUID , model , "DXS" , viewManager ) 
        {
        }

        /// <summary>
        /// Returns null when Initialize fails, so callers must treat a null document as a failed
        /// creation.
        /// </summary>
        public override GoDocument CreateDocument()
        {
            DeviceFixedConfigDocument document = new DeviceFixedConfigDocument();
            if (document == null)
            {
                return null;
            }

            if (!document.Initialize())
            {
                return null;
            }

            return document;
        }

        /// <summary>
        /// The base load runs first; the group fix-up below is applied only when it returns true.
        /// </summary>
        public override bool Load( string path )
        {
            DeviceFixedConfigDocument document = Document as DeviceFixedConfigDocument;
            if (document == null)
            {
                return false;
            }

            bool ret = true;

            ret = base.Load( path );

            if (ret == true)
            {
                // 通常のComponentGroupへ変換
                foreach (GoObject obj in document.GetTypeMatchObjects( document , typeof( ComponentGroup ) ))
                {
                    // For each match: selectable, context menu allowed and CptMode on, so loaded
                    // groups act as normal editable components.
                    ComponentGroup cptGroup = obj as ComponentGroup;
                    if (cptGroup != null)
                    {
                        cptGroup.Selectable = true;
                        cptGroup.ValidMenu = true;
                        cptGroup.CptMode = true;
                    }
                }
            }

            return ret;
        }

        #region Connector

        /// <summary>
        /// A null key or vals list gives false at once, before the request ID is checked.
        /// </summary>
        public override bool Reply( string reqUID , string cmd , Dictionary<string , object> key , List<Dictionary<string , object>> vals , uint reqResult , int progress , string msg )
        {
            if (key == null || vals == null)
            {
                return false;
            }

            // A reply whose request ID is not waited on is ignored but still reported as handled
            // (true).
            if (!WaitRequestIDList.Contains( reqUID ))
            {
                return true;
            }

            // 処理分け
            if (cmd == "getData_prm_val")  // -- 現在値取得（一括）
            {
                return ReplyGetPrmVal( reqUID , key , vals , reqResult , progress , msg );
            }
            else
            {
                return base.Reply( reqUID , cmd , key , vals , reqResult , progress , msg );
            }
        }

        /// <summary>
        /// Handles both interim and final replies to a bulk current-value request. Only the final
        /// reply changes any object.
        /// </summary>
        private bool ReplyGetPrmVal( string reqUID , Dictionary<string , object> key , List<Dictionary<string , object>> vals , uint reqResult , int progress , string msg )
        {
            if (vals == null || key == null)
            {
                return false;
            }

            // 途中経過通知は処理不要
            if (reqResult == (uint)DNCM.DNCM_IPC_STAT.REQ_PROCESSING)
            {
                return true;
            }

            // リクエストID削除
            if (WaitRequestIDList.Contains( reqUID ))
            {
                WaitRequestIDList.Remove( reqUID );
            }

            // DevUIDの確認
            if (!key.ContainsKey( "deviceGUID" ))
            {
                return false;
            }
            string devUID = key[ "deviceGUID" ].ToString();
            // A reply for another device is valid but not ours, so it returns true with nothing
            // changed.
            if (DeviceUID != devUID)
            {
                return true;
            }

            // 値の更新
            foreach (Dictionary<string , object> val in vals)
            {
                // Entries with no address are skipped, not treated as errors.
                if (!val.ContainsKey( "prmAddr" ))
                {
                    continue;
                }
                string prmAddr = val[ "prmAddr" ].ToString();

                // This is a substring match, so any address that contains the backup-source text
                // counts. The helper's false result for a bad value is ignored, and the method
                // still returns true.
                if (prmAddr.Contains( PRM_ADDR_BACKUP_SOURCE ))
                {
                    ChengedPrmValForVisibleObject( prmAddr , val );
                    continue;
                }
            }

            return true;
        }

        /// <summary>
        /// "prm_val" is a pushed bulk value update with no request ID. Every other command goes to
        /// the base view.
        /// </summary>
        public override bool Notify( string cmd , Dictionary<string , object> key , List<Dictionary<string , object>> vals )
        {
            // 処理分け
            if (cmd == "prm_val")   // -- 現在値設定（一括）
            {
                return NotifySetPrmVal( key , vals );
            }
            else
            {
                return base.Notify( cmd , key , vals );
            }
        }

        /// <summary>
        /// Same device and address filter as the reply path, but there is no request ID to clear
        /// and no progress state to skip.
        /// </summary>
        private bool NotifySetPrmVal( Dictionary<string , object> key , List<Dictionary<string , object>> vals )
        {
            // 送信先端末のチェック
            if (!key.ContainsKey( "deviceGUID" ))
            {
                return false;
            }
            // A missing deviceGUID returns false; a different device returns true unchanged.
            string devUID = key[ "deviceGUID" ].ToString();
            if (DeviceUID != devUID)
            {
                return true;
            }

            // 値の更新
            foreach (Dictionary<string , object> val in vals)
            {
                if (!val.ContainsKey( "prmAddr" ))
                {
                    continue;
                }
                string prmAddr = val[ "prmAddr" ].ToString();

                // Only backup-source addresses affect this view; all other parameter entries in
                // the batch are ignored.
                if (prmAddr.Contains( PRM_ADDR_BACKUP_SOURCE ))
                {
                    ChengedPrmValForVisibleObject( prmAddr , val );
                    continue;
                }
            }

            return true;
        }

        //-------------------------------------------
        // 現在値変更
        private bool ChengedPrmValForVisibleObject( string addr , Dictionary<string , object> val )
        {
            if (!val.ContainsKey( "prmValue" ))
            {
                return false;
            }

            int prmValue = 0;
            if (!int.TryParse( val[ "prmValue" ].ToString() , out prmValue ))
            {
                return false;
            }

            foreach (GoObject checkObj in Document)
            {
                IMonitorParameter cptObj = checkObj as IMonitorParameter;
                if (cptObj != null && cptObj.MonitorParameters.Contains( addr ))
                {
                    // Zero means visible and any other integer means hidden: "0" shows the object,
                    // while "1" or "-3" hide it.
                    bool visible = (prmValue == 0);
                    SetVisibleObject( checkObj , visible );
                    continue;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes the raw value text, unparsed, to SetPortToolTipName once for each document object
        /// along with the address. It returns false only when prmValue is missing.
        /// </summary>
        private bool ChengedPrmValForChannelName( string addr , Dictionary<string , object> val )
        {
            if (!val.ContainsKey( "prmValue" ))
            {
                return false;
            }

            string prmVal = val[ "prmValue" ].ToString();

            foreach (GoObject tmpobj in Document)
            {
                SetPortToolTipName( tmpobj , addr , prmVal );
            }

            return true;
        }
        #endregion
    }
}
