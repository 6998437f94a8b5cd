/*
 * Represents a fixed, non-collapsible diagram component whose look, ports and copy rules all come
 * from a database entry found through its model, component name and optional channel. DatabaseInfo
 * resolves that entry again on every access, and the Create methods, CanCopy, the context menu and
 * double-click each read it through that property. The Create methods return a plain icon, an
 * unstyled label or null ports when no entry is found, so the identifying fields must be set,
 * through the constructor or the six-argument Initialize, before they run. Font changes keep a
 * point-size font alongside the pixel font used for drawing and can notify the connector.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Database;
using Designer.UI;
using Designer.Diagram;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    [Serializable]
    class ComponentNode : DesignerNode, IMonitorParameter
    {
        #region members
        private string m_modelName = string.Empty;
        private string m_categoryName = string.Empty;
        private string m_componentName = string.Empty;
        private string m_defaultLabel = string.Empty;
        /// <summary>
        /// Empty means the component has no channel; otherwise it must parse as an integer, or
        /// DatabaseInfo yields null.
        /// </summary>
        private string m_channel = string.Empty;
        /// <summary>
        /// Addresses of parameters to monitor; the setter stores the list it is given, replacing
        /// the whole list rather than merging into it.
        /// </summary>
        private List<string> m_monitorPrms = new List<string>();
        #endregion

        #region properties
        public override bool IsSelfContained
        {
            get { return true; }
        }

        public override bool IsTopObject
        {
            get { return true; }
        }

        public string ModelName
        {
            get { return m_modelName; }
        }

        public string ComponentName
        {
            get { return m_componentName; }
        }

        public string CategoryName
        {
            get { return m_categoryName; }
        }

        public string ComponentLabel
        {
            get
            {
                // A node whose label has not been created yet reports an empty label rather than
                // null.
                if (this.TopLabel == null) { return string.Empty; }
                return this.TopLabel.Text;
            }
        }

        public string Channel
        {
            get { return m_channel; }
        }

        public override DBObject DatabaseInfo
        {
            // Resolves the entry in three steps: the model name gives a series, the series gives
            // the device entry stored under "Device:" plus the series, and the device looks up the
            // component under series + ":Component:" + ComponentName. For series S and component
            // Gain the key is "S:Component:Gain"; channel "" uses the channel-less lookup, channel
            // "3" passes 3, and channel "x3" fails the parse and returns null.
            get
            {
                string series = string.Empty;
                if (DevDescReaderInstance.instance().GetDevDescForSeries(ref series, this.ModelName) == false)
                {
                    return null;
                }
                DBDevice db = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + series) as DBDevice;
                if (db == null) { return null; }

                string dbkey = series + ":Component:" + this.ComponentName;
                if (m_channel == string.Empty)
                {
                    return db.GetComponent(this.ModelName, dbkey);
                }
                int ch = 0;
                if (int.TryParse(m_channel, out ch) == false) { return null; }
                return db.GetComponent(this.ModelName, dbkey, ch);
            }
        }

        public List<MemoryInfo> Memories
        {
            // Null when DatabaseInfo is missing or is not a DBComponent.
            get
            {
                DBComponent db = this.DatabaseInfo as DBComponent;
                if (db == null) { return null; }
                return db.Memories;
            }
        }

        public List<string> MonitorParameters
        {
            get { return m_monitorPrms; }
            set { m_monitorPrms = value; }
        }
        #endregion 

        #region public methods
        /// <summary>
        /// Leaves every identifying field empty, so the six-argument Initialize has to fill them
        /// before the node can find its database entry.
        /// </summary>
        public ComponentNode() : base()
        {
        }

        public ComponentNode(
            string model,
            string category,
            string component,
            string label,
            string channel)
            : base()
        {
            m_modelName = model;
            m_categoryName = category;
            m_componentName = component;
            m_defaultLabel = label;
            m_channel = channel;
        }

        public override void Initialize(string uid)
        {
            // Base initialization runs first, then the top label text is overwritten with the
            // default label so the label given to the constructor or Initialize wins.
            base.Initialize(uid);
            if (this.TopLabel != null)
            {
                this.TopLabel.Text = m_defaultLabel;
            }
        }

        public void Initialize(
            string uid,
            string model,
            string category,
            string component,
            string label,
            string channel
            )
        {
            // Loading stays true while the fields are replaced and the node is initialized, and is
            // reset only after Initialize(uid) returns.
            this.Loading = true;
            // The fields are assigned before Initialize(uid) so anything it reaches through
            // DatabaseInfo sees the new model, component and channel rather than the old ones.
            m_modelName = model;
            m_categoryName = category;
            m_componentName = component;
            m_defaultLabel = label;
            m_channel = channel;
            this.Initialize(uid);
            this.Loading = false;
        }

        public override string GetObjectName()
        { 
            return ComponentName;
        }

        /// <summary>
        /// Component nodes never collapse: the setter discards its value, and Collapse and Expand
        /// below do nothing.
        /// </summary>
        public override bool Collapsible
        {
            get { return false; }
            set { }
        }

        public override bool IsExpanded
        {
            get { return false; }
        }

        public override void Collapse()
        {
            return;
        }

        public override void Expand()
        {
            return;
        }
        #endregion

        #region create attributes
        protected override GoObject CreateIcon()
        {
            // Without a database entry the plain rectangle is returned with its default size and
            // colors.
            DesignerRectangle icon = new DesignerRectangle();
            DBComponent db = this.DatabaseInfo as DBComponent;
            if (db != null)
            {
                icon.Size = new SizeF(db.Width,db.Height);
                GoBrushStyle brushStyle;
                // The stored brush style is matched by enum name; an unknown name keeps the
                // rectangle's default style while the colors are still applied.
                if (Enum.TryParse<GoBrushStyle>(db.BrushStyle, out brushStyle))
                {
                    icon.BrushStyle = brushStyle;
                }
                icon.BrushColor = db.BackColor;
                icon.BrushForeColor = db.ForeColor;
                icon.PenColor = db.BorderColor;
            }
            return icon;
        }

        protected override DesignerText CreateTopLabel()
        {
            LabelText text = new LabelText();
            DBComponent db = this.DatabaseInfo as DBComponent;
            if (db != null)
            {
                // Each database font flag adds its own style bit, so bold and italic both set give
                // Bold | Italic.
                FontStyle style = FontStyle.Regular;
                if (db.FontBold)
                {
                    style |= FontStyle.Bold;
                }
                if (db.FontItalic)
                {
                    style |= FontStyle.Italic;
                }
                if (db.FontStrikeout)
                {
                    style |= FontStyle.Strikeout;
                }
                if (db.FontUnderline)
                {
                    style |= FontStyle.Underline;
                }
                // The font is built in points with the unit, character set and vertical flag of
                // the default label font, then converted to a pixel font for drawing; the point
                // font is kept on the label so SetFont can start from it.
                Font ptFont = new Font(
                    db.FontName,
                    db.FontSize,
                    style,
                    DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                    DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                    DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont
                );
                Font pixFont;
                FontConvertion.ConvertUnitPt2Pix(ptFont, out pixFont);

                text.PointFont = ptFont;
                text.Font = pixFont;
                text.TextColor = db.FontColor;
            }
            return text;
        }

        /// <summary>
        /// Public entry point that builds a fresh label the same way as the top label, styled from
        /// the database entry.
        /// </summary>
        public virtual DesignerText CreateComponentLabel()
        {
            return CreateTopLabel();
        }

        protected override CollapsibleHandle CreateCollapsibleButton()
        {
            // No collapse button is created, in line with the fixed Collapsible value.
            return null;
        }

        protected override List<DesignerPort> CreateLeftPorts()
        {
            // Left and right ports come from the entry's port lists; top and bottom sides never
            // get ports, and without an entry every side returns null.
            DBComponent db = this.DatabaseInfo as DBComponent;
            if (db != null)
            {
                return CreatePorts(db.LeftPorts);
            }
            return null;
        }

        protected override List<DesignerPort> CreateRightPorts()
        {
            DBComponent db = this.DatabaseInfo as DBComponent;
            if (db != null)
            {
                return CreatePorts(db.RightPorts);
            }
            return null;
        }

        protected override List<DesignerPort> CreateTopPorts()
        {
            return null;
        }

        protected override List<DesignerPort> CreateBottomPorts()
        {
            return null;
        }

        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
        {
            List<DesignerPort> ports = new List<DesignerPort>();
            // Null entries are skipped and ports that SetPort rejects are dropped, so the result
            // can be shorter than the source list while each kept port still carries its own No.
            foreach (var dbPortInfo in dbPorts)
            {
                if (dbPortInfo != null)
                {
                    Port port = new Port();
                    if (port != null && SetPort(port, dbPortInfo, true))
                    {
                        ports.Add(port);
                    }
                }
            }
            return ports;
        }

        /// <summary>
        /// Copies layout from the database port info onto a port, and returns false before changing
        /// anything when the port is null or its own database entry is not a DBPort.
        /// </summary>
        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew = false)
        {
            if (port == null) { return false; }
            DBPort dbPort = port.DatabaseInfo as DBPort;
            if (dbPort == null) { return false; }

            port.No = dbPortInfo.No;

            port.ObjectDispMode = "fixed";
            port.Type = dbPort.Type;
            // The label parameter address is added only once, so calling SetPort again on the same
            // port does not duplicate it.
            if (port.MonitorParameters.Contains(dbPortInfo.LabelPrmAddress) == false)
            {
                port.MonitorParameters.Add(dbPortInfo.LabelPrmAddress);
            }

            port.Size = new SizeF(dbPort.Width, dbPort.Height);
            // Name, color and label color are applied only for new ports; with isNew false those
            // values on the port are left as they are, while number, type and size are still
            // refreshed.
            if (isNew)
            {
                port.SetName(dbPortInfo.Name);
                port.SetColor(dbPort.BackColor);
                port.Label.TextColor = dbPort.FontColor;
            }
            return true;
        }
        #endregion

        #region overrides
        public override void LayoutChildren(GoObject childchanged)
        {
            // Base layout runs first so the top label is placed against the final positions of the
            // other children.
            base.LayoutChildren(childchanged);
            LayoutTopLabel();
        }

        public override bool SetFont(List<Dictionary<String, Object>> vals, bool notify)
        {
            // Only the first dictionary of values is used; an empty or null list, a label that is
            // not a LabelText, or values that fail conversion all return false without changing
            // the font.
            if (vals == null || vals.Count <= 0) { return false; }
            var dic = vals[0];

            LabelText text = this.TopLabel as LabelText;
            if (text == null) { return false; }
            Font curFont = text.PointFont;
            Font ptFont;
            if (FontConvertion.ConvertFromCommandValue(dic, out ptFont, curFont) == false)
            {
                return false;
            }
            Font pixFont;
            FontConvertion.ConvertUnitPt2Pix(ptFont, out pixFont);

            // Both fonts are replaced together so the stored point font and the drawn pixel font
            // stay in step.
            text.PointFont = ptFont;
            text.Font = pixFont;

            //notify
            var list = new List<Dictionary<String, Object>>();
            Dictionary<string, object> properties = new Dictionary<string, object>();
            // The notification goes out only when notify is set and both the font values and the
            // notify key can be read; the method still returns true once the font has changed,
            // even if nothing is sent.
            bool result = GetFontValue(ref properties);
            if (notify)
            {
                if (result)
                {
                    list.Add(properties);
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_font", key, list);
                    }
                }
            }
            return true;
        }

        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            return base.GetNotifyKey(ref key);
        }

        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            // Reports success without adding anything to vals.
            return true;
        }

        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerDrawView dview = view as DesignerDrawView;
            // No menu is shown outside a DesignerDrawView or when the component has no database
            // entry.
            if (dview == null) { return null; }

            DesignerContextMenu menu = new DesignerContextMenu(view);
            if (menu == null) { return null; }

            menu.Tag = this;
            menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            DBComponent db = this.DatabaseInfo as DBComponent;
            if (db == null) { return null; }

            // 
            // open component editor
            //
            var editor = new ToolStripMenuItem(
                 "Open Component Editor", null, dview.OnClickOpenEditor);
            // The editor item is still listed but disabled when the entry defines no editor.
            editor.Enabled = (db.Editor != null) ? true : false;
            menu.Items.Add(editor);

            // 
            // separetor
            //
            menu.Items.Add(new ToolStripSeparator());

            //
            // Copy
            //
            var img1 = SvgReaderInstance.instance().FromSVGIcon(
                "copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            var itemCopy = new ToolStripMenuItem("Copy", img1, dview.OnClickCopy);
            // Copy and Paste Parameters are enabled from the view's own checks at the time the
            // menu is built.
            itemCopy.Enabled = dview.CanCopy();
            itemCopy.ShortcutKeyDisplayString = "Ctrl+C";
            menu.Items.Add(itemCopy);

            //
            // Paste Parameters
            //
            var itemPaste = new ToolStripMenuItem("Paste Parameters", null, dview.OnClickPasteParameters);
            itemPaste.Enabled = dview.CanPasteParameters();
            itemPaste.ShortcutKeyDisplayString = "Shift+V";
            menu.Items.Add(itemPaste);

            return menu;
        }
        #endregion

        #region event handler
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            DesignerDrawView dview = view as DesignerDrawView;
            if (dview == null) { return false; }
            DBComponent db = this.DatabaseInfo as DBComponent;
            if (db == null) { return false; }
            // Components without an editor open a dialog instead; the base handler still runs
            // afterwards and its result is returned.
            if (db.Editor == null)
            {
                dview.OpenDialog();
            }
            else
            {
                dview.OpenEditor();
            }
            return base.OnDoubleClick(evt, view);
        }

        public override bool CanCopy()
        {
            // Copy needs three things in turn: the base allows it, the node is not inside a
            // ComponentGroup in CptMode, and at least one memory lists "copy" among its uses.
            bool ret = base.CanCopy();
            if (ret)
            {
                ComponentGroup group = this.Parent as ComponentGroup;
                if (group != null && group.CptMode)
                {
                    ret = false;
                }
            }
            if (ret)
            {
                // Memories is null when there is no database entry, and copy is then refused.
                List<MemoryInfo> memories = this.Memories;
                // An empty memory list refuses copy; otherwise the first memory whose Uses
                // contains "copy" allows it, so memories using read and copy give true while a
                // single memory using only read gives false.
                if (memories != null && 0 < memories.Count)
                {
                    ret = false;
                    foreach (var item in memories)
                    {
                        if (item.Uses.Contains("copy"))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        public override bool CanPasteParameters()
        {
            // Pasting parameters follows exactly the same rule as copying.
            return this.CanCopy();
        }
        #endregion
    }
}
