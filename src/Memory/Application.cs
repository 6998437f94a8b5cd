/*
 * Holds application-wide settings that live beside the other Info objects: the working folder and
 * the setting and style paths derived from it, an application id, supported device names, an
 * editing mode, stamp and copy buffers, and a palette of custom colours. The Mode, StampData,
 * StampPrmList and CopyData setters each store the value and then raise a change notification
 * through CallSetNotify. The two lists are exposed without setters and are changed in place, so
 * those changes raise no notification.
 */
using System.Drawing;
using System;
using System.Drawing.Design;
using System.Collections.Generic;
using Designer.Core;
using Designer.Memory;


namespace Designer.Memory
{
    [Serializable]
    public class Application : Info
    {
        /// <summary>
        /// Each value is a distinct single bit.
        /// </summary>
        public enum MODE : int
        {
            None = 0x0000,
            Stamp = 0x0001,
            SNAP_GROUP = 0x0002,
            RMT_SETUP = 0x0004,
            GPI = 0x0008,
            DCP = 0x0010,
            WDCP = 0x0020,
            PRESET = 0x0040,
            MCP1 = 0x0080,
        }

        private string m_workingFolderPath = "";//This system the folder being used
        private System.Guid m_appID = Guid.Empty;
        private List<string> m_supportedDevices;
        private Application.MODE m_mode;
        private object m_stampData;
        private List<object> m_stampPrmList;
        private object m_copyData;
        private List<Color> m_customColors;

        public Application(Info parent)
            : base(parent)
        {
            // Infos<string> is stored in a List<string> field, so it can be used as one.
            m_supportedDevices = new Infos<string>();
            m_customColors = new List<Color>();
            // Sixteen fully transparent white slots, since alpha is 0, so CustomColors starts at a
            // fixed length.
            for (int ii = 0; ii < 16; ii++)
            {
                m_customColors.Add(System.Drawing.Color.FromArgb(0, Color.White));
            }
            // Called with an empty string after the fields are set.
            SetUniqID("");
        }

        public string WorkPath
        {
            get { return m_workingFolderPath; }
            set { m_workingFolderPath = value; }
        }

        public string SettingPath
        {
            // Goes two folders above the working folder by appending "/../..". For example,
            // "root/a/b" yields "root/a/b/../..", which resolves to "root".
            get { return m_workingFolderPath + "/../.."; }
        }

        public string StylePath
        {
            get { return SettingPath + "/Style"; }
        }

        public System.Guid AppUID
        {
            get { return m_appID; }
            set { m_appID = value; }
        }

        public List<string> SupportedDevices
        {
            get { return m_supportedDevices; }
        }

        public Application.MODE Mode
        {
            set
            {
                m_mode = value;
                // The property name is taken from the lambda, so renaming the property keeps the
                // notified name in step.
                CallSetNotify(Utility.GetPropName<Application.MODE>(() => Mode), null, true);
            }
            get { return m_mode; }
        }

        public object StampData
        {
            set
            {
                m_stampData = value;
                CallSetNotify(Utility.GetPropName<object>(() => StampData), null, true);
            }
            get { return m_stampData; }
        }

        public List<object> StampPrmList
        {
            set
            {
                m_stampPrmList = value;
                CallSetNotify(Utility.GetPropName<List<object>>(() => StampPrmList), null, true);
            }
            get { return m_stampPrmList; }
        }

        public object CopyData
        {
            set
            {
                m_copyData = value;
                CallSetNotify(Utility.GetPropName<object>(() => CopyData), null, true);
            }
            get { return m_copyData; }
        }

        public List<Color> CustomColors
        {
            get { return m_customColors; }
        }
    }
}
