/*
 * Label text for diagram objects whose edits are sent to the view manager under a key chosen by
 * the parent's type rather than applied directly, with a duplicate check for transmitter labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    [Serializable]
    class LabelText : DesignerText
    {
       // メッセージボックスが表示されている時に true になる
        bool m_isShowMessage = false;

        public LabelText()
            : base()
        {
        }

        /// <summary>
        /// Every label shows the default cursor, whatever the base would pick for editable text.
        /// </summary>
        public override string GetCursorName(GoView view)
        {
             return "Default";
        }

        /// <summary>
        /// Cuts the text to Maximum characters, then picks the key and info name from the parent's
        /// type. The first matching branch wins, and the generic object label is the last case. It
        /// then sends the text to ViewManager.SetObjectInfo, with the parent's UniqueID as
        /// "object_uniq_id", and returns true. The base DoEdit, with its pattern filter, runs and
        /// decides the result only when the parent isn't an IDesignerObject.
        /// </summary>
        public override bool DoEdit(GoView view, string oldtext, string newtext)
        {
            // メッセージボックスの処理中に DoEditが呼ばれると2回目以降が実行されるのでフラグで抑止する
            if (m_isShowMessage)
                return false;

            bool ret = true;

            string key = "";
            string info = "";
            bool bShowMessage = false;

            if( base.Maximum < newtext.Count() )
            {
                // 制限文字数を超えている場合は、その先の部分を切る
                newtext = newtext.Substring(0, base.Maximum);
            }

            if (Parent is DeviceNode)
            {
                key = "designer_device_label";
                info = "dev_label";
            }

            else if (Parent is ZoneNode)
            {
                key = "designer_zone_label";
                info = "zone_label";
            }

            else if (Parent is ExternalSpeakerNode)
            {
                key = "designer_speaker_label";
                info = "extdev_label";
            }

            else if (Parent is DanteDeviceNode)
            {
                key = "designer_dante_device_label";
                info = "object_label";
            }

            else if (Parent is DeviceGroup)
            {
                key = "designer_udgroup_label";
                info = "udgroup_label";
            }
            else if(Parent is DesignerLink )
            {
                key = "designer_link_label";
                info = "link_label";
            }
            else if (Parent is Transmitter || Parent is Receiver)
            {
                key = "designer_transmitter_receiver_label";
                info = "object_label";
                
                // 送信機のラベルは前後の空白を削除
                if(Parent is Transmitter)
                {
                    // Transmitter labels are trimmed and compared with the names
                    // LabelMaker.TransmitterLabels returns for the view, given a collection
                    // holding this parent; a match leads to a warning.
                    newtext = newtext.Trim();
                    // 重複を検査
                    if (LabelMaker.TransmitterLabels( view, new GoCollection() { Parent }).Contains( newtext ) )
                        bShowMessage = true;
                }
            }
            else
            {
                key = "designer_object_label";
                info = "object_label";
            }

            // 許容しない条件が出力される
            if (bShowMessage)
            {
                string messsage = localizer.GetMessage( localizer.TR_KEY_LABEL_DIFFERENT, null);
                m_isShowMessage = true;
                MessageBoxController.ShowWarning( messsage );
                m_isShowMessage = false;
            }
            else if (ret)
            {
                IDesignerObject iDesignerObject = Parent as IDesignerObject;
                if (iDesignerObject != null && key != "" && info != "")
                {

                    Dictionary<string, Object> ident = new Dictionary<string, Object>();
                    ident.Add("object_uniq_id", iDesignerObject.UniqueID);

                    Dictionary<string, Object> info_list = new Dictionary<string, Object>();
                    info_list.Add(info, newtext);

                    // 通知
                    DesignerDocument document = Document as DesignerDocument;
                    document.ViewManager.SetObjectInfo(document.SheetUniqueID, key, ident, new List<Dictionary<string, Object>>(new Dictionary<string, Object>[] { info_list }));
                }
                else
                {
                    ret = base.DoEdit(view, oldtext, newtext);
                }
            }
            return ret;
        }
    }
}
