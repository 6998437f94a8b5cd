/*
 * Supplies the property grid with a tab whose property list wraps each stock descriptor, adds
 * localized help text and decides which properties may be edited. GetProperties asks an internal
 * PropertiesTab for the default descriptors and wraps each one in a CustomDesc. setDescription
 * then assigns resource text by component type and property name. The tab caches both the wrapped
 * collection and a name-to-descriptor map per component, and updateStatus uses that map to set
 * each descriptor's read-only flag from the system and application state, and for links from the
 * link's own settings. LocalDB must be assigned before a diagram component is shown, because the
 * status methods read its SystemNo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using Core = Designer.Core;
using Properties = Designer.Properties;
using Utilities = Designer.Utilities;
using Designer.Utilities;
using Memory = Designer.Memory;

namespace Designer.Widget
{
    /// <summary>
    /// 自訂的PropertyGrid TabForm
    /// </summary>
    internal class CustomTab : PropertyTab
    {
        /// <summary>
        /// Produces the stock descriptor set that GetProperties wraps. Dispose disposes it and sets
        /// it to null, so GetProperties cannot run after disposal.
        /// </summary>
        private System.Windows.Forms.PropertyGridInternal.PropertiesTab PROPETIES_TAB_DEFAULT;
        /// <summary>
        /// Holds, per component, the wrapped collection last handed out. An entry is replaced on
        /// each GetProperties call for that component and is otherwise removed only by Dispose.
        /// </summary>
        private Dictionary<object, PropertyDescriptorCollection> m_dictPropDescs;
        /// <summary>
        /// Holds, per component, the same CustomDesc objects keyed by property name. The status
        /// methods use it to reach a property's descriptor by name and change its read-only flag in
        /// place.
        /// </summary>
        private Dictionary<object, Dictionary<string, CustomDesc>> m_dictCheck;

        /// <summary>
        /// Starts as Guid.Empty and is set through propertyGrid.CurrentDeviceChanged.
        /// </summary>
        private Guid m_currentDevice = Guid.Empty;
        public Guid CurrentDevice
        {
            get { return m_currentDevice; }
            set { m_currentDevice = value; }
        }

        /// <summary>
        /// Handed to every CustomDesc built afterwards and read by each updateStatus method. A
        /// descriptor keeps the database it was built with even if this is reassigned later.
        /// </summary>
        private Memory.LocalDatabase m_localDB;
        public Memory.LocalDatabase LocalDB
        {
            get { return m_localDB; }
            set { m_localDB = value; }
        }

        /// <summary>
        /// Makes Dispose run its body once; any later call returns at once.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// 建構函式
        /// </summary>
        public CustomTab()
        {
            // The inner tab is created once and reused for every component, so each GetProperties
            // call only wraps what it returns.
            PROPETIES_TAB_DEFAULT = new System.Windows.Forms.PropertyGridInternal.PropertiesTab();
            m_dictPropDescs = new Dictionary<object, PropertyDescriptorCollection>();
            m_dictCheck = new Dictionary<object, Dictionary<string, CustomDesc>>();
        }
        /// <summary>
        /// 解構函式
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed) { return; }
            if (disposing)
            {
                if (PROPETIES_TAB_DEFAULT != null)
                {
                    PROPETIES_TAB_DEFAULT.Dispose();
                    PROPETIES_TAB_DEFAULT = null;
                }
                // The database is only dropped, not disposed, because it is assigned from outside
                // through LocalDB.
                if (m_localDB != null) { m_localDB = null; }
                // Clearing both caches releases the references they hold to components and
                // descriptors.
                m_dictPropDescs.Clear();
                m_dictCheck.Clear();
                GC.SuppressFinalize(this);
            }
            // The base Dispose runs on both the disposing and the finalizer path, while the
            // managed cleanup above runs only when disposing is true.
            base.Dispose(disposing);
            m_disposed = true;
        }
        /// <summary>
        /// Tab名稱
        /// </summary>
        public override string TabName
        {
            get { return "CustomPropertyTab"; }
        }
        /// <summary>
        /// Tab圖示
        /// </summary>
        public override System.Drawing.Bitmap Bitmap
        {
            // A new blank 16x16 bitmap is created on every read, so the tab button shows no
            // picture.
            get { return new Bitmap(16, 16); }
        }
        /// <summary>
        /// 取得屬性表
        /// </summary>
        /// <param name="component"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attribute)
        {
            // Passes a null context, so both overloads build the list through the same path.
            return GetProperties(null, component, attribute);
        }
        /// <summary>
        /// 取得屬性表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="component"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attribute)
        {
            // dc only ever receives the result of updateStatus.
            PropertyDescriptorCollection dc = null;
            // 該component是否已經被建過屬性表?
            // 移除重複的component
            if (m_dictPropDescs.ContainsKey(component)) { m_dictPropDescs.Remove(component); }
            // Both caches are cleared for this component first. The descriptors are therefore
            // rebuilt from scratch on every call, and the Add calls below cannot meet an existing
            // key.
            if (m_dictCheck.ContainsKey(component)) { m_dictCheck.Remove(component); }
            // Passing null yields an empty collection, which is then filled with wrappers in the
            // order the stock tab returns them.
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
            Dictionary<string, CustomDesc> dictDesc = new Dictionary<string, CustomDesc>();
            // The stock descriptors honour the attribute filter passed in, so the wrapped set has
            // the same members and order the default tab would show.
            PropertyDescriptorCollection propCol = PROPETIES_TAB_DEFAULT.GetProperties(context, component, attribute);
            CustomDesc cdc;
            foreach (PropertyDescriptor pd in propCol)
            {
                // Each wrapper starts editable with the wrapped description. setDescription may
                // replace the text, and updateStatus later sets the read-only flag.
                cdc = new CustomDesc(pd, m_localDB);
                setDescription(cdc, component);
                pdc.Add(cdc);
                // Dictionary.Add throws ArgumentException if two descriptors in the set share a
                // name, so the map relies on unique property names.
                dictDesc.Add(pd.Name, cdc);
            }
            m_dictPropDescs.Add(component, pdc);
            m_dictCheck.Add(component, dictDesc);
            // Both caches were filled just above, so the guards in updateStatus pass; it returns
            // pdc after adjusting the flags.
            dc = updateStatus(component);
            return dc;
        }
        /// <summary>
        /// 設定屬性說明文字
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool setDescription(CustomDesc desc, object component)
        {
            // Returns false only for a null descriptor or component. A result of true does not
            // mean that a description was assigned.
            if (null == desc) { return false; }
            if (null == component) { return false; }
            // The type tests run in order and the first match wins. A property whose name matches
            // none of the branches keeps the wrapped description, because m_description stays
            // empty.
            if (component is Core.DiagramLinkInfo)
            {
                Core.DiagramLinkInfo link = component as Core.DiagramLinkInfo;
                // Each test compares the descriptor's Name with Utility.GetPropName of a lambda
                // naming one property of the cast component. On a match, that resource string
                // becomes the description.
                if (desc.Name == Utility.GetPropName<System.Drawing.Color>(() => link.Color))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_COLOR;
                }
                else if (desc.Name == Utility.GetPropName<float>(() => link.Width))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_WIDTH;
                }
                else if (desc.Name == Utility.GetPropName<string>(() => link.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_LABEL;
                }
                else if (desc.Name == Utility.GetPropName<Font>(() => link.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_FONT;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => link.LabelColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_LABELCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Core.DiagramLinkInfo.Alignment>(() => link.TextAlignment))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_ALIGN;
                }
                else if (desc.Name == Utility.GetPropName<bool>(() => link.AutoBlockAvoidance))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_AUTOBLOCKAVOID;
                }
                else if (desc.Name == Utility.GetPropName<Core.DiagramLinkInfo.LineRouting>(() => link.LinkAdjustingStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_LINEROUTING;
                }
                else if (desc.Name == Utility.GetPropName<bool>(() => link.Orthogonal))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_ORTHOGONAL;
                }
                else if (desc.Name == Utility.GetPropName<Northwoods.Go.GoStrokeStyle>(() => link.OrthgonalLineStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_ORTHOGONALLINESTYLE;
                }
            }
            else if (component is Core.DiagramNodeInfo)
            {
                Core.DiagramNodeInfo node = component as Core.DiagramNodeInfo;
                // Within a type, the name tests form an else-if chain, so at most one resource
                // string is assigned per descriptor.
                if (desc.Name == Utility.GetPropName<int>(() => node.ID))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_ID;
                }
                else if (desc.Name == Utility.GetPropName<string>(() => node.Name))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_NAME;
                }
                else if (desc.Name == Utility.GetPropName<string>(() => node.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_LABEL;
                }
                else if (desc.Name == Utility.GetPropName<string>(() => node.Type))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TYPE;
                }
                else if (desc.Name == Utility.GetPropName<Font>(() => node.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FONT;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => node.TextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TEXTCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => node.BackgroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => node.ForegroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FORECOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => node.BorderColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_BORDERCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Northwoods.Go.GoBrushStyle>(() => node.BrushStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_BRUSHSTYLE;
                }
                else if (desc.Name == Utility.GetPropName<Point>(() => node.Location))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_LOCATION;
                }
                else if (desc.Name == Utility.GetPropName<Size>(() => node.Size))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_SIZE;
                }
            }
            else if (component is Core.DiagramViewInfo)
            {
                Core.DiagramViewInfo view = component as Core.DiagramViewInfo;
                // For a view only BackgroundColor gets its own text; every other view property
                // keeps the wrapped description.
                if (desc.Name == Utility.GetPropName<Color>(() => view.BackgroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_VIEW_COLOR;
                }
            }
            else if (component is Core.DiagramPortInfo)
            {
                Core.DiagramPortInfo port = component as Core.DiagramPortInfo;
                // For a port the Label property is given the terminal-name text, and LabelColor is
                // given the terminal-name colour text.
                if (desc.Name == Utility.GetPropName<string>(() => port.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TERMINAL_NAME;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => port.BackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TERMINAL_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => port.LabelColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TERMINAL_NAMECOLOR;
                }
            }
            else if (component is Core.DiagramTextNodeInfo)
            {
                Core.DiagramTextNodeInfo text = component as Core.DiagramTextNodeInfo;
                if (desc.Name == Utility.GetPropName<Color>(() => text.BackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => text.BorderColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_BORDERCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<float>(() => text.BorderWidth))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_BORDERWIDTH;
                }
                else if (desc.Name == Utility.GetPropName<Font>(() => text.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_FONT;
                }
                else if (desc.Name == Utility.GetPropName<Color>(() => text.FontColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_TEXTCOLOR;
                }
                else if (desc.Name == Utility.GetPropName<Memory.Text.HorizontalAlignment>(() => text.HoriAlign))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_HORIZONAL_ALIGNMENT;
                }
                else if (desc.Name == Utility.GetPropName<string>(() => text.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_TEXT;
                }
                else if (desc.Name == Utility.GetPropName<Point>(() => text.Location))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_LOCATION;
                }
                else if (desc.Name == Utility.GetPropName<Size>(() => text.Size))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_SIZE;
                }
                else if (desc.Name == Utility.GetPropName<Memory.Text.VerticalAlignment>(() => text.VerAlign))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_VERTICAL_ALIGNMENT;
                }
            }
            return true;
        }
        /// <summary>
        /// 依據component更新屬性狀態
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private PropertyDescriptorCollection updateStatus(object component)
        {
            // Returns null when nothing is cached for the component. When called from
            // GetProperties both entries always exist, so that path never gets null.
            if (m_dictCheck.Count == 0) { return null; }
            if (m_dictPropDescs.ContainsKey(component) == false) { return null; }
            if (m_dictCheck.ContainsKey(component) == false) { return null; }
            // The flag changes below act on the same CustomDesc objects that dc holds, so the
            // returned collection already reflects them.
            PropertyDescriptorCollection dc = m_dictPropDescs[component];
            // Components of other types keep the flags set by CustomDesc, where m_readOnly starts
            // as false, so every property of theirs that has a setter stays editable.
            if (component is Core.DiagramLinkInfo) { updateStatusLink(component); }
            else if (component is Core.DiagramNodeInfo) { updateStatusNode(component); }
            else if (component is Core.DiagramViewInfo) { updateStatusView(component); }
            else if (component is Core.DiagramTextNodeInfo) { updateStatusTextNode(component); }
            else if (component is Core.DiagramPortInfo) { updateStatusPort(component); }
            return dc;
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 更新Link的相關屬性是否可以設定
        /// </summary>
        /// <returns></returns>
        private bool updateStatusLink(object component)
        {
            // ret is never changed, so the method returns true in every case.
            bool ret = true;
            Dictionary<string, CustomDesc> dictDesc = m_dictCheck[component];
            // If either check is true, every link property is locked. LocalDB must not be null
            // here, or reading SystemNo throws.
            bool isOnlineSystem = Utility.isOnlineSystem(LocalDB.SystemNo);
            bool isShowSetup = Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application);
            if (isOnlineSystem || isShowSetup)
            {
                foreach(KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = true;
                }
            }
            else
            {
                // Outside those states every property is first made editable, and the dependent
                // ones below are then locked again as needed.
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = false;
                }
                Core.DiagramLinkInfo link = component as Core.DiagramLinkInfo;
                // Example: with Orthogonal true and routing not Automatic, OrthgonalLineStyle and
                // LinkAdjustingStyle stay editable and AutoBlockAvoidance becomes read-only. With
                // Orthogonal false and Automatic routing, the first two are locked but
                // AutoBlockAvoidance stays editable, because the two tests are independent.
                if (link.Orthogonal)
                {
                    // The indexer throws KeyNotFoundException if the attribute filter left one of
                    // these properties out of the map.
                    dictDesc[Utility.GetPropName<Northwoods.Go.GoStrokeStyle>(() => link.OrthgonalLineStyle)].setReadOnly = false;
                    dictDesc[Utility.GetPropName<Core.DiagramLinkInfo.LineRouting>(() => link.LinkAdjustingStyle)].setReadOnly = false;
                }
                else
                {
                    dictDesc[Utility.GetPropName<Northwoods.Go.GoStrokeStyle>(() => link.OrthgonalLineStyle)].setReadOnly = true;
                    dictDesc[Utility.GetPropName<Core.DiagramLinkInfo.LineRouting>(() => link.LinkAdjustingStyle)].setReadOnly = true;
                }

                // AutoBlockAvoidance is editable only while routing is Automatic, whatever the
                // value of Orthogonal.
                if (link.LinkAdjustingStyle == Core.DiagramLinkInfo.LineRouting.Automatic)
                {
                    dictDesc[Utility.GetPropName<bool>(() => link.AutoBlockAvoidance)].setReadOnly = false;
                }
                else
                {
                    dictDesc[Utility.GetPropName<bool>(() => link.AutoBlockAvoidance)].setReadOnly = true;
                }
            }
            return ret;
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 更新Node的相關屬性是否可以設定
        /// </summary>
        /// <returns></returns>
        private bool updateStatusNode(object component)
        {
            // Nodes have no dependent properties, so every property is locked or unlocked
            // together; ret stays true.
            bool ret = true;
            Dictionary<string, CustomDesc> dictDesc = m_dictCheck[component];
            bool isOnlineSystem = Utility.isOnlineSystem(LocalDB.SystemNo);
            bool isShowSetup = Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application);
            if (isOnlineSystem || isShowSetup)
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = false;
                }
            }
            return ret;
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 更新View的相關屬性是否可以設定
        /// </summary>
        /// <returns></returns>
        private bool updateStatusView(object component)
        {
            // Applies the same all-or-nothing rule as for nodes to a view's properties.
            bool ret = true;
            Dictionary<string, CustomDesc> dictDesc = m_dictCheck[component];
            bool isOnlineSystem = Utility.isOnlineSystem(LocalDB.SystemNo);
            bool isShowSetup = Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application);
            if (isOnlineSystem || isShowSetup)
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = false;
                }
            }
            return ret;
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 更新TextNode的相關屬性是否可以設定
        /// </summary>
        /// <returns></returns>
        private bool updateStatusTextNode(object component)
        {
            // Applies the same all-or-nothing rule to a text node's properties, with no dependency
            // between them.
            bool ret = true;
            Dictionary<string, CustomDesc> dictDesc = m_dictCheck[component];
            bool isOnlineSystem = Utility.isOnlineSystem(LocalDB.SystemNo);
            bool isShowSetup = Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application);
            if (isOnlineSystem || isShowSetup)
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = false;
                }
            }
            return ret;
        }
        //-----------------------------------------------------------------------//
        /// <summary>
        /// 更新Port的相關屬性是否可以設定
        /// </summary>
        /// <returns></returns>
        private bool updateStatusPort(object component)
        {
            // Applies the same all-or-nothing rule to a port's properties; the method always
            // returns true.
            bool ret = true;
            Dictionary<string, CustomDesc> dictDesc = m_dictCheck[component];
            bool isOnlineSystem = Utility.isOnlineSystem(LocalDB.SystemNo);
            bool isShowSetup = Utility.isShowSetup(Memory.GlobalDatabaseInstance.instance().Application);
            if (isOnlineSystem || isShowSetup)
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> pair in dictDesc)
                {
                    pair.Value.setReadOnly = false;
                }
            }
            return ret;
        }
    }
    //-------------------------------------------------------------------------//
    //-------------------------------------------------------------------------//
    /// <summary>
    /// 自訂PropertyDescriptor：以覆寫Description
    /// </summary>
    internal class CustomDesc : PropertyDescriptor
    {
        /// <summary>
        /// Value access, reset, serialization and type queries are all forwarded to this
        /// descriptor; only Description and IsReadOnly differ from it.
        /// </summary>
        private PropertyDescriptor m_innerDesc;
        /// <summary>
        /// Starts false, so a new wrapper adds no locking until updateStatus sets it.
        /// </summary>
        private bool m_readOnly;
        /// <summary>
        /// An empty string means no override, so Description falls back to the wrapped descriptor.
        /// </summary>
        private string m_description = "";

        private Memory.LocalDatabase m_localDB;
        public Memory.LocalDatabase LocalDB
        {
            get { return m_localDB; }
        }

        /// <summary>
        /// base(d) copies the wrapped descriptor's name and attributes, so Name matches the key
        /// used in CustomTab's map.
        /// </summary>
        public CustomDesc(PropertyDescriptor d, Memory.LocalDatabase localDB) : base(d) 
        {
            m_innerDesc = d;
            m_localDB = localDB;
        }
        public override string Description
        {
            get 
            {
                // Setting SetDescription back to an empty string restores the wrapped description.
                if (m_description == "")
                {
                    return m_innerDesc.Description;
                }
                else
                {
                    return m_description;
                }
            }
        }
        /// <summary>
        /// Write-only, and the only way to set the override text.
        /// </summary>
        public string SetDescription
        {
            set { m_description = value; }
        }
        public override bool CanResetValue(object component)
        {
            return m_innerDesc.CanResetValue(component);
        }
        public override Type ComponentType
        {
            get { return m_innerDesc.ComponentType; }
        }
        public override object GetValue(object component)
        {
            return m_innerDesc.GetValue(component);
        }
        /// <summary>
        /// Comes from the setReadOnly flag or from the wrapped descriptor. A property that is
        /// read-only underneath always shows as read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return m_readOnly || m_innerDesc.IsReadOnly;
            }
        }
        /// <summary>
        /// Write-only. True locks the property in the grid; false leaves the wrapped descriptor's
        /// own read-only state in charge.
        /// </summary>
        public bool setReadOnly
        {
            set { m_readOnly = value; }
        }
        public override Type PropertyType
        {
            get { return m_innerDesc.PropertyType; }
        }
        public override void ResetValue(object component)
        {
            m_innerDesc.ResetValue(component);
        }
        public override void SetValue(object component, object value)
        {
            // The flag is not checked here. The grid uses IsReadOnly to block edits, but a direct
            // call still reaches the wrapped descriptor.
            m_innerDesc.SetValue(component, value);
        }
        public override bool ShouldSerializeValue(object component)
        {
            return m_innerDesc.ShouldSerializeValue(component);
        }
    }
}//Designer.Widget
