/*
 * A user control that hosts a DiagramView for one Device and keeps it in step with the rest of the
 * designer. The constructor registers the panel in the device's LocalDatabase controller list,
 * builds the view and subscribes to device, view, document and global sheet events. Selection
 * changes and certain document changes all funnel into sendSelectionNotify, which raises SetNotify
 * with the object behind the primary selection. setCurrentView points every registered birds-eye
 * view at this view and refreshes their sheets. Dispose reverses the registration and every
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Designer.Core;
using Designer.Memory;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Designer.UI
{
    public partial class DiagramPanel : UserControl
    {
        private Device m_device = null;
        private DiagramView m_view = null;

        public Device Device
        {
            get
            {
                return m_device;
            }
        }

        public DiagramView View
        {
            get
            {
                return m_view;
            }
        }

        /// <summary>
        /// The panel only registers itself when the device's parent is a LocalDatabase. Without
        /// one, the panel still works, but UpdateView and UpdateSheet return false and touch no
        /// birds-eye views.
        /// </summary>
        public DiagramPanel(Device device)
        {
            this.m_device = device;

            // Register as a control according to information reflection of local database
            LocalDatabase ldb = m_device.Parent as LocalDatabase;
            if (ldb != null)
            {
                ldb.Controllers.AddInfo(this);
            }

            InitializeComponent();
            InitializeWidget();
        }

        /// <summary>
        /// Set notification when selection finishes while editing, etc.
        /// </summary>
        public event SetEventHandler SetNotify = delegate { };

        /// <summary>
        /// Runs from the constructor, so the final sendSelectionNotify fires before any outside
        /// code can subscribe. At that point only the empty default SetNotify delegate receives it.
        /// </summary>
        private bool InitializeWidget()
        {
            // Create a view
            this.m_view = new DiagramView(m_device);
            this.m_view.Dock = DockStyle.Fill;

            // Generate a boundary between the ruler and the view
            int rulerWidth = this.m_view.VerticalRuler.Width;
            Panel borderPanel = new Panel();
            borderPanel.Location = this.Location;  // Tracking view
            borderPanel.Size = new Size(rulerWidth, rulerWidth);
            borderPanel.BackColor = Color.Gray;

            this.Controls.Add(borderPanel);
            this.Controls.Add(m_view);

            // Register the notification function as an event handler to synchronize the contents of the database and view
            m_device.SetNotify += notifyDeviceSeted;
            this.m_view.SelectionFinished += new EventHandler(DiagramView_SelectionFinished);
            this.m_view.Document.Changed += new GoChangedEventHandler(this.DiagramDoc_Changed);
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            gdb.Sheet.SetNotify += new SetEventHandler(Sheet_SetNotify);

            // notify selection info
            sendSelectionNotify();

            return true;
        }

        /// <summary>
        /// Reacts only to changes of this panel's own device, and only to its Label or No property.
        /// The caption is then rebuilt from GetDisplayLabel and assigned only when it differs from
        /// the current text.
        /// </summary>
        private void notifyDeviceSeted(object sender, InfoEventArgs e)
        {
            Device device = e.Info as Device;
            if (device == m_device)
            {
                if (e.Key == Utility.GetPropName(() => device.Label)
                    || e.Key == Utility.GetPropName(() => device.No))
                {
                    string disp_label = m_device.GetDisplayLabel();
                    if (disp_label != this.Text)
                    {
                        this.Text = disp_label;
                    }
                }
            }
        }

        private void DiagramView_SelectionFinished(object sender, EventArgs e)
        {
            sendSelectionNotify();
        }

        private void DiagramDoc_Changed(object sender, GoChangedEventArgs e)
        {
            // Only these three change hints refresh the selection notification. Other document
            // changes leave listeners untouched.
            if (e.Hint == HINT_MODIFIED_FILE
                || e.Hint == HINT_CHILD_CHANGED
                || e.Hint == HINT_LINK_RELINKED)            
            {
                sendSelectionNotify();
            }
        }

        private void Sheet_SetNotify(object sender, InfoEventArgs e)
        {
            UpdateSheet();
        }

        /// <summary>
        /// Notify information
        /// The selector clarifies the editing position of the dialog. 
        /// Synchronize tree display and selection at this point. 
        /// </summary>
        /// <returns></returns>
        protected bool sendSelectionNotify()
        {
            // The primary selection is tried as a node, then a link, then a port, then a text
            // node, and the first one with a UserObject supplies the info. If none matches, the
            // view's own Info is sent. The method always returns true.
            bool result = true;

            object info = null;
            IGoNode primary_node = this.m_view.Selection.Primary as IGoNode;
            if (primary_node != null && primary_node.UserObject != null)
            {
                info = primary_node.UserObject;
            }
            if (info == null)
            {
                IGoLink primary_link = this.m_view.Selection.Primary as IGoLink;
                if (primary_link != null && primary_link.UserObject != null)
                {
                    info = primary_link.UserObject;
                }
            }
            if (info == null)
            {
                IGoPort primary_port = this.m_view.Selection.Primary as IGoPort;
                if (primary_port != null && primary_port.UserObject != null)
                {
                    info = primary_port.UserObject;
                }
            }
            if (info == null)
            {
                DiagramTextNode primary_textnode = this.m_view.Selection.Primary as DiagramTextNode;
                if (primary_textnode != null && primary_textnode.UserObject != null)
                {
                    info = primary_textnode.UserObject;
                }
            }
            // Everything else is handled as a view
            if (info == null)
            {
                info = this.m_view.Info;
            }

            InfoEventArgs ie = new InfoEventArgs();
            ie.Info = info;
            this.SetNotify(this, ie);

            return result;
        }

        /// <summary>
        /// Order: birds-eye views are first pointed at this view, then their sheets are refreshed,
        /// then listeners learn the current selection.
        /// </summary>
        public void setCurrentView()
        {
            UpdateView();
            UpdateSheet();
            sendSelectionNotify();
        }

        /// <summary>
        /// Every registered BirdsEyeView, or BirdsEyeViewForm, is set up to show this panel's view.
        /// Other controllers in the list are skipped.
        /// </summary>
        private bool UpdateView()
        {
            bool result = true;

            LocalDatabase ldb = m_device.Parent as LocalDatabase;
            if (ldb == null)
            {
                result = false;
                return result;
            }
            foreach (object c in ldb.Controllers)
            {
                if (c is BirdsEyeView)
                {
                    BirdsEyeView birdsEyeView = c as BirdsEyeView;
                    birdsEyeView.Setup(m_view);
                }
                else if (c is BirdsEyeViewForm)
                {
                    BirdsEyeViewForm birdsEyeViewForm = c as BirdsEyeViewForm;
                    birdsEyeViewForm.Setup(m_view);
                }
            }

            return result;
        }

        /// <summary>
        /// A BirdsEyeView refreshes its sheet directly, while a form forwards the refresh to its
        /// inner View.
        /// </summary>
        private bool UpdateSheet()
        {
            bool result = true;

            LocalDatabase ldb = m_device.Parent as LocalDatabase;
            if (ldb == null)
            {
                result = false;
                return result;
            }
            foreach (object c in ldb.Controllers)
            {
                if (c is BirdsEyeView)
                {
                    BirdsEyeView birdsEyeView = c as BirdsEyeView;
                    birdsEyeView.UpdateSheet();
                }
                else if (c is BirdsEyeViewForm)
                {
                    BirdsEyeViewForm birdsEyeViewForm = c as BirdsEyeViewForm;
                    birdsEyeViewForm.View.UpdateSheet();
                }
            }

            return result;
        }

        /// <summary>
        /// Teardown mirrors the constructor and InitializeWidget: the panel leaves the controller
        /// list, then each event subscription is removed, with null checks because the device, view
        /// or document may already be gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LocalDatabase ldb = m_device != null ? m_device.Parent as LocalDatabase : null;
                if (ldb != null)
                {
                    ldb.Controllers.Remove(this);
                }
                if (m_device != null)
                {
                    m_device.SetNotify -= new SetEventHandler(notifyDeviceSeted);
                }
                if (this.m_view != null)
                {
                    this.m_view.SelectionFinished -= this.DiagramView_SelectionFinished;
                    if (this.m_view.Document != null)
                    {
                        this.m_view.Document.Changed -= this.DiagramDoc_Changed;
                    }
                    GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                    gdb.Sheet.SetNotify -= this.Sheet_SetNotify;
                }

                // Clearing the fields drops the panel's references to the device and view once it
                // is disposed.
                this.m_device = null;
                this.m_view = null;
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region private

        /// <summary>
        /// Document change hints that require a selection update
        /// </summary>
        private const int HINT_MODIFIED_FILE = 105;
        private const int HINT_CHILD_CHANGED = 110;
        private const int HINT_LINK_RELINKED = 108;

        #endregion
    }
}
