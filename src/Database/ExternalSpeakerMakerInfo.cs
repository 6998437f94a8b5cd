/*
 * Loads a manufacturer's external speaker catalog from an XML file into a tree in which categories
 * hold speakers, speakers hold ways, ways hold ports and ports hold library file names. The
 * constructor reads the root element, and each nested class's constructor parses its own element
 * and builds the level below it. GetSpeakerInputPorts and GetSpeakerType search that tree by
 * speaker name. The first turns a matching way's ports into PortInfo objects, and the second
 * returns the speaker's type.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;

namespace Designer.Database {
    class ExternalSpeakerMakerInfo {

        public const string TAG_ROOT        = "ExternalSpeakers";
        public const string TAG_CATEGORY    = "Category";
        public const string TAG_SPEAKER     = "Speaker";
        public const string TAG_WAY         = "Way";
        public const string TAG_PORT        = "Port";
        public const string TAG_LIBRARIES   = "Librarys";
        public const string TAG_FILE_NAME   = "FileName";

        public const string ATTR_KEY_MANIFACTUER = "manifactuer";
        public const string ATTR_KEY_TYPE   = "type";
        public const string ATTR_KEY_NAME   = "name";
        public const string ATTR_KEY_FOLDER = "folder";

        private string m_manifactuer = "";
        private List<Category> m_categories = new List<Category>();

        public string Manifactuer { get { return m_manifactuer; } }
        public List<Category> Categories { get { return m_categories; } }

        /// <summary>
        /// A missing file, or a file without an ExternalSpeakers element, leaves an empty object
        /// with no manufacturer; a malformed file makes Load throw, and nothing here catches it.
        /// </summary>
        public ExternalSpeakerMakerInfo(string filePath) {                        
            if( !File.Exists(filePath) )
                return;            
            XmlDocument doc = new XmlDocument();
            if( doc == null )
                return;            
            // A null resolver keeps the document from fetching external resources such as DTDs or
            // entities while loading.
            doc.XmlResolver = null;
            doc.Load(filePath);
            if( doc.GetElementsByTagName(TAG_ROOT).Count <= 0 )
                return;
            XmlElement rootElm = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
            if( rootElm == null )
                return;

            if( rootElm.HasAttribute(ATTR_KEY_MANIFACTUER) )
                m_manifactuer = rootElm.Attributes[ATTR_KEY_MANIFACTUER].Value;

            // GetElementsByTagName returns descendants at any depth, not only direct children, so
            // Category elements anywhere under the root are read in document order; the nested
            // classes search the same way.
            if( 0 < rootElm.GetElementsByTagName(TAG_CATEGORY).Count) {
                foreach (XmlNode categoryNode in rootElm.GetElementsByTagName(TAG_CATEGORY)) {
                    XmlElement categoryElm = categoryNode as XmlElement;
                    if (categoryElm != null) {
                        Category info = new Category(categoryElm);
                        if (info == null)
                            return;
                        m_categories.Add(info);
                    }
                }
            }
        }
        /// <summary>
        /// Returns ports for the first speaker named model that has a way with exactly way ports,
        /// searching categories, speakers and ways in order; a later speaker with the same name is
        /// tried if an earlier one has no such way. Way names play no part. Example: with ways of 1
        /// and 2 ports, a way of 2 picks the second and returns ports numbered 0 and 1. No match
        /// gives a new empty list.
        /// </summary>
        public List<PortInfo> GetSpeakerInputPorts(string model, int way) {
            foreach( Category category in Categories ) {
                if( category == null )
                    continue;
                foreach( Category.Speaker speaker in category.Speakers ) {
                    if( speaker == null )
                        continue;
                    if( speaker.Name != model )
                        continue;
                    foreach( Category.Speaker.Way wayInfo in speaker.Ways ) {
                        if( wayInfo == null )
                            continue;
                        if( wayInfo.Ports.Count != way )
                            continue;
                        List<PortInfo> ports = new List<PortInfo>();
                        foreach( Category.Speaker.Way.Port portInfo in wayInfo.Ports ) {
                            // Port numbers come from the list position, and every port gets the
                            // same fixed type regardless of the catalog.
                            PortInfo port = new PortInfo(ports.Count, portInfo.Name, DNVAL.PORT_TYPE_AUDIO_FOR_ANALOG);
                            if( port != null )
                                ports.Add(port);
                        }
                        return ports;
                    }
                }
            }
            return new List<PortInfo>();
        }
        /// <summary>
        /// Returns the type of the first speaker whose name matches exactly and case-sensitively,
        /// and that type may itself be empty; no match also gives an empty string.
        /// </summary>
        public string GetSpeakerType(string model) {
            foreach (Category category in Categories) {
                if (category == null)
                    continue;
                foreach (Category.Speaker speaker in category.Speakers) {
                    if (speaker == null)
                        continue;
                    if (speaker.Name != model)
                        continue;
                    return speaker.Type;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// One category with its type attribute and its speakers; absent attributes stay empty, and
        /// a null element gives an empty category.
        /// </summary>
        public class Category{
            private string m_type = "";
            private List<Speaker> m_speakers = new List<Speaker>();

            public string Type { get { return m_type; } }
            public List<Speaker> Speakers { get { return m_speakers; } }

            public Category(XmlElement elm) {
                if( elm == null )
                    return;

                if( elm.HasAttribute(ATTR_KEY_TYPE) )
                    m_type = elm.Attributes[ATTR_KEY_TYPE].Value;

                if( 0 < elm.GetElementsByTagName(TAG_SPEAKER).Count ) {
                    foreach( XmlNode speakerNode in elm.GetElementsByTagName(TAG_SPEAKER) ) {
                        XmlElement speakerElm = speakerNode as XmlElement;
                        if( speakerElm != null ) {
                            Speaker speaker = new Speaker(speakerElm);
                            if( speaker == null )
                                return;
                            m_speakers.Add(speaker);
                        }
                    }
                }
            }

            /// <summary>
            /// A speaker's name, which both lookups match on, its folder and type, and its ways in
            /// document order.
            /// </summary>
            public class Speaker {
                private string m_name = "";
                private string m_folder = "";
                private string m_type = "";
                private List<Way> m_ways = new List<Way>();

                public string Name      { get { return m_name; } }
                public string Folder    { get { return m_folder; } }
                public string Type      { get { return m_type; } }
                public List<Way> Ways   { get { return m_ways; } }

                /// <summary>
                /// Each attribute is optional, and a missing name leaves an empty string, which the
                /// lookups match only for an empty model.
                /// </summary>
                public Speaker(XmlElement elm) {
                    if( elm == null )
                        return;

                    if( elm.HasAttribute(ATTR_KEY_NAME) )
                        m_name = elm.Attributes[ATTR_KEY_NAME].Value;
                    if( elm.HasAttribute(ATTR_KEY_FOLDER) )
                        m_folder = elm.Attributes[ATTR_KEY_FOLDER].Value;
                    if( elm.HasAttribute(ATTR_KEY_TYPE) )
                        m_type = elm.Attributes[ATTR_KEY_TYPE].Value;

                    if( 0 < elm.GetElementsByTagName(TAG_WAY).Count ) {
                        foreach( XmlNode wayNode in elm.GetElementsByTagName(TAG_WAY) ) {
                            XmlElement wayElm = wayNode as XmlElement;
                            if( wayElm != null ) {
                                Way way = new Way(wayElm);
                                if( way == null )
                                    return;
                                m_ways.Add(way);
                            }
                        }
                    }
                }

                /// <summary>
                /// GetSpeakerInputPorts compares the number of Port elements under a way with its
                /// way argument.
                /// </summary>
                public class Way {
                    private string m_name = "";
                    private List<Port> m_ports = new List<Port>();

                    public string Name { get { return m_name; } }
                    public List<Port> Ports { get { return m_ports; } }

                    public Way(XmlElement elm) {
                        if( elm == null )
                            return;

                        if( elm.HasAttribute(ATTR_KEY_NAME) )
                            m_name = elm.Attributes[ATTR_KEY_NAME].Value;

                        if( 0 < elm.GetElementsByTagName(TAG_PORT).Count ) {
                            foreach( XmlNode portNode in elm.GetElementsByTagName(TAG_PORT) ) {
                                XmlElement portElm = portNode as XmlElement;
                                if( portElm != null ) {
                                    Port port = new Port(portElm);
                                    if( port == null )
                                        return;
                                    m_ports.Add(port);
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// A port name plus the file names listed under the first Librarys element
                    /// inside it; the inner text of each FileName element is added as is,
                    /// duplicates included.
                    /// </summary>
                    public class Port{
                        private string m_name = "";
                        private List<string> m_libraries = new List<string>();

                        public string Name { get { return m_name; } }
                        public List<string> LibraryFiles { get { return m_libraries; } }
                        
                        public Port(XmlElement elm) {
                            if( elm == null )
                                return;

                            if( elm.HasAttribute(ATTR_KEY_NAME) )
                                m_name = elm.Attributes[ATTR_KEY_NAME].Value;

                            if( 0 < elm.GetElementsByTagName(TAG_LIBRARIES).Count ) {
                                XmlElement libEelm = elm.GetElementsByTagName(TAG_LIBRARIES)[0] as XmlElement;
                                if( libEelm == null )
                                    return;
                                foreach( XmlNode fileNode in libEelm.GetElementsByTagName(TAG_FILE_NAME) ) {
                                    XmlElement fileElm = fileNode as XmlElement;
                                    if( fileElm != null ) {
                                        m_libraries.Add(fileElm.InnerText);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
