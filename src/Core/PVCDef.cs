/*
 * Supplies the fixed version, application name and type strings that DragDataConverter puts in
 * each payload's "source" object, plus a table giving link type text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Designer.Core
{
    public class PVCDef
    {
        #region [Const]

        public const string SOURCE_VERSION = "1.0";
        public const string APPLICATION_NAME = "MTXEditor";
        public const string DRAG_TYPE = "widget";

        #endregion

        #region [Convert Table]
        /// <summary>
        /// Every MAPI_LINK_TYPE member has an entry. DragDataConverter checks ContainsKey first and
        /// sends an empty string for any other value.
        /// </summary>
        public static readonly Dictionary<CmdAttrVal.MAPI_LINK_TYPE, string> LINK_TYPE_MAP = new Dictionary<CmdAttrVal.MAPI_LINK_TYPE, string>()
            {
	            { CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_UNDEFINED,   "undefined" },
                { CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_ONOFF,       "On" },
                { CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_FADER_0DB,   "Level 0dB" },
                { CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_FADER_10DB,  "Level +10dB" },
                { CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_LEVEL_HA,    "HA Gain" },
                { CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_LEVEL_GAIN,  "Gain" },
            };
        #endregion
    }
}
