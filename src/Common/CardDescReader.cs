using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Designer.Common
{
    /// <summary>
    /// Reads the card descriptions: XML files in CardDesc/ beside the exe, root "CardDesc", one
    /// Card element per card model with the elements named in CardDesc:
    ///
    ///   &lt;CardDesc&gt;
    ///     &lt;Card&gt;&lt;Model&gt;MY8-AD&lt;/Model&gt;&lt;Input&gt;8&lt;/Input&gt;&lt;Output&gt;0&lt;/Output&gt;&lt;/Card&gt;
    ///   &lt;/CardDesc&gt;
    ///
    /// Input and Output are the channel counts the card brings into and out of its slot.
    /// </summary>
    public class CardDescReader
    {
        public const string TAG_ROOT = "CardDesc";
        public const string TAG_CARD = "Card";

        private readonly string m_dirPath;
        private Dictionary<string, XmlElement> m_cards = null;

        public CardDescReader(string dirPath)
        {
            m_dirPath = dirPath;
        }

        /// <summary>Number of input channels of the card; false for an unknown card.</summary>
        public bool GetCardDescForInput(ref int num, string model)
        {
            return GetNumber(ref num, model, CardDesc.TAG_INPUT);
        }

        /// <summary>Number of output channels of the card; false for an unknown card.</summary>
        public bool GetCardDescForOutput(ref int num, string model)
        {
            return GetNumber(ref num, model, CardDesc.TAG_OUTPUT);
        }

        private bool GetNumber(ref int num, string model, string tag)
        {
            XmlElement card = GetCard(model);
            XmlElement elm = card != null ? card[tag] : null;
            int value;
            if (elm == null || !int.TryParse(elm.InnerText.Trim(), out value))
            {
                return false;
            }
            num = value;
            return true;
        }

        private XmlElement GetCard(string model)
        {
            if (string.IsNullOrEmpty(model))
            {
                return null;
            }
            lock (this)
            {
                if (m_cards == null)
                {
                    m_cards = new Dictionary<string, XmlElement>();
                    if (Directory.Exists(m_dirPath))
                    {
                        foreach (string file in Directory.GetFiles(m_dirPath, "*.xml"))
                        {
                            try
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.Load(file);
                                if (doc.DocumentElement == null || doc.DocumentElement.Name != TAG_ROOT)
                                {
                                    continue;
                                }
                                foreach (XmlNode node in doc.DocumentElement.GetElementsByTagName(TAG_CARD))
                                {
                                    XmlElement card = node as XmlElement;
                                    XmlElement modelElm = card != null ? card[CardDesc.TAG_MODEL] : null;
                                    if (modelElm != null && !m_cards.ContainsKey(modelElm.InnerText.Trim()))
                                    {
                                        m_cards.Add(modelElm.InnerText.Trim(), card);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A file that is not readable XML describes no card.
                            }
                        }
                    }
                }
                XmlElement found;
                return m_cards.TryGetValue(model, out found) ? found : null;
            }
        }
    }

    /// <summary>The one CardDescReader of the program, reading CardDesc/ beside the exe.</summary>
    public static class CardDescReaderInstance
    {
        private static CardDescReader s_instance = null;
        private static readonly object s_lock = new object();

        public static CardDescReader instance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new CardDescReader(DesignerDirectory.CardDescDirPath);
                }
                return s_instance;
            }
        }
    }
}
