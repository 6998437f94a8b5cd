/*
 * Extends the processor component transformer to save and restore the parameter set UID and the
 * label-edited flag of a DMECtrlPrmSetComponent.
 */
using Designer.Common;
using Designer.Database;

namespace Designer.Diagram
{
    /// <summary>
    /// DME制御パラメータセット用のシリアライザです。シリアライズを行います。
    /// </summary>
    internal class DMECtrlPrmSetComponentTransformar : ProcessorComponentTransformar
    {
        // Xmlのエレメント名
        private static string ELM_KEY = "DMECtrlPrmSetComponent";

        // パラメータセットのUID
        private static string ATTR_PRMSET_UID = "prmset_uid";

        // ラベル編集フラグ
        private static string ATTR_LABEL_EDITED = "label_edited";

        /// <summary>
        /// DMECtrlPrmSetComponent用トランスフォーマクラスのコンストラクタです。
        /// </summary>
        public DMECtrlPrmSetComponentTransformar()
        {
            // The element name lets the reader route this element to this transformer.
            TransformerType = typeof(DMECtrlPrmSetComponent);
            ElementName = ELM_KEY;
        }

        /// <summary>
        /// オブジェクトを割付けます。
        /// </summary>
        /// <returns>割付けたオブジェクトです</returns>
        public override object Allocate()
        {
            // Returns an empty instance. InitializeComponent later fills it from the element's
            // attributes.
            return new DMECtrlPrmSetComponent();
        }

        /// <summary>
        /// 属性の書き出しを行います。
        /// </summary>
        /// <param name="obj">生成元のオブジェクトです</param>
        public override void GenerateAttributes(object obj)
        {
            // Common component attributes are written by the base class first.
            base.GenerateAttributes(obj);
            DMECtrlPrmSetComponent dmeCtrlPrmSet = obj as DMECtrlPrmSetComponent;
            if (dmeCtrlPrmSet == null)
            {
                return;
            }

            // パラメータセットのUID
            WriteAttrVal(ATTR_PRMSET_UID, dmeCtrlPrmSet.ParameterSetUID);
            // ラベル編集フラグ
            if (dmeCtrlPrmSet.IsLabelEdited)
            {
                // The UID is always written, even when empty, but the flag only when true. Reading
                // defaults to false.
                WriteAttrVal(ATTR_LABEL_EDITED, dmeCtrlPrmSet.IsLabelEdited);
            }
        }

        /// <summary>
        /// 部品の初期化を行います。継承するクラスで処理を上書きしてください。
        /// </summary>
        /// <param name="cpt">部品ですが変換して使ってください</param>
        /// <param name="uid">uid</param>
        /// <param name="dispMode">表示モード</param>
        /// <param name="mdoel">部品モデル</param>
        /// <param name="dbKey">DBキー</param>
        /// <param name="cptTypeName">部品名称</param>
        /// <param name="label">ノードラベル</param>
        /// <param name="cptAddr">部品アドレス</param>
        /// <param name="cptID">部品ID</param>
        /// <param name="cardName">部品が配置されるカード名</param>
        /// <returns>初期化できた場合はtrue</returns>
        protected override bool InitializeComponent(ProcessorComponentNode cpt, string uid, string dispMode, string mdoel, string dbKey, string cptTypeName, string label, string cptAddr, string cptID, string cardName = "")
        {
            DMECtrlPrmSetComponent dmeCtrlPrmSet = cpt as DMECtrlPrmSetComponent;
            if (dmeCtrlPrmSet == null)
            {
                return false;
            }

            // パラメータセットのUID
            string prmsetUID = StringAttr(ATTR_PRMSET_UID, "");
            bool isLabelEdited = BooleanAttr(ATTR_LABEL_EDITED, false);

            // 初期化
            dmeCtrlPrmSet.Initialize(uid, dispMode, mdoel, dbKey, cptTypeName, label, cptAddr, cptID, prmsetUID);
            dmeCtrlPrmSet.IsLabelEdited = isLabelEdited;

            return true;
        }
    }
}
