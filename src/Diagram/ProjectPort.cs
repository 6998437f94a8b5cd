/*
 * Gives diagram ports project behaviour. A port's type string sets its drawn shape. Some port
 * types are auto-linked and refuse links the user draws. The port also adds device identifiers to
 * the key used for change notifications. When a label-change event arrives, a handler fills a link
 * key and a new key. The port then builds its current key as the old one and passes both to the
 * connector's notify call. The transformer ties the "SignalPort" XML element to this class.
 */
using Northwoods.Go;
using Northwoods.Go.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Designer.Diagram
{
    [Serializable]
    class ProjectPort : Port
    {
        public override string Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                // Style is recomputed on every assignment, so the shape always follows the type.
                Style = GetStyleFromType(m_type);
            }
        }

        public override GoPortStyle GetStyleFromType(string type)
        {
            // PGM1 and MCP1 both draw as Diamond. Any other type, including null, falls through to
            // Ellipse.
            if (type == DNVAL.PORT_TYPE_AUDIO_FOR_DANTE)
                return GoPortStyle.Audio;
            else if (type == DNVAL.PORT_TYPE_AUDIO_FOR_YDIF)
                return GoPortStyle.YdifAudio;
            else if (type == DNVAL.PORT_TYPE_DCP)
                return GoPortStyle.Rectangle;
            else if (type == DNVAL.PORT_TYPE_PGM1)
                return GoPortStyle.Diamond;
            else if (type == DNVAL.PORT_TYPE_MCP1)
                return GoPortStyle.Diamond;
            else
                return GoPortStyle.Ellipse;
        }

        public virtual bool IsAutoLink
        {
            get
            {
                // GPIO counts as auto-link but has no case in GetStyleFromType, so it draws as an
                // Ellipse. YDIF audio is not auto-link.
                if (Type == DNVAL.PORT_TYPE_AUDIO_FOR_DANTE || Type == DNVAL.PORT_TYPE_DCP
                     || Type == DNVAL.PORT_TYPE_GPIO
                     || Type == DNVAL.PORT_TYPE_PGM1 || Type == DNVAL.PORT_TYPE_MCP1)
                    return true;
                return false;
            }
        }

        protected enum ProjectPortSubHint
        {
            /// <summary>
            /// Hints are offset from 10004, so PORT_LABEL is 10005 and PORT_NUM is 10006.
            /// ChangeValue compares these values with e.SubHint.
            /// </summary>
            SubHintStart = 10004,
            PORT_LABEL = SubHintStart + 1,
            PORT_NUM = SubHintStart + 2,
        };

        #region Constructor

        public ProjectPort()
            : base()
        {
        }
        #endregion

        #region Port interface(implemented or overridden methods)

        /// <summary>
        /// in case of that port initializes, turns ON initializing flag.
        /// </summary>
        public override void Initialize(string uid)
        {
            // The flag is raised only for the duration of the base initialization.
            Initializing = true;
            base.Initialize(uid);
            Initializing = false;
        }

        public override bool IsValidLink(IGoPort toPort)
        {
            // Non-ProjectPort targets and targets with the same Direction are rejected before the
            // base rules run.
            ProjectPort toP = toPort as ProjectPort;
            if (toP == null)
                return false;
            if (toP.Direction == Direction)
                return false;

            return base.IsValidLink(toPort);
        }

        /// <summary>
        /// Auto-link ports can never start or end a user-drawn link. Other ports defer to the base.
        /// </summary>
        public override bool CanLinkTo() { return !IsAutoLink ? base.CanLinkTo() : false; }
        public override bool CanLinkFrom() { return !IsAutoLink ? base.CanLinkFrom() : false; }
        public override string GetCursorName(GoView view)
        {
            return IsAutoLink ? "Default" : base.GetCursorName(view);
        }

        public override string GetDeviceUID()
        {
            // Returns an empty string when the port does not sit on a DeviceNode.
            var node = this.GetNode() as DeviceNode;
            return node != null ? node.DeviceUID : string.Empty;
        }

        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            // If the base declines to build a key, the dictionary is returned without device
            // fields.
            bool ret = base.GetNotifyKey(ref key);
            if (ret == false)
                return ret;

            var node = this.GetNode();
            if (node == null)
                return ret;

            if (node is DeviceNode)
            {
                var devNode = node as DeviceNode;
                // Each field is overwritten or added, so reusing the same dictionary never raises
                // a duplicate-key error.
                if (key.ContainsKey("dev_uniq_id"))
                {
                    key["dev_uniq_id"] = devNode.DeviceUID;
                }
                else { key.Add("dev_uniq_id", devNode.DeviceUID); }

                // object_type_name is added only when the port's direct parent is a
                // DeviceInterface.
                var intf = Parent as DeviceInterface;
                if (intf != null)
                {
                    if (key.ContainsKey("object_type_name"))
                    {
                        key["object_type_name"] = intf.ObjectTypeName;
                    }
                    else { key.Add("object_type_name", intf.ObjectTypeName); }
                }
            }
            else if (node is ExternalSpeakerNode)
            {
                // External speakers use extdev_uniq_id instead of dev_uniq_id.
                var extNode = node as ExternalSpeakerNode;
                if (key.ContainsKey("extdev_uniq_id"))
                {
                    key["extdev_uniq_id"] = extNode.DeviceUID;
                }
                else { key.Add("extdev_uniq_id", extNode.DeviceUID); }
            }
            return ret;
        }

        /// <summary>
        /// called in each PortChange
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
                // For sub-hints other than PORT_LABEL, link_key stays empty, so only the base
                // change runs and nothing is notified.
                string link_key = string.Empty;
                var newKey = new Dictionary<string, object>();
                if (e.SubHint == (int)ProjectPortSubHint.PORT_LABEL)
                {
                    ChangedValueForPortLabelFromPrmChanged(ref link_key, ref newKey, e, undo);
                }
                else
                {
                    base.ChangeValue(e, undo);
                }

                if (link_key != string.Empty && 0 < newKey.Count())
                {
                    var oldKey = new Dictionary<string, object>();
                    // The old key is built after the label handler has run. Notification is
                    // skipped if GetNotifyKey returns false.
                    if (GetNotifyKey(ref oldKey))
                    {
                        Connector.ConnectorInterface.notify(link_key, oldKey
                            , new List<Dictionary<string, object>>() { newKey });
                    }
                }
            }

        private IDesignerNode GetNode()
        {
            if (Parent == null) { return null; }
            // The node sits two levels up: the port's parent, then that object's parent. Null is
            // returned when the grandparent is not an IDesignerNode.
            return (Parent as GoObject).Parent as IDesignerNode;
        }
        #endregion
    }

    class ProjectPortTransformar : PortTransformar
    {
        static string ELM_KEY = "SignalPort";
        public ProjectPortTransformar() : base()
        {
            TransformerType = typeof(ProjectPort);
            ElementName = ELM_KEY;
        }
        /// <summary>
        /// Returns a fresh, uninitialized port for the XML reader to fill.
        /// </summary>
        public override Object Allocate()
        {
            return new ProjectPort();
        }
    }
}
