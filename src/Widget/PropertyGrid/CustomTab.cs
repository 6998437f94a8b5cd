/*
 * Supplies a PropertyGrid tab that takes a diagram element's ordinary property list, wraps each
 * property in a CustomDesc carrying a localized help text, and marks each wrapper read-only or
 * editable from the current diagram state. GetProperties drives the flow: it asks the stock
 * PropertiesTab for the raw descriptors, passes each wrapper through setDescription, caches the
 * collection and a name-to-wrapper map per component, and then calls updateStatus, which picks a
 * per-type rule method. Both caches hold the same CustomDesc objects, so the rule methods change
 * the returned collection by editing wrappers looked up through the name map. LocalDB and
 * CurrentDevice must be set before properties are requested for the handled types, because the
 * rules query that database and the controller view for that ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.PropertyGridInternal;
using Northwoods.Go;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Designer.Properties;

namespace Designer.Widget.PropertyGrid
{
    /// <summary>
    /// Custom Property Tab class of PropertyGrid control.
    /// </summary>
    public class CustomTab : PropertyTab
    {
        #region Private Attribute

        /// <summary>
        /// For "Properties" tab of PropertyGrid control. 
        /// </summary>
        private PropertiesTab PROPETIES_TAB_DEFAULT;

        /// <summary>
        /// Store the property collection related to the target object of PropertyGrid control.
        /// </summary>
        private Dictionary<Object, PropertyDescriptorCollection> m_dictPropDescs;

        /// <summary>
        /// Store the property description collection of the target object of PropertyGrid control.
        /// </summary>
        private Dictionary<Object, Dictionary<string, CustomDesc>> m_dictCheck;

        /// <summary>
        /// Stores the current Diagram ID.
        /// </summary>
        private Guid m_currentDevice = Guid.Empty;

        /// <summary>
        /// To accees DB information.
        /// </summary>
        private LocalDatabase m_localDB;

        /// <summary>
        /// Whether this tab has already been disposed.
        /// </summary>
        private bool m_disposed;

        #endregion

        /// <summary>
        /// Current DiagramId is accessed.
        /// </summary>
        public Guid CurrentDevice
        {
            // Every rule method passes this ID to GetControllerDiagramView, so it has to identify
            // the diagram whose selection the grid is showing; otherwise the locks follow another
            // diagram's selection.
            get { return m_currentDevice; }
            // Assigning a new ID has no immediate effect; wrappers change only on the next
            // GetProperties call, when the rules run again.
            set { m_currentDevice = value; }
        }

        /// <summary>
        /// Local DB environment is accessed.
        /// </summary>
        public LocalDatabase LocalDB
        {
            // The rule methods read this reference for the online check and the view lookup, and
            // GetProperties hands it to each new CustomDesc, so wrappers built earlier received
            // whatever reference was current when they were created.
            get { return m_localDB; }
            // Must be assigned before GetProperties is called for any of the handled diagram
            // types, because their rule methods call into it without a null test.
            set { m_localDB = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CustomTab()
        {
            // The stock properties tab supplies the raw descriptors that GetProperties wraps;
            // Dispose releases it.
            PROPETIES_TAB_DEFAULT = new PropertiesTab();
            // Both caches are keyed by the component object itself, so lookups follow that
            // object's Equals and GetHashCode.
            m_dictPropDescs = new Dictionary<object, PropertyDescriptorCollection>();
            // Maps each component to its property names and their wrappers, letting the rule
            // methods reach a row by name instead of scanning the collection.
            m_dictCheck = new Dictionary<object, Dictionary<string, CustomDesc>>();
        }

        #region override function

        /// <summary>
        /// DISPOSE
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here, so the inner tab is not disposed twice and the
            // base class is not asked to dispose again through this path.
            if (m_disposed)
            {
                return;
            }

            // Managed clean-up happens only for an explicit dispose; a call with disposing false
            // goes straight to the base class and leaves the caches and inner tab as they are.
            if (disposing == true)
            {
                if (PROPETIES_TAB_DEFAULT != null)
                {
                    // Disposing and then nulling the inner tab means the null test above skips it
                    // if this branch is ever reached again.
                    PROPETIES_TAB_DEFAULT.Dispose();
                    PROPETIES_TAB_DEFAULT = null;
                }

                if (m_localDB != null)
                {
                    // Only the reference is dropped; this method does not dispose the database
                    // object.
                    m_localDB = null;
                }

                // Clearing the caches releases the wrappers and the component objects held as
                // keys.
                m_dictPropDescs.Clear();
                m_dictCheck.Clear();

                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
            // The flag is set after the base call, so it marks the end of the whole sequence,
            // including the finalizer path.
            m_disposed = true;
        }


        /// <summary>
        /// Return the tab name. This is used as the label of the tab button.
        /// </summary>
        public override string TabName
        {
            get
            {
                // The PropertyGrid uses this fixed text as the tab's name.
                return "CustomPropertyTab";
            }
        }

        /// <summary>
        /// Unused icon.
        /// </summary>
        public override Bitmap Bitmap
        {
            get
            {
                // A new blank 16 by 16 bitmap is built on every read, so each caller receives its
                // own object.
                return new Bitmap(16, 16); 
            }
        }

        /// <summary>
        /// Returns the properties of components used on the properties tab.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attribute)
        {
            // Passing a null context makes both overloads share one path and one cache, so the
            // rows and flags are the same whichever overload the grid calls.
            return GetProperties(null, component, attribute);
        }

        /// <summary>
        /// Returns PropertyDescriptorCollection of the component implementing IComponent passed as the second parameter
        /// </summary>
        /// <param name="context"></param>
        /// <param name="component"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attribute)
        {
            PropertyDescriptorCollection ret = null;

            // Any earlier entry for this component is dropped first so the fresh wrappers below
            // replace it; Dictionary.Add would throw if the key were still present. The component
            // must not be null, since Dictionary rejects null keys.
            if (m_dictPropDescs.ContainsKey(component))
            {
                m_dictPropDescs.Remove(component);
            }
            if (m_dictCheck.ContainsKey(component))
            {
                m_dictCheck.Remove(component);
            }

            // Created as a writable, initially empty collection so wrappers can be added one at a
            // time in the loop.
            PropertyDescriptorCollection propDescs = new PropertyDescriptorCollection(null, false);
            Dictionary<string, CustomDesc> dictCheck = new Dictionary<string, CustomDesc>();

            // The stock tab returns the component's properties filtered by the given attributes;
            // only those become rows and entries in the name map.
            PropertyDescriptorCollection tmpDesc = PROPETIES_TAB_DEFAULT.GetProperties(context, component, attribute);
            
            foreach (PropertyDescriptor propDesc in tmpDesc)
            {
                // Each raw descriptor is wrapped, and the wrapper receives the database reference
                // current at this moment.
                CustomDesc cDesc = new CustomDesc(propDesc, m_localDB);

                // The help text is set before the wrapper is stored; a property that no branch in
                // setDescription recognizes keeps whatever description the wrapper already has.
                setDescription(cDesc, component);

                      // The same wrapper object goes into both the returned collection and the
                      // name map, which is what lets the rule methods change the grid's rows by
                      // name.
                      propDescs.Add(cDesc);

                // Keys are the raw property names, so a name repeated in the stock tab's list
                // would make Add throw; the list is expected to hold each name once.
                dictCheck.Add(propDesc.Name, cDesc);
            }

            // Both views of the wrappers are cached before updateStatus runs, since it reads them
            // back from these dictionaries rather than taking them as arguments.
            m_dictPropDescs.Add(component, propDescs);
            m_dictCheck.Add(component, dictCheck);

            // With both entries just added, every guard in updateStatus passes and it returns
            // propDescs itself, after setting read-only flags when the component is one of the
            // recognized types.
            ret = updateStatus(component);

            return ret;
        }

        /// <summary>
        /// Set Description to Property Grid.
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool setDescription(CustomDesc desc, object component)
        {
            // Returns false only for a null wrapper or component; every other call returns true,
            // whether or not a description was assigned.
            if (desc == null)
            {
                return false;
            }

            if (component == null)
            {
                return false;
            }

            // The first type test that matches decides which table of names is used; if one of
            // these types derived from a type tested earlier, its own branch would not be reached.
            if (component is DiagramLinkInfo)
            {
                DiagramLinkInfo info = component as DiagramLinkInfo;

                // Each branch compares the descriptor's name with the name Utility.GetPropName
                // returns for a member of info; the first equal name picks the resource string,
                // and at most one description is set per call.
                if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_COLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.WireWidth))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_WIDTH;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_LABEL;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_FONT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_LABELCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.TextAlignment))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_ALIGN;
                }
                else if (desc.Name == Utility.GetPropName(() => info.AutoBlockAvoidance))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_AUTOBLOCKAVOID;
                }
                else if (desc.Name == Utility.GetPropName(() => info.LinkAdjustingStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_LINEROUTING;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Orthogonal))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_ORTHOGONAL;
                }
                else if (desc.Name == Utility.GetPropName(() => info.OrthgonalLineStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_LINK_ORTHOGONALLINESTYLE;
                }
            }
            else if (component is DiagramNodeInfo)
            {
                DiagramNodeInfo info = component as DiagramNodeInfo;

                // Plain node rows get the PROPGRID_NODE resource strings; names not listed in this
                // chain are left unchanged.
                if (desc.Name == Utility.GetPropName(() => info.ID))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_ID;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Name))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_NAME;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_LABEL;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Type))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TYPE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FONT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TEXTCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayForegroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FORECOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBorderColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_BORDERCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.BrushStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_BRUSHSTYLE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Location))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_LOCATION;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Size))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_SIZE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.FromEndSegmentLengthStep))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FROMENDSEGMENTLENGTHSTEP;
                }
                else if (desc.Name == Utility.GetPropName(() => info.ToEndSegmentLengthStep))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TOENDSEGMENTLENGTHSTEP;
                }
            }
            else if (component is DiagramViewInfo)
            {
                DiagramViewInfo info = component as DiagramViewInfo;

                // Only the view's BackgroundColor row receives a description; the view's other
                // rows keep their existing text.
                if (desc.Name == Utility.GetPropName(() => info.BackgroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_VIEW_COLOR;
                }
            }
            else if (component is DiagramPortInfo)
            {
                DiagramPortInfo info = component as DiagramPortInfo;

                // Port rows use the terminal resource strings for the label and both colours.
                if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TERMINAL_NAME;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TERMINAL_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TERMINAL_NAMECOLOR;
                }
            }
            else if (component is DiagramTextNodeInfo)
            {
                DiagramTextNodeInfo info = component as DiagramTextNodeInfo;

                // Text node rows, including both alignment rows and the border width, use the
                // PROPGRID_TEXT resource strings.
                if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBorderColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_BORDERCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.BorderWidth))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_BORDERWIDTH;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_FONT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_TEXTCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.HoriAlign))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_HORIZONAL_ALIGNMENT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_TEXT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Location))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_LOCATION;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Size))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_SIZE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.VerAlign))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_TEXT_VERTICAL_ALIGNMENT;
                }
            }
            else if (component is DiagramUserBlockNodeInfo)
            {
                DiagramUserBlockNodeInfo info = component as DiagramUserBlockNodeInfo;

                if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    // User block rows use their own PROPGRID_UNODE strings for everything except
                    // the segment-length steps further down.
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_LABEL;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Type))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_TYPE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.LockMode))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_LOCKMODE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_FONT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_TEXTCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayForegroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_FORECOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBorderColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_BORDERCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.BrushStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_BRUSHSTYLE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Location))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_LOCATION;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Size))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_UNODE_SIZE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.FromEndSegmentLengthStep))
                {
                    // The two segment-length steps reuse the plain node resource strings here, so
                    // editing those two texts changes them for every node kind that lists them.
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FROMENDSEGMENTLENGTHSTEP;
                }
                else if (desc.Name == Utility.GetPropName(() => info.ToEndSegmentLengthStep))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TOENDSEGMENTLENGTHSTEP;
                }
            }
            else if (component is DiagramIOBlockNodeInfo)
            {
                DiagramIOBlockNodeInfo info = component as DiagramIOBlockNodeInfo;

                if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    // IO block rows use the PROPGRID_IONODE strings; as with user blocks, the
                    // segment-length steps fall back to the node strings.
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_LABEL;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Font))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_FONT;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_TEXTCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_BACKCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayForegroundColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_FORECOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBorderColor))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_BORDERCOLOR;
                }
                else if (desc.Name == Utility.GetPropName(() => info.BrushStyle))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_BRUSHSTYLE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Location))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_LOCATION;
                }
                else if (desc.Name == Utility.GetPropName(() => info.Size))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_IONODE_SIZE;
                }
                else if (desc.Name == Utility.GetPropName(() => info.FromEndSegmentLengthStep))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FROMENDSEGMENTLENGTHSTEP;
                }
                else if (desc.Name == Utility.GetPropName(() => info.ToEndSegmentLengthStep))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TOENDSEGMENTLENGTHSTEP;
                }
            }
            else if (component is DiagramSnakeNodeInfo)
            {
                DiagramSnakeNodeInfo info = component as DiagramSnakeNodeInfo;

                string snakeName;
                // The Snake name selects the word inserted into the shared format strings:
                // "SnakeInput" selects the transmitter text and any other name, including
                // "SnakeOutput", the receiver text. info.Node.Snake is read directly, so this
                // branch expects a node and its Snake to exist.
                if (info.Node.Snake.Name == "SnakeInput")
                {
                    snakeName = Properties.Resources.PROPGRID_STRFORMAT_NAME_TRANSMITTER;
                }
                else
                {
                    snakeName = Properties.Resources.PROPGRID_STRFORMAT_NAME_RECEIVER;
                }

                if (desc.Name == Utility.GetPropName(() => info.Label))
                {
                    // For a Label row on an input snake, PROPGRID_LABEL is formatted with the
                    // transmitter text as its argument; the same row on any other snake gets the
                    // receiver text instead.
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_LABEL, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.Type))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_TYPE, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayForegroundColor))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_FORECOLOR, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBackColor))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_BACKCOLOR, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayBorderColor))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_BORDERCOLOR, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.Font))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_FONT, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.DisplayTextColor))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_TEXTCOLOR, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.BrushStyle))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_BRUSHSTYLE, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.Location))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_LOCATION, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.Size))
                {
                    desc.SetDescription = string.Format(Properties.Resources.PROPGRID_SIZE, snakeName);
                }
                else if (desc.Name == Utility.GetPropName(() => info.FromEndSegmentLengthStep))
                {
                    // The segment-length steps are not formatted with snakeName and reuse the node
                    // resources, so their text is the same for both snake directions.
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_FROMENDSEGMENTLENGTHSTEP;
                }
                else if (desc.Name == Utility.GetPropName(() => info.ToEndSegmentLengthStep))
                {
                    desc.SetDescription = Properties.Resources.PROPGRID_NODE_TOENDSEGMENTLENGTHSTEP;
                }
            }

            // Reaching this line means both inputs were non-null, whatever branch ran.
            return true;
        }

        /// <summary>
        /// Check status of each properties of the component to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private PropertyDescriptorCollection updateStatus(object component)
        {
            // An empty name map means no component has been prepared, so null is returned before
            // any lookup.
            if (m_dictCheck.Count <= 0)
            {
                return null;
            }

            // Both caches must hold the component; GetProperties always adds the two entries
            // together, so on that path these two checks pass.
            if (false == m_dictPropDescs.ContainsKey(component))
            {
                return null;
            }

            if (false == m_dictCheck.ContainsKey(component))
            {
                return null;
            }

            // The collection is fetched before the rule runs; the rule edits the wrappers inside
            // it through the shared name map, so this same object comes back with its flags
            // updated.
            PropertyDescriptorCollection ret = m_dictPropDescs[component];

            // Dispatch order matters only if one of these types derives from another listed
            // earlier; the first matching test chooses the rule. The rules' bool results are not
            // passed on.
            if (component is DiagramLinkInfo)
            {
                     updateStatusLink(component);
            }
            else if (component is DiagramNodeInfo)
            {
                    updateStatusNode(component);
            }
            else if (component is DiagramViewInfo)
            {
                    updateStatusView(component);
            }
            else if (component is DiagramTextNodeInfo)
            {
                    updateStatusTextNode(component);
            }
            else if (component is DiagramPortInfo)
            {
                    updateStatusPort(component);
            }
            else if (component is DiagramUserBlockNodeInfo)
            {
                    updateStatusUserBlockNode(component);
            }
            else if (component is DiagramIOBlockNodeInfo)
            {
                    updateStatusIOBlockNode(component);
            }
            else if (component is DiagramSnakeNodeInfo)
            {
                    updateStatusSnakeBlockNode(component);
            }
            else if (component is PropertyColor)
            {
                    // PropertyColor has a read-only rule here but no branch in setDescription, so
                    // its rows keep their existing descriptions.
                    updateStatusPropertyColor(component);
            }
            
            // Components of any other type come back with their wrappers' read-only state as
            // CustomDesc left it.
            return ret;
        }

        /// <summary>
        /// Check status of each properties of Link class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusLink(object component)
        {
            bool ret = true;

            // The indexer relies on updateStatus having already confirmed that the entry exists.
            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            // The view for the current device supplies the selection; view.Selection is read
            // directly below, so this path expects GetControllerDiagramView to return a view.
            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            // Any one of three conditions locks every row: an online system, the application's
            // show-setup state, or a protected selection. Only when none holds do the per-row
            // rules below apply.
            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                // The unlocked case starts by making all rows editable, then the routing rules
                // re-lock dependent rows; this order lets the specific rules override the blanket
                // reset.
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = false;
                }

                DiagramLinkInfo propinfo = component as DiagramLinkInfo;
                // OrthgonalLineStyle and LinkAdjustingStyle are tied to the Orthogonal value; the
                // map must contain both names, or the indexer throws KeyNotFoundException.
                if (propinfo.Orthogonal == true)
                {
                    dictCheck[Utility.GetPropName(() => propinfo.OrthgonalLineStyle)].setReadOnly = false;
                    dictCheck[Utility.GetPropName(() => propinfo.LinkAdjustingStyle)].setReadOnly = false;
                }
                else
                {
                    dictCheck[Utility.GetPropName(() => propinfo.OrthgonalLineStyle)].setReadOnly = true;
                    dictCheck[Utility.GetPropName(() => propinfo.LinkAdjustingStyle)].setReadOnly = true;
                }

                // AutoBlockAvoidance follows the routing value alone, independent of Orthogonal.
                // Example: with Orthogonal false and LinkAdjustingStyle Automatic, both style rows
                // are read-only yet AutoBlockAvoidance stays editable; with Orthogonal true and
                // any other routing, the style rows are editable and AutoBlockAvoidance is locked.
                if (propinfo.LinkAdjustingStyle == DiagramLinkInfo.LineRouting.Automatic)
                {
                    dictCheck[Utility.GetPropName(() => propinfo.AutoBlockAvoidance)].setReadOnly = false;
                }
                else
                {
                    dictCheck[Utility.GetPropName(() => propinfo.AutoBlockAvoidance)].setReadOnly = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Check status of each properties of Node class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusNode(object component)
        {
            bool ret = true;

            // Returns false when the component has no cached map or is not a DiagramNodeInfo; no
            // flag is changed in either case.
            if (m_dictCheck.ContainsKey(component) == false)
            {
                return false;
            }

            DiagramNodeInfo nodeinfo = (component as DiagramNodeInfo);
            if (nodeinfo == null)
            {
                return false;
            }

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // As in the link rule, view.Selection is read before the null tests further down, so
            // those tests matter only once a view has been obtained here.
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    // Location is the one node row that depends on the selection size. Example:
                    // with two nodes selected, Location is read-only while every other row stays
                    // editable; with one node selected, all rows are editable.
                    if (value.Key == Utility.GetPropName(() => (component as DiagramNodeInfo).Location))
                    {
                        if (view != null)
                        {
                            if (view.Selection.Count > 1)
                            {
                                value.Value.setReadOnly = true;
                            }
                            else
                            {
                                value.Value.setReadOnly = false;
                            }
                        }
                    }
                    else
                    {
                        // Every row other than Location is editable whenever the global conditions
                        // are clear.
                        value.Value.setReadOnly = false;
                    }
                }
            }


            return ret;
        }

        /// <summary>
        /// Check status of each properties of View class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusView(object component)
        {
            bool ret = true;

            Dictionary<string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // Unlike the other rules, a missing view counts as an unprotected selection instead of
            // reading its Selection, so the view's rows then follow only the online and show-setup
            // checks.
            bool isProtected = view != null ? Utility.isProtectedSelection(view.Selection, false) : false;

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                // The view has no per-row exceptions, so in the unlocked state every row becomes
                // editable.
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Check status of each properties of TextNode class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusTextNode(object component)
        {
            bool ret = true;

            // Same guards as the node rule: a missing map entry or a component that is not a
            // DiagramTextNodeInfo returns false without touching any flag.
            if (m_dictCheck.ContainsKey(component) == false)
            {
                return false;
            }

            DiagramTextNodeInfo nodeinfo = (component as DiagramTextNodeInfo);
            if (nodeinfo == null)
            {
                return false;
            }

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    // Text nodes follow the node rule for Location: it is read-only while more
                    // than one object is selected, and all other rows are editable.
                    if (value.Key == Utility.GetPropName(() => (component as DiagramTextNodeInfo).Location))
                    {
                        if (view != null)
                        {
                            if (view.Selection.Count > 1)
                            {
                                value.Value.setReadOnly = true;
                            }
                            else
                            {
                                value.Value.setReadOnly = false;
                            }
                        }
                    }
                    else
                    {
                        value.Value.setReadOnly = false;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Check status of each properties of Port class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusPort(object component)
        {
            bool ret = true;

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // The protection test reads view.Selection directly, as in the link and node rules.
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                // Ports have no per-row exceptions: either all rows are locked or all are
                // editable.
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = false;
                }
            }


            return ret;
        }

        /// <summary>
        /// Check status of each properties of UserBlockNode class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusUserBlockNode(object component)
        {
            bool ret = true;

            if (m_dictCheck.ContainsKey(component) == false)
            {
                return false;
            }

            DiagramUserBlockNodeInfo nodeinfo = (component as DiagramUserBlockNodeInfo);
            if (nodeinfo == null)
            {
                return false;
            }

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    if (value.Key == Utility.GetPropName(() => (component as DiagramUserBlockNodeInfo).Type))
                    {
                        if (view != null)
                        {
                            // Type is editable only while the node's Protect flag is false,
                            // however many objects are selected.
                            value.Value.setReadOnly = nodeinfo.Protect;
                        }
                     }
                    else if (value.Key == Utility.GetPropName(() => (component as DiagramUserBlockNodeInfo).Location))
                    {
                        // Location is read-only while more than one object is selected, as in the
                        // plain node rule.
                        if (view != null)
                        {
                            if (view.Selection.Count > 1)
                            {
                                value.Value.setReadOnly = true;
                            }
                            else
                            {
                                value.Value.setReadOnly = false;
                            }
                        }
                    }
                    else if(value.Key == Utility.GetPropName(() => nodeinfo.LockMode))
                    {
                        // LockMode mirrors the view's UserBlockLock flag: while it is true, the
                        // LockMode row is read-only even though the global conditions are clear.
                        value.Value.setReadOnly = view.UserBlockLock;
                    }
                    else
                    {
                        // Every remaining user block row is editable in the unlocked state.
                        value.Value.setReadOnly = false;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Check status of each properties of IOBlockNode class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusIOBlockNode(object component)
        {
            bool ret = true;

            // Returns false without touching any flag when the map entry is missing or the
            // component is not a DiagramIOBlockNodeInfo.
            if (m_dictCheck.ContainsKey(component) == false)
            {
                return false;
            }

            DiagramIOBlockNodeInfo nodeinfo = (component as DiagramIOBlockNodeInfo);
            if (nodeinfo == null)
            {
                return false;
            }

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    // IO blocks follow the node rule: only Location depends on the selection size,
                    // and it locks once more than one object is selected.
                    if (value.Key == Utility.GetPropName(() => (component as DiagramIOBlockNodeInfo).Location))
                    {
                        if (view != null)
                        {
                            if (view.Selection.Count > 1)
                            {
                                value.Value.setReadOnly = true;
                            }
                            else
                            {
                                value.Value.setReadOnly = false;
                            }
                        }
                    }
                    else
                    {
                        // Every other IO block row is editable in the unlocked state.
                        value.Value.setReadOnly = false;
                    }
                }
            }

            
            return ret;
        }

        /// <summary>
        /// Check status of each properties of SnakeBlockNode class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusSnakeBlockNode(object component)
        {
            bool ret = true;

            if (m_dictCheck.ContainsKey(component) == false)
            {
                return false;
            }

            DiagramSnakeNodeInfo nodeinfo = (component as DiagramSnakeNodeInfo);
            if (nodeinfo == null)
            {
                return false;
            }

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // The protection test reads view.Selection directly, so a view must exist for the
            // current device here too.
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    // Unlike the other node rules, Type is also locked while more than one object
                    // is selected, just like Location below.
                    if (value.Key == Utility.GetPropName(() => (component as DiagramSnakeNodeInfo).Type))
                    {
                        if (view != null)
                        {
                            if (view.Selection.Count > 1)
                            {
                                value.Value.setReadOnly = true;
                            }
                            else
                            {
                                value.Value.setReadOnly = false;
                            }
                        }
                    }
                    else if (value.Key == Utility.GetPropName(() => (component as DiagramSnakeNodeInfo).Location))
                    {
                        if (view != null)
                        {
                            if (view.Selection.Count > 1)
                            {
                                value.Value.setReadOnly = true;
                            }
                            else
                            {
                                value.Value.setReadOnly = false;
                            }
                        }
                    }
                    else if (value.Key == Utility.GetPropName(() => nodeinfo.Label))
                    {
                        // The Label rule depends on the snake's direction: in the unlocked state
                        // an output snake's label is editable whatever the selection.
                        if (nodeinfo.Node != null &&
                            nodeinfo.Node.Snake.Name == "SnakeOutput")
                        {
                            value.Value.setReadOnly = false;
                        }
                        else if (nodeinfo.Node != null &&
                                 nodeinfo.Node.Snake.Name == "SnakeInput")
                        {
                            if (view != null)
                            {
                                // For an input snake with several objects selected, the loop
                                // counts the selected input snakes and stops at the second, since
                                // two are enough to decide.
                                if (view.Selection.Count > 1)
                                {
                                    // Example: a selection of one input and one output snake has
                                    // Count 2 but cnt ends at 1, so the label stays editable; two
                                    // input snakes give cnt 2 and lock it.
                                    int cnt = 0;
                                    foreach (GoObject obj in view.Selection)
                                    {
                                        // Only DiagramSnakeNode objects are counted; other
                                        // GoObjects in the selection are skipped.
                                        if (obj is DiagramSnakeNode)
                                        {
                                            DiagramSnakeNode node = (obj as DiagramSnakeNode);
                                            if (node.Snake.Name == "SnakeInput")
                                            {
                                                cnt++;
                                                if (cnt > 1)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (cnt > 1)
                                    {
                                        value.Value.setReadOnly = true;
                                    }
                                    else
                                    {
                                        value.Value.setReadOnly = false;
                                    }
                                 }
                                else
                                {
                                    // With a single object selected, the input snake's label is
                                    // editable.
                                    value.Value.setReadOnly = false;
                                }
                            }
                        }
                        else
                        {
                        // A node whose Snake name matches neither "SnakeOutput" nor "SnakeInput",
                        // or a missing Node, leaves the label editable.
                        value.Value.setReadOnly = false;
                    }

                    }
                    else
                    {
                        // Rows other than Type, Location and Label are editable in the unlocked
                        // state.
                        value.Value.setReadOnly = false;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Check status of each properties of PropertyColor class to update status accoring to current Diagram status.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool updateStatusPropertyColor(object component)
        {
            // Returns false when the component has no cached map or is not a PropertyColor,
            // leaving the flags unchanged.
            if (m_dictCheck.ContainsKey(component) == false)
            {
                return false;
            }

            PropertyColor propinfo = (component as PropertyColor);
            if (propinfo == null)
            {
                return false;
            }

            Dictionary <string, CustomDesc> dictCheck = m_dictCheck[component];

            DiagramView view = m_localDB.GetControllerDiagramView(m_currentDevice);

            bool isOnline = Utility.isOnlineSystem(m_localDB);
            bool isShowSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // The selection checked here is the controller view's, not anything held by the
            // PropertyColor, so its rows lock together with the selected diagram objects.
            bool isProtected = Utility.isProtectedSelection(view.Selection, false);

            if (isOnline || isShowSetup || isProtected)
            {
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = true;
                }
            }
            else
            {
                // PropertyColor has no per-row exceptions, so in the unlocked state all its rows
                // become editable.
                foreach (KeyValuePair<string, CustomDesc> value in dictCheck)
                {
                    value.Value.setReadOnly = false;
                }
            }


            // Once both guards pass, the result is true whichever branch set the flags.
            return true;
        }
        #endregion
    }
}
