/*
 * Stores the designer's saved preferences and styles as Info-derived objects: window layout state
 * for the main window and several auxiliary windows, drawing styles for terminals and lines, and
 * read-only channel descriptions. The window classes hand an XML element to the base
 * PreferenceSave/PreferenceLoad, and the main window then adds or reads its own attributes on that
 * element. The style classes call StyleDefault in their constructors. StyleLoad then overwrites
 * each field whose attribute is present and keeps the element, so that StyleSave can copy its
 * other attributes back next to the current values. Most setters store the value and then call the
 * base CallSetNotify; the load methods assign fields directly.
 */
using System;
using System.Linq;
using Designer.Core;
using System.ComponentModel;
using Designer;
using System.Windows;
using System.Xml;
using System.Drawing;

namespace Designer.Memory
{
    /// <summary>
    /// Main window preferences. Defaults are Fix for every panel, 200 for both tab widths and the
    /// bird's-eye height, true for the three message toggles, and Docking for the bird's-eye view.
    /// </summary>
    [Serializable]
    public class MainWindowInfo : Window
    {
        /// <summary>
        /// Persisted by member name through ToString and read back with Enum.Parse, so renaming a
        /// member stops older preference files from loading that value.
        /// </summary>
        public enum WINDOW_STATE
        {
            Hide = 0,
            Fold = 1,
            Fix = 2,
        };

        /// <summary>
        /// Window is 1 and Docking is 2, while Hide is an alias of None (both 0), so Enum.Parse
        /// turns either name into the same value.
        /// </summary>
        public enum BIRD_EYE_VIEW_STATE
        {
            None = 0,
            Window,
            Docking,
            Hide = None,
        };

		/// <summary>
		/// The values run Off=0, Both=1, Downstream=2, Upstream=3 and Num=4; None and UnChecked are
		/// aliases of Off. Like the other enums, it is saved by name.
		/// </summary>
		public enum TRACE_SIGNAL_PATH_STATE
		{
			Off = 0,
			Both,
			Downstream,
			Upstream,
			Num,
			None = Off,
			UnChecked = Off,
		};

		/// <summary>
		/// The states the window menu and the diagram test against: a panel is displayed when it
		/// is fixed, and tracing is off when TraceSignalPath is Off.
		/// </summary>
		public static class COMPONENTS_WINDOW_STATE { public const WINDOW_STATE Display = WINDOW_STATE.Fix; }
		public static class PRM_GROUP_WINDOW_STATE { public const WINDOW_STATE Display = WINDOW_STATE.Fix; }
		public static class LINK_GROUP_WINDOW_STATE { public const WINDOW_STATE Display = WINDOW_STATE.Fix; }
		public static class CPTLINK_GROUP_WINDOW_STATE { public const WINDOW_STATE Display = WINDOW_STATE.Fix; }
		public static class PROPERTIES_WINDOW_STATE { public const WINDOW_STATE Display = WINDOW_STATE.Fix; }
		public static class PARAMETERS_WNDOW_STATE { public const WINDOW_STATE Display = WINDOW_STATE.Fix; }
		/// <summary>
		/// OFF is a trace-path state rather than a window state. It equals Off (0), which is also
		/// the starting value of m_traceSignalPath because that field has no initializer.
		/// </summary>
		public static class VIEW_TYPE { public const TRACE_SIGNAL_PATH_STATE OFF = TRACE_SIGNAL_PATH_STATE.Off; }

        /// <summary>
        /// Group state for the four left panels (components, parameter group, link group, component
        /// link). PreferenceSave and PreferenceLoad never touch it, so it keeps its in-memory value
        /// (Fix on a new instance) whatever the panels load as.
        /// </summary>
        private WINDOW_STATE m_leftAllWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE LeftAllWindowState
        {
            get
            {
                return m_leftAllWndState;
            }
            set
            {
                // Each left panel takes the new value unless it is currently Hide. Example:
                // components=Hide and the rest Fix, then setting Fold leaves components Hide and
                // makes the other three Fold. Setting Hide hides every visible panel, and a later
                // Fix cannot bring them back because they are now Hide. The fields are written
                // directly, so only LeftAllWindowState raises a notification.
                if (m_cptsWndState != WINDOW_STATE.Hide)
                {
                    m_cptsWndState = value;
                }
                if (m_prmGroupWndState != WINDOW_STATE.Hide)
                {
                    m_prmGroupWndState = value;
                }
                if (m_linkGroupWndState != WINDOW_STATE.Hide)
                {
                    m_linkGroupWndState = value;
                }
                if (m_cptLinkWndState != WINDOW_STATE.Hide)
                {
                    m_cptLinkWndState = value;
                }
                m_leftAllWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.LeftAllWindowState));
            }
        }
        /// <summary>
        /// Group state for the three right panels (properties, parameters, debug). It is not
        /// persisted either.
        /// </summary>
        private WINDOW_STATE m_rightAllWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE RightAllWindowState
        {
            get
            {
                return m_rightAllWndState;
            }
            set
            {
                // Same cascade as LeftAllWindowState over the right panels: hidden panels stay
                // hidden, and only RightAllWindowState is notified.
                if (m_propertiesWndState != WINDOW_STATE.Hide)
                {
                    m_propertiesWndState = value;
                }
                if (m_parametersWndState != WINDOW_STATE.Hide)
                {
                    m_parametersWndState = value;
                }
                if (m_debugWndState != WINDOW_STATE.Hide)
                {
                    m_debugWndState = value;
                }
                m_rightAllWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.RightAllWindowState));
            }
        }

        private WINDOW_STATE m_cptsWndState = WINDOW_STATE.Fix;
        /// <summary>
        /// A panel setter changes only its own field and never updates the group field, so the
        /// group value and the panel values can disagree.
        /// </summary>
        public WINDOW_STATE ComponentsWindowState
        {
            get
            {
                return m_cptsWndState;
            }
            set
            {
                m_cptsWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.ComponentsWindowState));
            }
        }
        private WINDOW_STATE m_prmGroupWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE PrmGroupWindowState
        {
            get
            {
                return m_prmGroupWndState;
            }
            set
            {
                m_prmGroupWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.PrmGroupWindowState));
            }
        }
        private WINDOW_STATE m_linkGroupWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE LinkGroupWindowState
        {
            get
            {
                return m_linkGroupWndState;
            }
            set
            {
                m_linkGroupWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.LinkGroupWindowState));
            }
        }

        private WINDOW_STATE m_cptLinkWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE CptLinkGroupWindowState
        {
            get
            {
                return m_cptLinkWndState;
            }
            set
            {
                m_cptLinkWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.CptLinkGroupWindowState));
            }
        }




        private WINDOW_STATE m_propertiesWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE PropertiesWindowState
        {
            get
            {
                return m_propertiesWndState;
            }
            set
            {
                m_propertiesWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.PropertiesWindowState));
            }
        }
        private WINDOW_STATE m_parametersWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE ParametersWindowState
        {
            get
            {
                return m_parametersWndState;
            }
            set
            {
                m_parametersWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.ParametersWindowState));
            }
        }
        private WINDOW_STATE m_debugWndState = WINDOW_STATE.Fix;
        public WINDOW_STATE DebugWindowState
        {
            get
            {
                return m_debugWndState;
            }
            set
            {
                m_debugWndState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.DebugWindowState));
            }
        }
        /// <summary>
        /// Saved as decimal text under left_tab_width. Neither the setter nor the load checks the
        /// range, so zero or negative values are kept as given.
        /// </summary>
        private int m_leftSideTabWidth = 200;
        public int LeftSideTabWidth
        {
            get
            {
                return m_leftSideTabWidth;
            }
            set
            {
                m_leftSideTabWidth = value;
                base.CallSetNotify(Utility.GetPropName(() => this.LeftSideTabWidth));
            }
        }

        private int m_rightSideTabWidth = 200;
        public int RightSideTabWidth
        {
            get
            {
                return m_rightSideTabWidth;
            }
            set
            {
                m_rightSideTabWidth = value;
                base.CallSetNotify(Utility.GetPropName(() => this.RightSideTabWidth));
            }
        }

        private bool m_showStampMessage = true;
        public bool ShowStampMessage
        {
            get
            {
                return m_showStampMessage;
            }
            set
            {
                m_showStampMessage = value;
                base.CallSetNotify(Utility.GetPropName(() => this.ShowStampMessage));
            }
        }

        private bool m_showSpeechMessage = true;
        public bool ShowSpeechMessage
        {
            get
            {
                return m_showSpeechMessage;
            }
            set
            {
                m_showSpeechMessage = value;
                base.CallSetNotify(Utility.GetPropName(() => this.ShowSpeechMessage));
            }
        }

        private bool m_showPagingMessage = true;
        public bool ShowPagingMessage
        {
            get
            {
                return m_showPagingMessage;
            }
            set
            {
                m_showPagingMessage = value;
                base.CallSetNotify(Utility.GetPropName(() => this.ShowPagingMessage));
            }
        }

        /// <summary>
        /// Saved under bird; on load either Hide or None yields 0.
        /// </summary>
        private BIRD_EYE_VIEW_STATE m_birdEyeViewState = BIRD_EYE_VIEW_STATE.Docking;
        public BIRD_EYE_VIEW_STATE BirdEyeViewState
        {
            get
            {
                return m_birdEyeViewState;
            }
            set
            {
                m_birdEyeViewState = value;
                base.CallSetNotify(Utility.GetPropName(() => this.BirdEyeViewState));
            }
        }

        private int m_birdEyeViewHeight = 200;
        public int BirdEyeViewHeight
        {
            get
            {
                return m_birdEyeViewHeight;
            }
            set
            {
                m_birdEyeViewHeight = value;
                base.CallSetNotify(Utility.GetPropName(() => this.BirdEyeViewHeight));
            }
        }

        /// <summary>
        /// Unlike the other properties, the two path setters call no CallSetNotify, so these
        /// changes are not announced. The strings are saved and loaded verbatim.
        /// </summary>
        private string m_ImportFilePathLastTime = string.Empty;

        public string ImportPathLastTime
        {
            get { return m_ImportFilePathLastTime; }
            set { m_ImportFilePathLastTime = value; }
        }

        private string m_ExportFilePathLastTime = string.Empty;

        public string ExportPathLastTime
        {
            get { return m_ExportFilePathLastTime; }
            set { m_ExportFilePathLastTime = value; }
        }

		/// <summary>
		/// Has no initializer, so a new instance starts at Off (0) until a setter call or a load
		/// changes it.
		/// </summary>
		private TRACE_SIGNAL_PATH_STATE m_traceSignalPath;
		public TRACE_SIGNAL_PATH_STATE TraceSignalPath
		{
			get
			{
				return m_traceSignalPath;
			}
			set
			{
				// The old value is captured before the overwrite so CallSetNotify receives both
				// the name and the previous state. LabelPorts does the same; the other setters
				// pass only the name.
				TRACE_SIGNAL_PATH_STATE prev = m_traceSignalPath;
				m_traceSignalPath = value;
				base.CallSetNotify( Utility.GetPropName( ()=>this.TraceSignalPath ), prev );
			}
		}

		private bool m_labelPorts = false;
		public bool LabelPorts
		{
			get
			{
				return m_labelPorts;
			}
			set
			{
				bool prev = m_labelPorts;
				m_labelPorts = value;
				base.CallSetNotify( Utility.GetPropName( () => this.LabelPorts ), prev );
			}
		}

		/// <summary>
		/// Passes "MainWindow" to the base with the parent, then replaces the window size with 1050
		/// by 760.
		/// </summary>
		public MainWindowInfo( Info parent )
            : base( parent, "MainWindow" )
        {
            base.WindowSize = new System.Drawing.Size( 1050, 760 );
            SetUniqID("");
        }


        /// <summary>
        /// The base call fills elm through ref. Attributes are added and elm is appended only when
        /// the base returns true and elm is non-null. A base failure returns false, and so does a
        /// true result with a null elm. Enums are written by name, bools as "True"/"False" and ints
        /// as decimal.
        /// </summary>
        public bool PreferenceSave(XmlElement parentElm)
        {
            bool rt = true;

            System.Drawing.SizeConverter szcvt = new System.Drawing.SizeConverter();
            System.Drawing.PointConverter ptcvt = new System.Drawing.PointConverter();

            XmlElement elm = null;
            rt = base.PreferenceSave(parentElm, ref elm);

            if (rt)
            {
                if (elm != null)
                {
                    elm.SetAttribute("wnd_cpts", m_cptsWndState.ToString());
                    elm.SetAttribute("wnd_prmgrp", m_prmGroupWndState.ToString());
                    elm.SetAttribute("wnd_linkgrp", m_linkGroupWndState.ToString());
                    elm.SetAttribute("wnd_cptlink", m_cptLinkWndState.ToString());
                    elm.SetAttribute("wnd_prop", m_propertiesWndState.ToString());
                    elm.SetAttribute("wnd_prms", m_parametersWndState.ToString());
                    elm.SetAttribute("wnd_debug", m_debugWndState.ToString());
                    elm.SetAttribute("left_tab_width", m_leftSideTabWidth.ToString());
                    elm.SetAttribute("right_tab_width", m_rightSideTabWidth.ToString());
                    elm.SetAttribute("stamp", m_showStampMessage.ToString());
                    elm.SetAttribute("speech", m_showSpeechMessage.ToString());
                    elm.SetAttribute("paging", m_showPagingMessage.ToString());
                    elm.SetAttribute("bird", m_birdEyeViewState.ToString());
                    elm.SetAttribute("bird_dock_height", m_birdEyeViewHeight.ToString());
                    elm.SetAttribute("import_lasttime", m_ImportFilePathLastTime);
                    elm.SetAttribute("export_lasttime", m_ExportFilePathLastTime);
					elm.SetAttribute( "trace_signal_path", m_traceSignalPath.ToString() );
					elm.SetAttribute( "label_ports", m_labelPorts.ToString() );
                    // Appended only after every attribute is set, so parentElm never holds a
                    // half-filled element from this method.
                    parentElm.AppendChild(elm);
                }
                else rt = false;
            }

            return rt;
        }

        /// <summary>
        /// The base load runs first, and attributes are read only if it returns true. Each
        /// attribute is optional, so a missing one leaves the current field value in place. Fields
        /// are assigned directly, which means no notifications are raised and the group states are
        /// not recomputed.
        /// </summary>
        public override bool PreferenceLoad(XmlElement elm)
        {
            bool rt = true;

            rt = base.PreferenceLoad(elm);
            if (rt)
            {
                // Windows
                if (elm.HasAttribute("wnd_cpts"))
                {
                    // Enum.Parse here is case-sensitive and accepts a member name or numeric text,
                    // so "Fold" and "1" both give Fold. An unknown name throws ArgumentException,
                    // which ends the load with the earlier fields already updated.
                    m_cptsWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_cpts"].Value);
                }
                if (elm.HasAttribute("wnd_prmgrp"))
                {
                    m_prmGroupWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_prmgrp"].Value);
                }
                if (elm.HasAttribute("wnd_linkgrp"))
                {
                    m_linkGroupWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_linkgrp"].Value);
                }
                if (elm.HasAttribute("wnd_cptlink"))
                {
                    m_cptLinkWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_cptlink"].Value);
                }
                if (elm.HasAttribute("wnd_prop"))
                {
                    m_propertiesWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_prop"].Value);
                }
                if (elm.HasAttribute("wnd_prms"))
                {
                    m_parametersWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_prms"].Value);
                }
                if (elm.HasAttribute("wnd_debug"))
                {
                    m_debugWndState = (WINDOW_STATE)Enum.Parse(typeof(WINDOW_STATE), elm.Attributes["wnd_debug"].Value);
                }
                if (elm.HasAttribute("left_tab_width"))
                {
                    // int.Parse throws FormatException on text such as "200px", which stops the
                    // remaining attributes in the same way.
                    m_leftSideTabWidth = int.Parse(elm.Attributes["left_tab_width"].Value);
                }
                if (elm.HasAttribute("right_tab_width"))
                {
                    m_rightSideTabWidth = int.Parse(elm.Attributes["right_tab_width"].Value);
                }
                if (elm.HasAttribute("stamp"))
                {
                    // bool.Parse accepts "True"/"False" in any case, matching what ToString
                    // writes; any other text throws.
                    m_showStampMessage = bool.Parse(elm.Attributes["stamp"].Value);
                }
                if (elm.HasAttribute("speech"))
                {
                    m_showSpeechMessage = bool.Parse(elm.Attributes["speech"].Value);
                }
                if (elm.HasAttribute("paging"))
                {
                    m_showPagingMessage = bool.Parse(elm.Attributes["paging"].Value);
                }
                if (elm.HasAttribute("bird"))
                {
                    m_birdEyeViewState = (BIRD_EYE_VIEW_STATE)Enum.Parse(typeof(BIRD_EYE_VIEW_STATE), elm.Attributes["bird"].Value);
                }
                if (elm.HasAttribute("bird_dock_height"))
                {
                    m_birdEyeViewHeight = int.Parse(elm.Attributes["bird_dock_height"].Value);
                }
                if (elm.HasAttribute("import_lasttime"))
                { 
                    m_ImportFilePathLastTime = elm.Attributes["import_lasttime"].Value;
                }
                if (elm.HasAttribute("export_lasttime"))
                {
                    m_ExportFilePathLastTime = elm.Attributes["export_lasttime"].Value;
                }
				if( elm.HasAttribute( "trace_signal_path" ) )
				{
					m_traceSignalPath = (TRACE_SIGNAL_PATH_STATE)Enum.Parse( typeof( TRACE_SIGNAL_PATH_STATE ), elm.Attributes[ "trace_signal_path" ].Value );
				}
				if( elm.HasAttribute( "label_ports" ) )
				{
					// label_ports alone uses TryParse: malformed text such as "yes" leaves
					// m_labelPorts unchanged instead of throwing.
					bool value = false;
					if( bool.TryParse( elm.Attributes[ "label_ports" ].Value, out value ) )
					{
						this.m_labelPorts = value;
					}
				}
			}

            return rt;
        }
    }

    /// <summary>
    /// Bird's-eye window preferences, with a default size of 300 by 300.
    /// </summary>
    [Serializable]
    public class BirdWindowInfo : Window
    {
        public BirdWindowInfo( Info parent )
            : base( parent, "BirdWindow" )
        {
            base.WindowSize = new System.Drawing.Size( 300, 300 );
            SetUniqID("");
        }

        /// <summary>
        /// Calls the base overload with a local elm and returns its result without adding
        /// attributes of its own. The three windows that follow use the same pattern.
        /// </summary>
        public bool PreferenceSave(XmlElement parentElm)
        {
            bool rt = true;

            XmlElement elm = null;
            rt = base.PreferenceSave(parentElm, ref elm);

            return rt;
        }

        public override bool PreferenceLoad(XmlElement elm)
        {
            bool rt = true;

            rt = base.PreferenceLoad(elm);

            return rt;
        }
    }

    /// <summary>
    /// Default size 450 by 400; unlike MainWindowInfo and BirdWindowInfo, this constructor does not
    /// call SetUniqID.
    /// </summary>
    [Serializable]
    public class ShortcutKeysWindowInfo : Window
    {
        public ShortcutKeysWindowInfo( Info parent )
            :
            base( parent, "ShortcutKeysWindow" )
        {
            base.WindowSize = new System.Drawing.Size( 450, 400 );
        }

        public bool PreferenceSave(XmlElement parentElm)
        {
            bool rt = true;

            XmlElement elm = null;
            rt = base.PreferenceSave(parentElm, ref elm);

            return rt;
        }

        public override bool PreferenceLoad(XmlElement elm)
        {
            bool rt = true;

            rt = base.PreferenceLoad(elm);

            return rt;
        }
    }

    [Serializable]
    public class OperationManualWindowInfo : Window
    {
        /// <summary>
        /// Default size 700 by 550, also with no SetUniqID call.
        /// </summary>
        public OperationManualWindowInfo( Info parent )
            :
            base( parent, "OperationManualWindow" )
        {
            base.WindowSize = new System.Drawing.Size( 700, 550 );
        }

        public bool PreferenceSave(XmlElement parentElm)
        {
            bool rt = true;

            XmlElement elm = null;
            rt = base.PreferenceSave(parentElm, ref elm);

            return rt;
        }

        public override bool PreferenceLoad(XmlElement elm)
        {
            bool rt = true;

            rt = base.PreferenceLoad(elm);

            return rt;
        }
    }

    [System.Serializable]
    public class PrintInfo : Window
    {

        /// <summary>
        /// Registers under the name "PrintWindow" with a default size of 760 by 535, and does not
        /// call SetUniqID.
        /// </summary>
        public PrintInfo( Info parent )
            : base( parent, "PrintWindow" )
        {
            base.WindowSize = new System.Drawing.Size( 760, 535 );
        }

        public bool PreferenceSave( XmlElement parentElm )
        {
            bool rt = true;

            XmlElement elm = null;
            rt = base.PreferenceSave( parentElm, ref elm );

            return rt;
        }

        public override bool PreferenceLoad( XmlElement elm )
        {
            bool rt = true;

            rt = base.PreferenceLoad( elm );

            return rt;
        }
    }

    /// <summary>
    /// Terminal drawing style: a background colour and a label colour, kept in XML as hex ARGB.
    /// </summary>
    [Serializable]
    public class Terminal : Info
    {
        /// <summary>
        /// Holds the element last passed to StyleLoad by reference rather than as a copy, so edits
        /// made to that XML node after the load appear in the next StyleSave.
        /// </summary>
        private XmlElement m_styleElm = null;
        
        private System.Drawing.Color m_bgcolor = System.Drawing.Color.Empty;
        public System.Drawing.Color BackColor
        {
            get { return m_bgcolor; }
            set
            {
                m_bgcolor = value;
                base.CallSetNotify(Utility.GetPropName(() => this.BackColor));
            }
        }

        private System.Drawing.Color m_labelcolor = System.Drawing.Color.Empty;
        public System.Drawing.Color LabelColor
        {
            get { return m_labelcolor; }
            set
            {
                m_labelcolor = value;
                base.CallSetNotify(Utility.GetPropName(() => this.LabelColor));
            }
        }

        
        /// <summary>
        /// StyleDefault runs before SetUniqID; a later StyleLoad replaces only the colours whose
        /// attributes are present.
        /// </summary>
        public Terminal(Info parent)
            : base( parent )
        {
            this.StyleDefault();
            SetUniqID("");
        }

        /// <summary>
        /// Builds a new Terminal element and first copies every attribute of the loaded element, so
        /// attributes this class does not know still round-trip. bg_color and font_color are then
        /// overwritten with the current values before the element is appended.
        /// </summary>
        public bool StyleSave(XmlElement parentElm)
        {
            bool rt = true;

            XmlElement elm = parentElm.OwnerDocument.CreateElement("Terminal");


            if (m_styleElm != null)
            {
                foreach (XmlAttribute attr in m_styleElm.Attributes)
                {
                    elm.SetAttribute(attr.Name, attr.Value);
                }
            }


            // Example: the default background FromArgb(204,204,204) has alpha 255, so ToArgb is
            // the negative int 0xFFCCCCCC, and "X2" prints its full two's-complement form
            // "FFCCCCCC"; White gives "FFFFFFFF". "X2" only sets a minimum of two digits, so
            // Color.Empty (ARGB 0) is written as "00".
            elm.SetAttribute("bg_color", m_bgcolor.ToArgb().ToString("X2"));
            elm.SetAttribute("font_color", m_labelcolor.ToArgb().ToString("X2"));
            
            parentElm.AppendChild(elm);
            
            return rt;
        }

        /// <summary>
        /// Convert.ToInt32 with base 16 reads eight-digit values above int.MaxValue as negative.
        /// Thus "FFCCCCCC" becomes -3355444, and FromArgb restores alpha 255 with R=G=B=204.
        /// Non-hex text throws FormatException. "00" loads as a transparent black that is not
        /// Color.Empty.
        /// </summary>
        public bool StyleLoad(XmlElement elm)
        {
            bool rt = true;

            m_styleElm = elm;

            if (elm.HasAttribute("bg_color"))
            {
                m_bgcolor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));

            }

            if (elm.HasAttribute("font_color"))
            {
                m_labelcolor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
            }

            return rt;
        }

        /// <summary>
        /// Sets only the two colours and leaves m_styleElm alone. After a load, a later save
        /// therefore still copies the loaded attributes, while bg_color and font_color take these
        /// defaults.
        /// </summary>
        public bool StyleDefault()
        {
            bool rt = true;

            m_bgcolor = System.Drawing.Color.FromArgb(204, 204, 204);
            m_labelcolor = System.Drawing.Color.White;

            return rt;
        }
    }

    /// <summary>
    /// Line drawing style: width, colour, label font and colour, alignment, and routing flags.
    /// </summary>
    [Serializable]
    public class Line : Info
    {
        /// <summary>
        /// Works like Terminal's m_styleElm: it holds a reference to the loaded element, and its
        /// attributes are copied first in StyleSave.
        /// </summary>
        private XmlElement m_styleElm = null;

        private float m_linewidth = 0;
        public float Width
        {
            get { return m_linewidth; }
            set
            {
                m_linewidth = value;
                // Every Line setter calls CallSetNotify with no property name, unlike the named
                // calls in Terminal and MainWindowInfo.
                base.CallSetNotify();
            }
        }

        private System.Drawing.Color m_linecolor = System.Drawing.Color.Empty;
        public System.Drawing.Color LineColor
        {
            get { return m_linecolor; }
            set
            {
                m_linecolor = value;
                base.CallSetNotify();
            }
        }

        /// <summary>
        /// StyleSave and StyleLoad do not carry Label; only StyleDefault resets it to empty.
        /// </summary>
        private string m_label = string.Empty;
        public string Label
        {
            get { return m_label; }
            set
            {
                m_label = value;
                base.CallSetNotify();
            }
        }

        private System.Drawing.Color m_labelcolor = System.Drawing.Color.Empty;
        public System.Drawing.Color LabelColor
        {
            get { return m_labelcolor; }
            set
            {
                m_labelcolor = value;
                base.CallSetNotify();
            }
        }

        private System.Drawing.Font m_labelfont = null;
        public System.Drawing.Font Font
        {
            get { return m_labelfont; }
            set
            {
                m_labelfont = value;
                base.CallSetNotify();
            }
        }

        private int m_alignment = 0;
        public int Alignment
        {
            get { return m_alignment; }
            set
            {
                m_alignment = value;
                base.CallSetNotify();
            }
        }

        private bool m_auto = false;
        public bool Auto
        {
            get { return m_auto; }
            set
            {
                m_auto = value;
                base.CallSetNotify();
            }
        }

        private int m_routing = 0;
        public int Routing
        {
            get { return m_routing; }
            set
            {
                m_routing = value;
                base.CallSetNotify();
            }
        }

        private bool m_orthogonal = false;
        public bool Orthogonal
        {
            get { return m_orthogonal; }
            set
            {
                m_orthogonal = value;
                base.CallSetNotify();
            }
        }

        private int m_orthogonalstyle = 0;
        public int OrthogonalStyle
        {
            get { return m_orthogonalstyle; }
            set
            {
                m_orthogonalstyle = value;
                base.CallSetNotify();
            }
        }



        /// <summary>
        /// StyleDefault overwrites every field initializer (for example m_auto false to true and
        /// width 0 to 1), so the initializers are visible only before this call.
        /// </summary>
        public Line(Info parent)
            : base( parent )
        {
            this.StyleDefault();
            SetUniqID("");
        }

        /// <summary>
        /// Uses the same copy-then-overwrite order as Terminal, and all nine style attributes below
        /// replace any copied attribute with the same name.
        /// </summary>
        public bool StyleSave(XmlElement parentElm)
        {
            bool rt = true;

            FontConverter fcvt = new FontConverter();

            XmlElement elm = parentElm.OwnerDocument.CreateElement("Line");

            if (m_styleElm != null)
            {
                foreach (XmlAttribute attr in m_styleElm.Attributes)
                {
                    elm.SetAttribute(attr.Name, attr.Value);
                }
            }

            elm.SetAttribute("font_color", m_labelcolor.ToArgb().ToString("X2"));
            // Width is written with the current culture's float ToString and read with float.Parse
            // in the current culture, so both sides must run under the same number format, for
            // example "1.5" against "1,5".
            elm.SetAttribute("width", m_linewidth.ToString());
            // The font goes through FontConverter's invariant-string form, so unlike width it does
            // not depend on the current culture.
            elm.SetAttribute("font", fcvt.ConvertToInvariantString(m_labelfont));
            elm.SetAttribute("line_color", m_linecolor.ToArgb().ToString("X2"));
            elm.SetAttribute("alignment", m_alignment.ToString());
            elm.SetAttribute("auto", m_auto.ToString());
            elm.SetAttribute("routing", m_routing.ToString());
            // The names "orthgonal" and "orthgonal_style" must stay identical to those read in
            // StyleLoad, or these values stop round-tripping.
            elm.SetAttribute("orthgonal", m_orthogonal.ToString());
            elm.SetAttribute("orthgonal_style", m_orthogonalstyle.ToString());
            
            parentElm.AppendChild(elm);
            
            return rt;
        }

        /// <summary>
        /// Overwrites each field whose attribute is present. A parse failure throws partway through
        /// and leaves the earlier fields already replaced. The element is stored before any
        /// parsing.
        /// </summary>
        public bool StyleLoad(XmlElement elm)
        {
            bool rt = true;

            m_styleElm = elm;

            if (elm.HasAttribute("font_color"))
            {
                m_labelcolor = System.Drawing.Color.FromArgb(Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
            }
            if (elm.HasAttribute("width"))
            {
                m_linewidth = float.Parse(elm.Attributes["width"].Value);
            }
            if (elm.HasAttribute("font"))
            {
                FontConverter fcvt = new FontConverter();
                // A new Font is built from the invariant string, and the reference replaces
                // m_labelfont.
                m_labelfont = (System.Drawing.Font)fcvt.ConvertFromInvariantString(elm.Attributes["font"].Value);
            }
            if (elm.HasAttribute("line_color"))
            {
                m_linecolor = System.Drawing.Color.FromArgb(Convert.ToInt32(elm.Attributes["line_color"].Value, 16));
            }
            if (elm.HasAttribute("alignment"))
            {
                m_alignment = int.Parse(elm.Attributes["alignment"].Value);
            }
            if (elm.HasAttribute("auto"))
            {
                m_auto = bool.Parse(elm.Attributes["auto"].Value);

            }
            if (elm.HasAttribute("routing"))
            {
                m_routing = int.Parse(elm.Attributes["routing"].Value);

            }
            if (elm.HasAttribute("orthgonal"))
            {
                m_orthogonal = bool.Parse(elm.Attributes["orthgonal"].Value);

            }
            if (elm.HasAttribute("orthgonal_style"))
            {
                m_orthogonalstyle = int.Parse(elm.Attributes["orthgonal_style"].Value);
            }

            return rt;
        }

        /// <summary>
        /// The defaults are width 1, white line and label, an empty label, an 8-point font,
        /// alignment 0, auto on, routing 1, orthogonal on and orthogonal style 3.
        /// </summary>
        public bool StyleDefault()
        {
            bool rt = true;

            this.m_linewidth = 1;
            this.m_linecolor = System.Drawing.Color.White;

            this.m_label = string.Empty;
            this.m_labelcolor = System.Drawing.Color.White;
            this.m_labelfont = new System.Drawing.Font( "Microsoft Sans Serif", 8 );
            this.m_alignment = 0;
            this.m_auto = true;
            this.m_routing = 1;
            this.m_orthogonal = true;
            this.m_orthogonalstyle = 3;
            
            return rt;
        }
    }
    /// <summary>
    /// Channel description that is read-only after construction: every property has only a getter
    /// over a protected field.
    /// </summary>
    [System.Serializable]
    public class Channel : Info
    {
        protected int m_no = 0;
        public int No { get { return m_no; } }

        protected string m_name = string.Empty;
        public string Name { get { return m_name; } }

        protected bool m_enable = false;
        public bool Enable { get { return m_enable; } }

        protected int m_sfsLblDirection = 0;
        public int SfsLblDirection { get { return m_sfsLblDirection; } }

        protected int m_sfsLblUse = 0;
        public int SfsLblUse { get { return m_sfsLblUse; } }

        /// <summary>
        /// The -1 initializer never survives, because the constructor always assigns sfsLblUseNo.
        /// </summary>
        protected int m_sfsLblUseNo = -1;
        public int SfsLblUseNo { get { return m_sfsLblUseNo; } }

        public Channel(Info parent, int no, string name, bool enable, int sfsLblDirection, int sfsLblUse, int sfsLblUseNo)
            : base( parent )
        {
            m_no = no;
            m_name = name;
            m_enable = enable;
            m_sfsLblDirection = sfsLblDirection;
            m_sfsLblUse = sfsLblUse;
            m_sfsLblUseNo = sfsLblUseNo;

            // The channel number becomes the unique-id text, for example no 3 gives "3".
            SetUniqID( no.ToString() );
        }
    }
    /// <summary>
    /// Stores a from/to pair with a spacing value. The constructor does not check that from is at
    /// most to and does not call SetUniqID.
    /// </summary>
    [System.Serializable]
    public class ChannelSpace : Info
    {
        protected int m_from = 0;
        public int From { get { return m_from; } }

        protected int m_to = 0;
        public int To { get { return m_to; } }

        protected int m_space = 0;
        public int Space { get { return m_space; } }

        public ChannelSpace(Info parent, int from, int to, int space)
            : base( parent )
        {
            m_from = from;
            m_to = to;
            m_space = space;
        }
    }

}
