/*
 * Tool that keeps a set of stamp objects, each paired with a point, on the view's default layer
 * while it is active. Start adds the objects and posts a status-bar message. Stop removes them
 * from their layers and ends the message. Assigning Stamps swaps the displayed set.
 * ShowStartMessage shows an information box that a stored preference can turn off.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go.Draw;
using Designer.Connector;
using Designer.Common;
using Designer;
namespace Designer.Diagram {
    /*! スタンプ機能ツール */
    class StampTool : GoTool {
        /*! スタンプ機能により描画に加えられたオブジェクトリスト */
        private Dictionary<GoObject, System.Drawing.PointF> m_stampObjects = new Dictionary<GoObject, System.Drawing.PointF>();

        /*! スタンプ機能により描画に加えられたオブジェクトリスト */
        public Dictionary<GoObject, System.Drawing.PointF> Stamps {
            get { return m_stampObjects; }
            set {
                // The old stamps are taken off the default layer before the dictionary is replaced
                // and the new ones are put on, so only the current set is shown; the paired points
                // are not used here.
                foreach (GoObject key in m_stampObjects.Keys) {
                    View.Layers.Default.Remove(key);
                }
                m_stampObjects = value;
                foreach (GoObject key in m_stampObjects.Keys) {
                    View.Layers.Default.Add(key);
                }
            }
        }
        /*! DrawViewのシートのスナップ機能オンオフフラグ */
        public bool SheetSnapToGrid {
            get {
                DesignerDrawView drawView = View as DesignerDrawView;
                if (drawView == null) {
                    // Without a DesignerDrawView, snapping is reported as on.
                    return true;
                }
                return drawView.SheetSnapToGrid;
            }
        }

        /*!
         * \brief コンストラクタ
         */
        public StampTool(GoView view) : base(view) {

        }

        /*! ツール作動開始処理  */
        public override void Start() {
            if (View == null) {
                return;
            }
            // 新規に追加するオブジェクトビュー上に乗っけとく
            foreach(GoObject key in m_stampObjects.Keys) {
                // The same objects are taken off again in Stop, while the dictionary keeps them
                // for the next Start.
                View.Layers.Default.Add(key);
            }

            // ステータスバー表示
            String msg = localizer.GetMessage(localizer.TR_KEY_STAMPING);
            List<Dictionary<string, object>> ui_status = new List<Dictionary<string, object>>();
            Dictionary<string, object> msg_dic = new Dictionary<string, object>();
            msg_dic.Add("ui_status_msg", msg);
            ui_status.Add(msg_dic);
            ConnectorInterface.notify("ntf_cmd:occ_ui_status_msg_start",
                new Dictionary<string, object>(), ui_status);
        }

        /*! ツール作動終了処理  */
        public override void Stop() {
            // ビュー上のスタンプを取り除く
            foreach (GoObject go in m_stampObjects.Keys) {
                // Removes each stamp from its layer but leaves it in the dictionary, so a later
                // Start can add the same objects again.
                go.Remove();
            }
            // ステータスバー表示
            ConnectorInterface.notify("ntf_cmd:occ_ui_status_msg_end",
                                        new Dictionary<string, object>(), new List<Dictionary<string, object>>() {});
        }

        //! スタンプモード開始時、初回メッセージを表示する
        protected bool ShowStartMessage() {
            bool bTrue;
            // A preference value that does not parse as a boolean is treated as true, so the
            // message is shown.
            if(false == Boolean.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:Sheet:StampModeStartMessage").ToString(), out bTrue)) {
                bTrue = true;
            }

            if(true == bTrue) {
                bool flag = true;
                // The flag passed by reference is written back to the preference only when the
                // message box returns true.
                if(true == MessageBoxController.ShowInformation(localizer.GetMessage(localizer.TR_KEY_STAMP_MODE_START_MESSAGE), ref flag)) {
                    Preference.SetPreferenceValue("Designer:Sheet:StampModeStartMessage", flag);
                }
            }

            // The result is true on every path, so callers cannot learn from it whether the
            // message appeared.
            return true;
        }
    }
}
