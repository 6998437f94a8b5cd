/*
 * Holds the translation keys for the designer's messages and turns a key into display text. The
 * TR_KEY fields are only lookup key strings, and the wording itself comes from the
 * view_get_message query. Changing a field's value therefore changes which text is returned.
 * GetMessage takes the message_text of the first returned row. It then fills numbered placeholders
 * %1, %2 and so on from the caller's list, in list order.
 */
using System;
using System.Collections.Generic;

using Designer.Connector;
using Designer.Database;

namespace Designer.Common
{
    #region message class
    /// <summary>
    /// All members are static, so an instance holds nothing and the keys and GetMessage are used
    /// through the class name.
    /// </summary>
    internal class localizer
    {
        #region メッセージ
        // デバイスの最大追加数
        public static readonly string TR_KEY_ADD_DEVICE_LIMIT_NUM = "Designer:AddDevice:LimitNum";


        // ゾーンの最大追加数
        public static readonly string TR_KEY_ADD_ZONE_LIMIT_NUM = "Designer:AddZone:LimitNum";


        // ゾーン内アイテムの最大追加数
        public static readonly string TR_KEY_ADD_ZONEITEM_LIMIT_NUM = "Designer:AddZoneItem:LimitNum";


        // コンポーネントの最大追加数
        public static readonly string TR_KEY_ADD_COMPONENT_LIMIT_NUM = "Designer:AddComponent:LimitNum";


        // デバイス追加時に空き機器がない場合のメッセージキー
        public static readonly string TR_KEY_ADD_DEVICE_NOT_EXIST_FREE_UNIT_ID = "Designer:AddDevice:NotExistFreeUnitID";


        // ネットワーク機器追加時に同一のUnitIDを持つ機器がすでに存在する場合のメッセージキー
        public static readonly string TR_KEY_ADD_NETWORK_DEVICE_EXIST_UNIT_ID_AND_MODEL = "Designer:AddNetworkDevice:ExistUnitIDAndModel";


        // コンポーネントの最大数
        public static readonly string TR_KEY_COMPONENT_MAX_COUNT = "Designer:ComponentMaxCount";


        // 印刷
        public static readonly string TR_KEY_PRINT_FIT = "Designer:Print:Fit";
        /// <summary>
        /// This and TR_KEY_PRINT_FIT above share the Designer:Print prefix and differ only in the
        /// last segment of the key.
        /// </summary>
        public static readonly string TR_KEY_PRINT_NONE = "Designer:Print:None";


        // ゾーンの調整
        public static readonly string TR_KEY_TUNING_ZONE_SETTING_MISMATCHED = "Designer:TuningZone:SettingMismatched";
        // ゾーンの調整でバンド共有が重複したら
        public static readonly string TR_KEY_TUNING_ZONE_BAND_SHARING_DUPLICATED = "Designer:TuningZone:DuplicatedBandSharing";


        // UnitIDの書き込みに失敗したら
        public static readonly string TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_FAILED = "Designer:NetworkDevice:SetUnitIDFailed";
        // UnitIDに重複があったら
        public static readonly string TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_DUPLICATED = "Designer:NetworkDevice:SetUnitIDDuplicated";
        // UnitIDを設定できない機器があったら
        public static readonly string TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_CAN_NOT_DEVICE = "Designer:NetworkDevice:SetUnitIDCanNotDevice";

        // UnitID設定対象に異なるモデルが含まれていたら
        public static readonly string TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_DIFFERENT_MODELS = "Designer:NetworkDevice:SetUnitIDDifferentModels";

        // UnitID設定対象がDANTE機器を含んでいたら
        public static readonly string TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_DANTE_LOCK = "Designer:NetworkDevice:SetUnitIDDanteLock";


        // デバイスのコピー＆ペースト
        public static readonly string TR_KEY_DEVICE_PASTE_NOT_COMPATIBLE = "Designer:DevicePaste:NotCompatible";

        // デバイスのパラメータ貼り付け
        public static readonly string TR_KEY_DEVICE_PASTE_PARAMETERS_NOT_TYPE = "Designer:DevicePasteParameters:NotType";

        /// <summary>
        /// This is the second of three device parameter-paste keys, all under the
        /// Designer:DevicePasteParameters prefix.
        /// </summary>
        public static readonly string TR_KEY_DEVICE_PASTE_PARAMETERS_NOT_MULTI_COPY = "Designer:DevicePasteParameters:NotMultiCopy";

        public static readonly string TR_KEY_DEVICE_PASTE_PARAMETERS_NOT_COMPATIBLE = "Designer:DevicePasteParameters:NotCompatible";

        // コンポーネントのパラメータ貼り付け
        public static readonly string TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE = "Designer:ComponentPasteParameters:NotType";

        /// <summary>
        /// The component parameter-paste keys repeat the three device cases above under
        /// Designer:ComponentPasteParameters and add three more cases below.
        /// </summary>
        public static readonly string TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_MULTI_COPY = "Designer:ComponentPasteParameters:NotMultiCopy";

        public static readonly string TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_COMPATIBLE = "Designer:ComponentPasteParameters:NotCompatible";

        /// <summary>
        /// The last three component parameter-paste keys add cases with no device counterpart, and
        /// each resolves to its own text.
        /// </summary>
        public static readonly string TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_PASTE_PRM = "Designer:ComponentPasteParameters:NotPasteParameter";

        public static readonly string TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_NO_PRM = "Designer:ComponentPasteParameters:NotNoParameter";

        public static readonly string TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_UNDER = "Designer:ComponentPasteParameters:NotUnder";

        // コンポーネントのパラメータをコピー＆ペーストできません
        public static readonly string TR_KEY_COMPONENT_PASTE_FAILED = "Designer:ComponentPasteFailed";


        // 対象にクラスが存在しなかったら
        public static readonly string TR_KEY_PASTE_TO_UDGROUP_NOT_CLASS = "Designer:PasteToUDGroup:NotClass";
        // UserDefinedBlock内部にオブジェクトが入っていたら
        public static readonly string TR_KEY_PASTE_TO_CBLOCK_NOT_IN_CBLOCK = "Designer:AddErrorForUserDefinedBlockInObject";


        // オンラインデバイスを削除しようとしています
        public static readonly string TR_KEY_ONLINE_DEVICE_DELETE = "Designer:DelDevice:OnlineDeviceDelete";


        // コントロールレイヤー オンオーディオの削除
        public static readonly string TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DELETE = "Designer:DelComponent:NotDeleteControlLayerOnAudioCpt";

        // コントロールレイヤー オンオーディオの複製
        public static readonly string TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DUPLICATE = "Designer:DelComponent:NotDuplicateControlLayerOnAudioCpt";

        // 保護されたUserDefinedBlock
        public static readonly string TR_KEY_NOT_DELETE_COMPONENT_BLOCK_PROTECT = "Designer:DeleteError:UserDefinedBlockProtected";
        /// <summary>
        /// The protected-block keys use separate Delete, Edit and Duplicate prefixes rather than
        /// one shared prefix, so each resolves to its own text.
        /// </summary>
        public static readonly string TR_KEY_NOT_EDIT_COMPONENT_BLOCK_PROTECT = "Designer:EditError:UserDefinedBlockProtected";
        public static readonly string TR_KEY_NOT_DUPLICATE_COMPONENT_BLOCK_PROTECT = "Designer:DuplicateError:UserDefinedBlockProtected";


        // オンラインデバイスの元に戻す
        public static readonly string TR_KEY_UNDO_ONLINE_DEVICE = "Designer:Undo:OnlineDevice";
        // オンラインデバイスのやり直し
        public static readonly string TR_KEY_REDO_ONLINE_DEVICE = "Designer:Redo:OnlineDevice";
        // オンラインデバイス（DCP編集）のやり直し
        public static readonly string TR_KEY_REDO_ONLINE_DEVICE_DCP_EDIT = "Designer:Redo:OnlineDevice:DCPEdit";


        // ステータスバーに表示される範囲指定中のメッセージ
        public static readonly string TR_KEY_BUBBER_BANDING = "StatusMsg:RubberBanding";
        // ステータスバーに表示されるスタンプ中のメッセージ
        public static readonly string TR_KEY_STAMPING = "StatusMsg:Stamping";
        // スタンプモード開始時のメッセージ
        public static readonly string TR_KEY_STAMP_MODE_START_MESSAGE = "Designer:StampModeStartMessage";

        // コンポーネント設定 - DCP
        public static readonly string TR_KEY_DCP_NO_ASSIGN = "DCP:Failed:AssignDCP";

        // コンポーネント設定 - LABEL
        public static readonly string TR_KEY_LABEL_DIFFERENT = "Common:Failed:DifferentName";


        #endregion メッセージ


        #region 機能
        // メッセージの翻訳取得
        public static string GetMessage(string trKey, List<string> replaceStrs = null)
        {
            // Stays empty when the lookup fails or returns no row, so callers receive an empty
            // string rather than null and the replacement step has nothing to change.
            string strMessage = string.Empty;

            // The key is sent as message_key, and matching rows come back through the ref list.
            Dictionary<string, object> condition = new Dictionary<string, object>()
            {
                {"message_key", trKey}
            };
            List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
            // 翻訳取得
            if (ConnectorInterface.get("view_get_message", condition, ref message))
            {
                if (0 < message.Count)
                {
                    // Only the first row is used, and any further rows are ignored.
                    strMessage = message[0]["message_text"].ToString();
                }
            }

            // 置換処理
            if (null != replaceStrs)
            {
                for (int i = 0; i < replaceStrs.Count; ++i)
                {
                    // Placeholders are one-based, so list index 0 fills %1. For the text 'Limit %1
                    // of %2' and the list ['3', '64'] the result is 'Limit 3 of 64'.
                    string target = "%" + (i + 1).ToString();
                    if (strMessage.Contains(target))
                    {
                        // Replace swaps every occurrence, so a placeholder used twice gets the
                        // same value, and a list entry with no matching placeholder is simply
                        // skipped.
                        strMessage = strMessage.Replace(target, replaceStrs[i]);
                    }
                }
            }

            return strMessage;
        }
        #endregion 機能
    }
    #endregion message class
}
