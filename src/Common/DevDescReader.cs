using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Designer.Common
{
    /// <summary>
    /// Reads the device descriptions: one XML file per description in DevDesc/ beside the exe,
    /// root "DevDesc", naming the models it describes in Model elements, with the elements named
    /// in DevDesc (Series, UnitID, Config, IO, Functions ...).
    ///
    ///   &lt;DevDesc&gt;
    ///     &lt;Model&gt;MTX5-D&lt;/Model&gt;
    ///     &lt;Series&gt;MTX&lt;/Series&gt;
    ///     &lt;UnitID start="1" end="254"/&gt;
    ///     &lt;Config&gt;Fixed&lt;/Config&gt;
    ///     &lt;IO&gt;&lt;Dante/&gt;&lt;/IO&gt;
    ///     &lt;Functions&gt;&lt;Zone type="series" ch_num="8"/&gt;&lt;PasteParameters type="model"/&gt;&lt;/Functions&gt;
    ///   &lt;/DevDesc&gt;
    ///
    /// Every query returns false for an unknown model or when the description lacks what is
    /// asked for, and leaves the ref arguments unchanged then.
    /// </summary>
    public class DevDescReader
    {
        public const string TAG_ROOT = "DevDesc";
        public const string TAG_GANG_EDIT_GROUP = "GangEditGroup";

        private readonly string m_dirPath;
        private Dictionary<string, XmlElement> m_models = null;

        public DevDescReader(string dirPath)
        {
            m_dirPath = dirPath;
        }

        /// <summary>True when a description names the model.</summary>
        public bool IsDevice(string model)
        {
            return GetRoot(model) != null;
        }

        /// <summary>The series the model belongs to (e.g. "MTX").</summary>
        public bool GetDevDescForSeries(ref string series, string model)
        {
            return GetText(ref series, model, DevDesc.TAG_SERIES);
        }

        /// <summary>How the model's sheet is configured: "Fixed" or "Free".</summary>
        public bool GetDevDescForConfig(ref string config, string model)
        {
            return GetText(ref config, model, DevDesc.TAG_CONFIG);
        }

        /// <summary>The unit ID range the model may take.</summary>
        public bool GetDevDescForUnitID(ref int start, ref int end, string model)
        {
            XmlElement elm = GetChild(model, DevDesc.TAG_UNITID);
            int s, e;
            if (elm == null
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_START), out s)
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_END), out e))
            {
                return false;
            }
            start = s;
            end = e;
            return true;
        }

        /// <summary>The names of the model's functions (Zone, DeviceMute, PasteParameters, ...).</summary>
        public bool GetDevDescForFunctions(ref List<string> functions, string model)
        {
            return GetChildNames(ref functions, model, DevDesc.TAG_FUNCTIONS);
        }

        /// <summary>The names of the model's I/O interfaces (e.g. "Dante").</summary>
        public bool GetDevDescForInterfaceIO(ref List<string> io, string model)
        {
            return GetChildNames(ref io, model, DevDesc.TAG_IO);
        }

        /// <summary>How zones group the model ("series" or "model") and its zone channel count.</summary>
        public bool GetDevDescForZone(ref string type, ref int chNum, string model)
        {
            XmlElement elm = GetFunction(model, DevDesc.TAG_ZONE);
            int ch;
            if (elm == null || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_CH_NUM), out ch))
            {
                return false;
            }
            type = elm.GetAttribute(DevDesc.ATTRKEY_TYPE);
            chNum = ch;
            return true;
        }

        /// <summary>Between which devices parameters may be pasted: "series" or "model".</summary>
        public bool GetDevDescForPasteParameters(ref string type, string model)
        {
            XmlElement elm = GetFunction(model, DevDesc.TAG_PASTE_PARAMETERS);
            if (elm == null)
            {
                return false;
            }
            type = elm.GetAttribute(DevDesc.ATTRKEY_TYPE);
            return true;
        }

        /// <summary>The ADECIA role of the model: "core", "peripheral" or "speaker".</summary>
        public bool GetDevDescForADECIA(ref string type, string model)
        {
            XmlElement elm = GetFunction(model, DevDesc.TAG_ADECIA);
            if (elm == null)
            {
                return false;
            }
            type = elm.GetAttribute(DevDesc.ATTRKEY_TYPE);
            return true;
        }

        /// <summary>Parameter sets: how many the model holds and the ID range they take.</summary>
        public bool GetDevDescForParameterSets(ref int max, ref int idMin, ref int idMax, string model)
        {
            XmlElement elm = GetFunction(model, DevDesc.TAG_PARAMETER_SETS);
            int range, min, maxId;
            if (elm == null
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_RANGE), out range)
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_ID_MIN), out min)
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_ID_MAX), out maxId))
            {
                return false;
            }
            max = range;
            idMin = min;
            idMax = maxId;
            return true;
        }

        /// <summary>Gang edit groups: how many groups, components per group and label length.</summary>
        public bool GetDevDescForGangEditGroup(ref int groupMax, ref int cptMax, ref int labelMax, string model)
        {
            XmlElement elm = GetFunction(model, TAG_GANG_EDIT_GROUP);
            int g, c, l;
            if (elm == null
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_RANGE), out g)
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_CH_NUM), out c)
                || !int.TryParse(elm.GetAttribute(DevDesc.ATTRKEY_LABEL_MAX_SIZE), out l))
            {
                return false;
            }
            groupMax = g;
            cptMax = c;
            labelMax = l;
            return true;
        }

        #region reading

        private bool GetText(ref string value, string model, string tag)
        {
            XmlElement elm = GetChild(model, tag);
            if (elm == null)
            {
                return false;
            }
            value = elm.InnerText.Trim();
            return true;
        }

        private bool GetChildNames(ref List<string> names, string model, string tag)
        {
            XmlElement elm = GetChild(model, tag);
            if (elm == null)
            {
                return false;
            }
            List<string> list = new List<string>();
            foreach (XmlNode node in elm.ChildNodes)
            {
                if (node is XmlElement)
                {
                    list.Add(node.Name);
                }
            }
            names = list;
            return true;
        }

        private XmlElement GetFunction(string model, string name)
        {
            XmlElement functions = GetChild(model, DevDesc.TAG_FUNCTIONS);
            return functions != null ? functions[name] : null;
        }

        private XmlElement GetChild(string model, string tag)
        {
            XmlElement root = GetRoot(model);
            return root != null ? root[tag] : null;
        }

        private XmlElement GetRoot(string model)
        {
            if (string.IsNullOrEmpty(model))
            {
                return null;
            }
            lock (this)
            {
                if (m_models == null)
                {
                    m_models = Load(m_dirPath);
                }
                XmlElement root;
                return m_models.TryGetValue(model, out root) ? root : null;
            }
        }

        private static Dictionary<string, XmlElement> Load(string dirPath)
        {
            Dictionary<string, XmlElement> models = new Dictionary<string, XmlElement>();
            if (!Directory.Exists(dirPath))
            {
                return models;
            }
            foreach (string file in Directory.GetFiles(dirPath, "*.xml"))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    XmlElement root = doc.DocumentElement;
                    if (root == null || root.Name != TAG_ROOT)
                    {
                        continue;
                    }
                    foreach (XmlNode node in root.GetElementsByTagName(CardDesc.TAG_MODEL))
                    {
                        string model = node.InnerText.Trim();
                        if (model != string.Empty && !models.ContainsKey(model))
                        {
                            models.Add(model, root);
                        }
                    }
                }
                catch (Exception)
                {
                    // A file that is not readable XML describes nothing.
                }
            }
            return models;
        }

        #endregion
    }

    /// <summary>The one DevDescReader of the program, reading DevDesc/ beside the exe.</summary>
    public static class DevDescReaderInstance
    {
        private static DevDescReader s_instance = null;
        private static readonly object s_lock = new object();

        public static DevDescReader instance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new DevDescReader(DesignerDirectory.DevDescDirPath);
                }
                return s_instance;
            }
        }
    }
}
