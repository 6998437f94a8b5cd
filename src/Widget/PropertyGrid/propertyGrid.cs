/*
 * Edits the properties of the objects selected in the current device's diagram view and writes
 * each edit back onto them. When a value changes, the grid gets the view from the custom tab's
 * local database and CurrentDevice. Inside one view transaction it calls a "Set" method, found by
 * reflection, on the user object of each selected object that matches the primary selection, then
 * saves the document. CreatePropertyTab must have produced the tab before setLocalDB and
 * CurrentDeviceChanged can give it a database and device. The grid refreshes when the application
 * mode changes, when a supported device's state changes, or when the view finishes a selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using Application = Designer.Memory.Application;

#pragma warning disable 1591

namespace Designer.Widget.PropertyGrid
{
    public class propertyGrid : System.Windows.Forms.PropertyGrid
    {
        //名稱前綴
        private const string METHOD_PREFIX = "Set";
        //特殊子屬性編輯
        private static readonly List<string> CHILD_PROPERTY_NAME_LIST = new List<string>()
        {
            CHILD_PROPERTY_NAME_OPACITY,
            CHILD_PROPERTY_NAME_HEIGHT,
            CHILD_PROPERTY_NAME_WIDTH,
            CHILD_PROPERTY_NAME_NAME,
            CHILD_PROPERTY_NAME_SIZE,
            CHILD_PROPERTY_NAME_UNIT,    
            CHILD_PROPERTY_NAME_BOLD,  
            CHILD_PROPERTY_NAME_ITALIC,  
            CHILD_PROPERTY_NAME_STRIKEOUT,  
            CHILD_PROPERTY_NAME_UNDERLINE 
        };
        /// <summary>
        /// Child property names that GetMethodName joins with their parent's name. Being constants,
        /// they already have their values when the static list above is built.
        /// </summary>
        private const string CHILD_PROPERTY_NAME_OPACITY = "Opacity";
        private const string CHILD_PROPERTY_NAME_HEIGHT = "Height";
        private const string CHILD_PROPERTY_NAME_WIDTH = "Width";
        private const string CHILD_PROPERTY_NAME_NAME = "Name";
        private const string CHILD_PROPERTY_NAME_SIZE = "Size";
        private const string CHILD_PROPERTY_NAME_UNIT = "Unit";
        private const string CHILD_PROPERTY_NAME_BOLD = "Bold";
        private const string CHILD_PROPERTY_NAME_ITALIC = "Italic";
        private const string CHILD_PROPERTY_NAME_STRIKEOUT = "Strikeout";
        private const string CHILD_PROPERTY_NAME_UNDERLINE = "Underline";

        /// <summary>
        /// Set at the end of Dispose so that a second call returns at once.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Created by CreatePropertyTab and holding LocalDB and CurrentDevice. It stays null until
        /// the base grid asks for a tab, and each later request replaces it.
        /// </summary>
        private CustomTab m_customTab = null;

        /// <summary>
        /// Set once ForceValueChanged has raised a change, and cleared on every selected grid item
        /// change. This allows at most one forced raise per selected item.
        /// </summary>
        private bool m_ExecForceValueChanged = false;
        /// <summary>
        /// Text of the inline edit box, captured when the selected grid item changes.
        /// ForceValueChanged compares against it.
        /// </summary>
        private string m_UneditedText = string.Empty;

        public propertyGrid()
        {
            // Dispose removes this subscription, so the global application does not keep calling a
            // disposed grid.
            GlobalDatabaseInstance.instance().Application.SetNotify += Application_SetNotify;
        }

        // Look settings the panel's designer code sets that Mono's PropertyGrid does not have: they
        // go to the runtime's own property where it has one, and are only kept otherwise.
        public new bool CanShowVisualStyleGlyphs { get { return (bool)GetBaseLook("CanShowVisualStyleGlyphs", true); } set { SetBaseLook("CanShowVisualStyleGlyphs", value); } }
        public new Color CategorySplitterColor { get { return (Color)GetBaseLook("CategorySplitterColor", SystemColors.Control); } set { SetBaseLook("CategorySplitterColor", value); } }
        public new Color DisabledItemForeColor { get { return (Color)GetBaseLook("DisabledItemForeColor", SystemColors.GrayText); } set { SetBaseLook("DisabledItemForeColor", value); } }
        public new Color HelpBorderColor { get { return (Color)GetBaseLook("HelpBorderColor", SystemColors.ControlDark); } set { SetBaseLook("HelpBorderColor", value); } }
        public new Color ViewBorderColor { get { return (Color)GetBaseLook("ViewBorderColor", SystemColors.ControlDark); } set { SetBaseLook("ViewBorderColor", value); } }

        /// <summary>
        /// Holds values for look properties that the runtime's PropertyGrid type does not declare,
        /// keyed by property name.
        /// </summary>
        private readonly Dictionary<string, object> m_look = new Dictionary<string, object>();

        /// <summary>
        /// Looks up the named property on the base PropertyGrid type by reflection and reads it
        /// from this instance if it exists. Otherwise it returns the stored value, or the given
        /// default when nothing was stored. For example, with no HelpBorderColor on the runtime
        /// type and no earlier set, the getter yields SystemColors.ControlDark.
        /// </summary>
        private object GetBaseLook(string name, object unset)
        {
            PropertyInfo p = typeof(System.Windows.Forms.PropertyGrid).GetProperty(name);
            if (p != null) return p.GetValue(this, null);
            return m_look.ContainsKey(name) ? m_look[name] : unset;
        }

        /// <summary>
        /// Mirrors GetBaseLook: it writes through the runtime property when one exists, and
        /// otherwise keeps the value in m_look for later gets.
        /// </summary>
        private void SetBaseLook(string name, object value)
        {
            PropertyInfo p = typeof(System.Windows.Forms.PropertyGrid).GetProperty(name);
            if (p != null) p.SetValue(this, value, null);
            else m_look[name] = value;
        }

        /// <summary>
        /// Finds the inline edit box by runtime type name: first a child control named
        /// PropertyGridView, then its child named GridViewEdit. It returns null when neither is
        /// found, or when the match is not a TextBox.
        /// </summary>
        private TextBox GetGridViewEdit()
        {
            foreach (Control ctr in Controls)
            {
                if (ctr.GetType().Name == @"PropertyGridView")
                {
                    foreach (Control item in ctr.Controls)
                    {
                        if (item.GetType().Name == @"GridViewEdit")
                        {
                            TextBox text = item as TextBox;
                            return text;
                        }
                    }
                }
            }
            return null;
        }
        private void TextBoxInit()
        {
            TextBox text = GetGridViewEdit();

            if (text != null)
            {
                // Replaces the edit box's context menu and turns off its keyboard shortcuts, so
                // text editing goes only through Contextmenu.
                text.ContextMenuStrip = new Contextmenu();
                text.ShortcutsEnabled = false;
            }
        }
        /// <summary>
        /// Raises the value change for the selected grid item with the edit box text, at most once
        /// until the next selected item change. If the original was "10" and the user typed "12",
        /// Modified is true and the texts differ, so nothing is raised. If the user then typed "10"
        /// back, the texts match and the change is raised.
        /// </summary>
        public void ForceValueChanged(TextBox text)
        {
            if (!m_ExecForceValueChanged)
            {
                //if user did some modify and discard, do not ForceValueChanged
                if (!text.Modified || (text.Modified && m_UneditedText == text.Text))
                {
                    OnPropertyValueChanged(new PropertyValueChangedEventArgs(SelectedGridItem, text.Text));
                    m_ExecForceValueChanged = true;
                }
            }
        }
        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            base.OnSelectedGridItemChanged(e);
            // The base call runs first, so the edit box text read here belongs to the newly
            // selected item.
            TextBox text = GetGridViewEdit();
            if (text != null)
            {
                m_UneditedText = text.Text;
                m_ExecForceValueChanged = false;
            }
        }
        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            base.OnSelectedObjectsChanged(e);
            // Runs after the base handler has rebuilt the grid for the new objects, and then sets
            // up the edit box.
            TextBoxInit();
        }
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            // Unhooks every subscription this grid made on the application, the current view and
            // the device list before it clears the tab.
            GlobalDatabaseInstance.instance().Application.SetNotify -= Application_SetNotify;
            if (m_customTab != null)
            {
                DiagramView view = m_customTab.LocalDB.GetControllerDiagramView(m_customTab.CurrentDevice);
                if (view != null)
                {
                    view.SelectionFinished -= ViewSelectionCountChanged;
                }
                m_customTab.LocalDB.Devices.AddNotify -= Devices_AddNotify;
                m_customTab.LocalDB.Devices.DelNotify -= Devices_DelNotify;
                m_customTab = null;
            }

            if (disposing)
            {
                GC.SuppressFinalize(this);
            }


            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// Applies an edited value to the selection. This override does not call the base method,
        /// so the grid's PropertyValueChanged event is not raised from here. CheckSetProperty can
        /// veto the edit before anything changes.
        /// </summary>
        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            if (!CheckSetProperty(e))
            {
                return;
            }

            System.Windows.Forms.Application.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            DiagramView currentView = m_customTab.LocalDB.GetControllerDiagramView(m_customTab.CurrentDevice);
            DiagramDoc doc = currentView == null ? null : currentView.Document as DiagramDoc;
            if (currentView == null || doc == null)
            {
                return;
            }

            // One transaction covers the change to every selected object, closed by
            // FinishTransaction below.
            currentView.StartTransaction();
            CustomDesc setPropDesc = e.ChangedItem.PropertyDescriptor as CustomDesc;

            if (currentView.Selection != null && currentView.Selection.Count > 0)
            {
                // The primary selection's exact runtime type is the reference that
                // CanSetPropertyValue checks every other selected object against.
                Type priType = currentView.Selection.Primary.GetType();
                //極為重要，因為UserObject不同Object是不會跟著每個selection去改變，
                //但是因為UserObject指向的DiagramNodeInfo可reference到UserObject類型，
                //所以這邊是真正決定要改變哪些值的參考，將是設定值關鍵。
                object priUserObj = null;
                foreach (GoObject obj in currentView.Selection)
                {
                    if (CanSetPropertyValue(priType, obj.GetType(), currentView.Selection.Primary, obj, setPropDesc))
                    {
                        // Reset for each object, so an object that is not an IGoGraphPart passes
                        // null and SetPropertyValue skips it.
                        priUserObj = null;
                        if (obj is IGoGraphPart)
                            priUserObj = (obj as IGoGraphPart).UserObject;

                        if (obj is DiagramLink)
                        {
                            // Links also have the new value sent to the view's sound flow handling
                            // before their user object is set.
                            currentView.PropertyValueChangedInSoundFlow(obj as DiagramLink, setPropDesc, e.ChangedItem.Value);
                        }
                        SetPropertyValue(priUserObj, setPropDesc, e);
                        // The document is notified for every object that passed the check, whether
                        // or not a matching setter was found.
                        doc.InfoValueChanged(obj);
                    }
                }

                // The dialog flags are reset only after the loop, so the Color and Font guard in
                // SetPropertyValue sees the same flags for every object in this pass.
                setPropDesc.IsEdited = false;
                setPropDesc.IsEditByDialog = false;
            }
            else
            {
                // With nothing selected, the edit targets the view's own Info object.
                SetPropertyValue(currentView.Info, setPropDesc, e);
            }

            // Saves the sound flow file, then records the change as a PROPERTY_SETTING command.
            doc.SaveSoundFlowFile(false);
            doc.SetSoundFlowCommand(CommandType.PROPERTY_SETTING);

            // The simulation is restarted only while the sound flow is shown.
            if (currentView.IsShowSoundFlow())
                currentView.StartSoundFlowSimulateLastTime();

            currentView.FinishTransaction("properties change!!!");

            Cursor.Current = Cursors.Default;
            System.Windows.Forms.Application.UseWaitCursor = false;
        }

        /// <summary>
        /// Returns false to reject an edit. This happens when there is no view, when the primary
        /// selection is a node and the Type property changed, or when it is a port whose Label was
        /// edited through a dialog. The property name is compared with the name that
        /// Utility.GetPropName gives for the lambda's property.
        /// </summary>
        private bool CheckSetProperty(PropertyValueChangedEventArgs e)
        {
            DiagramView currentView = m_customTab.LocalDB.GetControllerDiagramView(m_customTab.CurrentDevice);
            // Without a view there is nothing to apply the edit to.
            if (currentView == null)
                return false;
            if (currentView.Selection != null && currentView.Selection.Count > 0)
            {
                object priObj = currentView.Selection.Primary;
                if (priObj is DiagramNode)
                {
                    DiagramNodeInfo priInfo = (priObj as DiagramNode).Info;
                    if (e.ChangedItem.PropertyDescriptor.Name == Utility.GetPropName<string>(() => priInfo.Type))
                        return false;
                }
                else if (priObj is DiagramPort)
                {
                    DiagramPortInfo priInfo = (priObj as DiagramPort).Info;
                    if (e.ChangedItem.PropertyDescriptor.Name == Utility.GetPropName<string>(() => priInfo.Label))
                    {
                        if (e.ChangedItem.PropertyDescriptor is CustomDesc)
                        {
                            CustomDesc editDesc = e.ChangedItem.PropertyDescriptor as CustomDesc;
                            if (editDesc.IsEditByDialog)
                                return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Decides whether an edit made for the primary selection also applies to another selected
        /// object. The primary object itself always qualifies. Types are compared exactly, so
        /// subclasses of the listed node types fall to the final same-type branch. For example,
        /// with a DiagramNode primary, a Label edit skips a selected DiagramSnakeNode, while any
        /// other property reaches it.
        /// </summary>
        private bool CanSetPropertyValue(Type primaryType, Type setType, GoObject primary, GoObject setObj, CustomDesc desc)
        {
            bool bCan = false;
            if (primary == setObj)
            {
                bCan = true;
            }

            if (!bCan)
            {
                if (primaryType == typeof(DiagramSnakeNode))
                {
                    DiagramSnakeNode priSnake = primary as DiagramSnakeNode;
                    DiagramSnakeNode setSnake = setObj as DiagramSnakeNode;
                    // A snake primary shares its Label only with other snake nodes, and only when
                    // neither has a snake named "SnakeInput". Any other property goes to the same
                    // type, to user block nodes, to IO block nodes and to plain nodes.
                    if (desc.Name == Utility.GetPropName<string>(()=>priSnake.Info.Label))
                    {
                        if (priSnake != null && setSnake != null)
                        {
                            if (priSnake.Snake.Name != "SnakeInput" && setSnake.Snake.Name != "SnakeInput")
                            {
                                bCan = true;
                            }
                        }
                    }
                    else if (primaryType == setType ||
                        setType == typeof(DiagramUserBlockNode) ||
                        setType == typeof(DiagramIOBlockNode) ||
                        setType == typeof(DiagramNode))
                        bCan = true;
                }
                else if (primaryType == typeof(DiagramNode))
                {
                    // Plain, user block and IO block node primaries share every property with one
                    // another. A snake node gets every property except Label.
                    if (primaryType == setType ||
                        setType == typeof(DiagramUserBlockNode) ||
                        setType == typeof(DiagramIOBlockNode))
                        bCan = true;
                    else if (setType == typeof(DiagramSnakeNode))
                    {
                        DiagramSnakeNode setSnake = setObj as DiagramSnakeNode;
                        if (desc.Name != Utility.GetPropName<string>(() => setSnake.Info.Label))
                        {
                            bCan = true;
                        }
                    }
                }
                else if (primaryType == typeof(DiagramUserBlockNode))
                {
                    if (primaryType == setType ||
                        setType == typeof(DiagramNode) ||
                        setType == typeof(DiagramIOBlockNode))
                        bCan = true;
                    else if (setType == typeof(DiagramSnakeNode))
                    {
                        DiagramSnakeNode setSnake = setObj as DiagramSnakeNode;
                        if (desc.Name != Utility.GetPropName<string>(() => setSnake.Info.Label))
                        {
                            bCan = true;
                        }
                    }
                }
                else if (primaryType == typeof(DiagramIOBlockNode))
                {
                    if (primaryType == setType ||
                        setType == typeof(DiagramNode) ||
                        setType == typeof(DiagramUserBlockNode))
                        bCan = true;
                    else if (setType == typeof(DiagramSnakeNode))
                    {
                        DiagramSnakeNode setSnake = setObj as DiagramSnakeNode;
                        if (desc.Name != Utility.GetPropName<string>(() => setSnake.Info.Label))
                        {
                            bCan = true;
                        }
                    }
                }
                else if (primaryType == setType)
                {
                    // For any other primary type, only objects of exactly the same type receive
                    // the edit.
                    return true;
                }
            }

            return bCan;
        }
        /// <summary>
        /// Sets the value on the user object by calling a public method named by GetMethodName,
        /// with the new value as its one argument. It does nothing if any argument is null or the
        /// user object's type has no method of that name.
        /// </summary>
        private void SetPropertyValue(object userObject, CustomDesc desc, PropertyValueChangedEventArgs e)
        {
            if (userObject == null)
                return;
            if (desc == null)
                return;
            if (e == null)
                return;

            Type changedType = e.ChangedItem.Value.GetType();
            //顏色會傳出前次的值一起為ChangedValue，Font會傳出made in vs06 才造成兩次設定
            if (changedType == typeof(Color) || changedType == typeof(Font))
            {
                // Color and Font values edited in a dialog are applied only once IsEdited is set.
                // This drops the extra change the grid reports for those types.
                if (desc.IsEditByDialog && !desc.IsEdited)
                    return;
            }

            string methodName = GetMethodName(desc, e);
            Type type = userObject.GetType();
            MethodInfo mi = type.GetMethod(methodName);
            if (mi != null)
            {
                object[] args = new object[] { e.ChangedItem.Value };
                mi.Invoke(userObject, args);
            }
        }

        /// <summary>
        /// Builds the setter name from the "Set" prefix. A child name from the list gets its
        /// parent's name added: "Opacity" under "Size" gives "SetSizeOpacity", and with no parent
        /// descriptor it gives "SetOpacity". A name outside the list, such as "Label", always gives
        /// "SetLabel".
        /// </summary>
        private string GetMethodName(CustomDesc desc, PropertyValueChangedEventArgs e)
        {
            string methodName = string.Empty;
            if (CHILD_PROPERTY_NAME_LIST.Contains(desc.Name))
            {
                //子屬性如s.o、s.name、f.name等，必須加上父屬性的名稱，才是有效的method
                //否則單純設定s或f時，視不到子屬性將一直顯示，不會出現變動，
                //讀取子屬性時會得到模板的值
                //例：
                //輸入s.o，父屬性是size，組合出來是SetSizeOpacity，
                //singlar prop會找到SetSize，再找到SetOpacity，符合強迫中斷要求，回傳新Size值，
                //輸入s.o，父屬性是label，組合出來是SetLabelOpacity，
                //singlar prop只會找到SetLabel，再傳送Label的值，因為不符合強迫中斷要求，所以不會回傳新Size值，
                if (e.ChangedItem.Parent != null && e.ChangedItem.Parent.PropertyDescriptor != null)
                {
                    methodName = METHOD_PREFIX + e.ChangedItem.Parent.PropertyDescriptor.Name + desc.Name;
                }
                else
                {
                    methodName = METHOD_PREFIX + desc.Name;
                }
            }
            else
            {
                methodName = METHOD_PREFIX + desc.Name;
            }

            return methodName;
        }

        void Application_SetNotify(object sender, InfoEventArgs e)
        {
            Application app = sender as Application;
            if (app == null)
                return;

            // Only a change of the application's Mode key redraws the grid.
            if (e.Key == Utility.GetPropName<Application.MODE>(() => app.Mode))
            {
                this.Refresh();
            }
        }

        protected override PropertyTab CreatePropertyTab(Type tabType)
        {
            // Every tab the base grid requests becomes the custom tab, and the field keeps the
            // latest one.
            m_customTab = new CustomTab();
            return m_customTab;
        }

        public void setLocalDB(LocalDatabase db)
        {
            if (m_customTab != null)
            {
                // If no tab exists yet, the database is not stored, although the device
                // subscriptions below are still made.
                m_customTab.LocalDB = db;
            }

            db.Devices.AddNotify += Devices_AddNotify;
            db.Devices.DelNotify += Devices_DelNotify;
        }

        private void Devices_AddNotify(object sender, InfoEventArgs e)
        {
            Device dev = e.Info as Device;
            GlobalDatabase gDb = GlobalDatabaseInstance.instance();
            // Only devices whose name is in the application's supported list are watched for state
            // changes.
            if (gDb.Application.SupportedDevices.Contains(dev.Name))
            {
                dev.SetNotify += Device_SetNotify;
            }
        }

        private void Devices_DelNotify(object sender, InfoEventArgs e)
        {
            Device dev = e.Info as Device;
            // Removes the state handler that Devices_AddNotify may have added for this device.
            dev.SetNotify -= Device_SetNotify;
        }

        private void Device_SetNotify(object sender, InfoEventArgs e)
        {
            Device dev = sender as Device;
            // Only a change of the device's State redraws the grid.
            if (e.Key == Utility.GetPropName<string>(() => dev.State))
            {
                this.Refresh();
            }            
        }

        /// <summary>
        /// Moves the SelectionFinished handler from the old current device's view to the new
        /// device's view, then records the new device. The old view must be looked up before
        /// CurrentDevice changes, or its handler could not be removed. The grid refreshes even when
        /// there is no tab.
        /// </summary>
        public void CurrentDeviceChanged(Guid devUID)
        {
            if (m_customTab != null)
            {
                DiagramView view = m_customTab.LocalDB.GetControllerDiagramView(m_customTab.CurrentDevice);
                if (view != null)
                {
                    view.SelectionFinished -= ViewSelectionCountChanged;
                }

                view = m_customTab.LocalDB.GetControllerDiagramView(devUID);
                if (view != null)
                {
                    view.SelectionFinished += ViewSelectionCountChanged;
                }
                m_customTab.CurrentDevice=devUID;
            }

            this.Refresh();
        }
        private void ViewSelectionCountChanged(object sender, EventArgs e)
        {
            // Redraws the grid so it shows the view's new selection.
            this.Refresh();
        }
    }
}
