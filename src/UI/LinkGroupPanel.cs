/*
 * Provides a WinForms panel that hosts a link-group tree view with New, Delete and Open buttons
 * and expand/collapse toolbar buttons. Setup must be called with the local database before the
 * buttons are used. It hands the database to the tree and subscribes to the database's group
 * add/delete notifications and to the tree's selection and set notifications. Those handlers keep
 * the button states in step: Delete follows whether any group exists, and Open follows whether a
 * group has members. New and Open do not edit the database directly; they send commands through
 * ConnecterInterface. Dispose unsubscribes what Setup and the add handler attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Designer.Core;
using Designer.Memory;

namespace Designer.UI
{
	public class LinkGroupPanel : UserControl
	{
		/// <summary>
		/// Assigned in Setup and cleared in Dispose; the handlers and buttons dereference it, so
		/// Setup must run first.
		/// </summary>
		private LocalDatabase m_localDB;

		public LinkGroupPanel()
		{
			InitializeComponent();

			// Runs after InitializeComponent so these resource strings replace the literal hint
			// texts assigned there.
			linkGroupTreeView.FirstInfoMessage = Properties.Resources.TREE_ADD_LINKGROUP;
			linkGroupTreeView.ContinueInfoMessage = Properties.Resources.TREE_ADD_LINKGROUP_MEMBER;
		}

		public bool Setup(LocalDatabase localDB)
		{
			bool result = true;

			m_localDB = localDB;

			// The &= keeps a false from the tree's Setup, but the subscriptions below are made
			// whatever it returns.
			result &= this.linkGroupTreeView.Setup(localDB);

			m_localDB.LinkGroups.AddNotify += new AddEventHandler(LinkGroups_AddNotify);
            m_localDB.LinkGroups.DelNotify += new DelEventHandler(LinkGroups_DelNotify);
            linkGroupTreeView.AfterSelect += new TreeViewEventHandler(linkGroupTreeView_AfterSelect);
            linkGroupTreeView.SetNotify += new SetEventHandler(linkGroupTreeView_SetNotify);
			return result;
		}

		private void linkGroupTreeView_SetNotify(object sender, InfoEventArgs e)
		{
			// The tree raises this key to ask for the same action as clicking Open.
			if (e.Key == "Open Link Master")
			{
				// LinkMaster Open
				button_open_Click(this, new System.EventArgs());
			}
		}

		private void linkGroupTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Delete depends only on whether any group exists, not on what is selected.
            if (m_localDB.LinkGroups.Count > 0)
				this.button_delete.Enabled = true;
			else
				this.button_delete.Enabled = false;

			// Open enabled
			SumLinkGroup linkGroup = this.linkGroupTreeView.GetLinkGroupAllMap(linkGroupTreeView.SelectedNode);
			// Open needs at least one item in the group mapped from the selected node.
			if (linkGroup.Items.Count > 0)
				this.button_open.Enabled = true;
			else
				this.button_open.Enabled = false;
        }

		/// <summary>
		/// Each new group gets item handlers so Open can follow its membership; both casts must
		/// succeed or nothing is attached.
		/// </summary>
		private void LinkGroups_AddNotify(object sender, InfoEventArgs e)
		{
			Infos<SumLinkGroup> infos = sender as Infos<SumLinkGroup>;

			if (infos == null)
				return;

			SumLinkGroup sumLinkGroup = e.Info as SumLinkGroup;
			if (sumLinkGroup == null)
				return;

			// attach LinkGroup
			sumLinkGroup.Items.AddNotify += new AddEventHandler(LinkGroupItem_AddNotify);
			sumLinkGroup.Items.DelNotify += new DelEventHandler(LinkGroupItem_DelNotify);
		}

		private void LinkGroups_DelNotify(object sender, InfoEventArgs e)
		{
			// When the last group goes, both buttons are disabled before the removed group's item
			// handlers are detached.
			if (m_localDB.LinkGroups.Count <= 0)
				this.button_delete.Enabled = false;

			if (m_localDB.LinkGroups.Count <= 0)
				this.button_open.Enabled = false;

			SumLinkGroup sumLinkGroup = e.Info as SumLinkGroup;
			if (sumLinkGroup == null)
				return;

			// detach LinkGroup
			sumLinkGroup.Items.AddNotify -= new AddEventHandler(LinkGroupItem_AddNotify);
			// Removing a newly built delegate works because delegates compare equal by target and
			// method.
			sumLinkGroup.Items.DelNotify -= new DelEventHandler(LinkGroupItem_DelNotify);
		}

		private void LinkGroupItem_AddNotify(object sender, InfoEventArgs e)
		{
			Infos<LinkGroupItem> items = sender as Infos<LinkGroupItem>;
			if (sender == null)
				return;

			LinkGroupItem info = e.Info as LinkGroupItem;

			// Reacts to any group's item list, not just the selected group's.
			if (items.Count > 0)
				this.button_open.Enabled = true;

		}
		private void LinkGroupItem_DelNotify(object sender, InfoEventArgs e)
		{
			Infos<LinkGroupItem> items = sender as Infos<LinkGroupItem>;
			if (sender == null)
				return;

			LinkGroupItem info = e.Info as LinkGroupItem;

			if (info == null)
				return;

			// Open is disabled once the sending list is empty.
			if (items.Count <= 0)
				this.button_open.Enabled = false;
		}



		private void button_Add_Click(object sender, EventArgs e)
        {
			// setup dialogue don't show
			if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
			{
				MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				return;
			}

			// online don't edit
			if (Utility.isOnlineSystem(m_localDB))
			{
				MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			// Adding stops at DesignerDefVal.LINK_GROUP_MAX groups.
			if (m_localDB.LinkGroups.Count >= DesignerDefVal.LINK_GROUP_MAX)
			{ 
				MessageBox.Show(Properties.Resources.LINKGRP_MAX_ADD, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                return;
			}

			///// add Link Group List
			List<string> list = new List<string>();
			// Existing labels go to the dialog, together with a default name built from them by
			// GetNameNoDup.
			foreach (SumLinkGroup infolInk in m_localDB.LinkGroups)
			{
				list.Add(infolInk.Label);
			}

			using (var dlg = new textInputDialog
				("Parameter Link Group", "Name", list, Utility.GetNameNoDup("Link Group(1)", list, 2), false))
			{
				try
				{
					// The last argument is the distance from the cursor to the panel's right edge;
					// with width 211 and cursor client X 50 it is 161.
					Utility.SetDlgStartPositionCursorNear(dlg, System.Windows.Forms.Cursor.Position,
						false, this.DisplayRectangle.Width - this.PointToClient(System.Windows.Forms.Cursor.Position).X);
					var retDlg = dlg.ShowDialog();
					if (retDlg == DialogResult.OK)
					{
						int freeNo = m_localDB.NextNoLinkGroup();
						// A negative number from NextNoLinkGroup means none is free, and no
						// command is sent.
						if (freeNo >= 0)
						{
							Guid cmdId = Guid.NewGuid();

							var slots = new Dictionary<string, object>();
							slots.Add("_venueNo", m_localDB.SystemNo);
							slots.Add("linkId", freeNo);
							slots.Add("prmAddr", "512"); // UI side dummy parameter
							// The entered name is cut by Utility.SubString to 39 before sending.
							slots.Add("name", Utility.SubString(dlg.textValue(),39));
							slots.Add("linkEnable", true);
							slots.Add("linkType", (int)LinkType.LT_PRM_SYNC);
							slots.Add("linkMode", (int)LinkMode.LM_LATCH);
							ConnecterInterface.add("cmd_venueLinkGroup", slots);
						}
					}
				}
				finally
				{
				}
			}
		}

		private void button_delete_Click(object sender, EventArgs e)
        {
			// setup dialogue don't show
			if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
			{
				MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				return;
			}

			// online don't edit
			if (Utility.isOnlineSystem(m_localDB))
			{
				MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "Parameter Link Group", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
			}

			if (m_localDB.LinkGroups.Count <= 0)
				return;

			// The tree performs the deletion of its own selection.
			linkGroupTreeView.Delete();
		}

		private void button_open_Click(object sender, EventArgs e)
		{
			// is in the LinkGroup?
			int linkId = this.linkGroupTreeView.GetCurrentLinkNo();
			// -1 means the selection does not resolve to a link group, so no command is sent.
			if (linkId == -1)
				return;

			// Dialogue open
			var slots = new Dictionary<string, object>();
			slots.Add("_venueNo", m_localDB.SystemNo);
			slots.Add("linkId", linkId);
			slots.Add("linkAction", (int)LinkGroupAction.CONTROLDIALOG);
			slots.Add("linkPosition", this.GetPositionForLinkMaster());
			ConnecterInterface.set("cmd_LinkGroupDialog", slots);
		}

		private void designerButton_expand_Click(object sender, EventArgs e)
		{
			linkGroupTreeView.ExpandAll();
		}

		private void designerButton_collapse_Click(object sender, EventArgs e)
		{
			linkGroupTreeView.CollapseAll();
        }

		/// <summary>
		/// Returns "X/Y", the panel's Location mapped to screen coordinates by the first
		/// DeviceTabControl among the controllers; with Location (10,20) and that control's client
		/// origin at screen (300,100) it gives "310/120", and with no such controller "0/0".
		/// </summary>
		public string GetPositionForLinkMaster()
		{
			string strPosition = string.Empty;

			Point point = Point.Empty;

			foreach (var controller in this.m_localDB.Controllers)
			{
				if (controller is DeviceTabControl)
				{
                    // DeviceTabControlのクライアントに対する、LGPanelのスクリーン位置
                    DeviceTabControl devicePane = controller as DeviceTabControl;
					point = devicePane.PointToScreen(this.Location);
					break;
				}
			}

			// Location of LinkGroup panel to DeviceTabControl
			strPosition = string.Format("{0}/{1}", point.X, point.Y );

			return strPosition;
		}


		/// <summary>
		/// Lays out a 23-pixel button row in three equal columns, a 27-pixel toolbar row and the
		/// tree filling the rest; Delete and Open start disabled until the handlers enable them.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkGroupPanel));
			this.tableLayoutPanel_all = new System.Windows.Forms.TableLayoutPanel();
			this.button_Add = new Designer.Widget.DrawButton();
			this.button_delete = new Designer.Widget.DrawButton();
			this.button_open = new Designer.Widget.DrawButton();
			this.tableLayoutPanel_toolbar = new System.Windows.Forms.TableLayoutPanel();
			this.designerButton_collapse = new Designer.Widget.DesignerButton(components);
			this.designerButton_expand = new Designer.Widget.DesignerButton(components);
			this.linkGroupTreeView = new LinkGroupTreeView(components);
			this.tableLayoutPanel_all.SuspendLayout();
			this.tableLayoutPanel_toolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel_all
			// 
			this.tableLayoutPanel_all.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
			this.tableLayoutPanel_all.ColumnCount = 3;
			this.tableLayoutPanel_all.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel_all.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.tableLayoutPanel_all.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.tableLayoutPanel_all.Controls.Add(this.button_Add, 0, 0);
			this.tableLayoutPanel_all.Controls.Add(this.button_delete, 1, 0);
			this.tableLayoutPanel_all.Controls.Add(this.button_open, 2, 0);
			this.tableLayoutPanel_all.Controls.Add(this.tableLayoutPanel_toolbar, 0, 1);
			this.tableLayoutPanel_all.Controls.Add(this.linkGroupTreeView, 0, 2);
			this.tableLayoutPanel_all.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_all.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel_all.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel_all.Name = "tableLayoutPanel_all";
			this.tableLayoutPanel_all.RowCount = 3;
			this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
			this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel_all.Size = new System.Drawing.Size(211, 629);
			this.tableLayoutPanel_all.TabIndex = 0;
			// 
			// button_Add
			// 
			this.button_Add.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.button_Add.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
			this.button_Add.IconDisImage = null;
			this.button_Add.IconOffImage = null;
			this.button_Add.IconOnImage = null;
			this.button_Add.Location = new System.Drawing.Point(2, 4);
			this.button_Add.Margin = new System.Windows.Forms.Padding(2, 4, 1, 1);
			this.button_Add.Name = "button_Add";
			this.button_Add.On = false;
			this.button_Add.Size = new System.Drawing.Size(67, 18);
			this.button_Add.TabIndex = 0;
			this.button_Add.Text = "New";
			this.button_Add.Toggle = false;
			this.button_Add.UseVisualStyleBackColor = true;
			this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
			// 
			// button_delete
			// 
			this.button_delete.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.button_delete.Enabled = false;
			this.button_delete.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
			this.button_delete.IconDisImage = null;
			this.button_delete.IconOffImage = null;
			this.button_delete.IconOnImage = null;
			this.button_delete.Location = new System.Drawing.Point(71, 4);
			this.button_delete.Margin = new System.Windows.Forms.Padding(1, 4, 1, 1);
			this.button_delete.Name = "button_delete";
			this.button_delete.On = false;
			this.button_delete.Size = new System.Drawing.Size(68, 18);
			this.button_delete.TabIndex = 1;
			this.button_delete.Text = "Delete";
			this.button_delete.Toggle = false;
			this.button_delete.UseVisualStyleBackColor = true;
			this.button_delete.Click += new System.EventHandler(this.button_delete_Click);
			// 
			// button_open
			// 
			this.button_open.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.button_open.Enabled = false;
			this.button_open.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
			this.button_open.IconDisImage = null;
			this.button_open.IconOffImage = null;
			this.button_open.IconOnImage = null;
			this.button_open.Location = new System.Drawing.Point(141, 4);
			this.button_open.Margin = new System.Windows.Forms.Padding(1, 4, 2, 1);
			this.button_open.Name = "button_open";
			this.button_open.On = false;
			this.button_open.Size = new System.Drawing.Size(68, 18);
			this.button_open.TabIndex = 2;
			this.button_open.Text = "Open";
			this.button_open.Toggle = false;
			this.button_open.UseVisualStyleBackColor = true;
			this.button_open.Click += new System.EventHandler(this.button_open_Click);
			// 
			// tableLayoutPanel_toolbar
			// 
			this.tableLayoutPanel_toolbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
			this.tableLayoutPanel_toolbar.ColumnCount = 2;
			this.tableLayoutPanel_all.SetColumnSpan(this.tableLayoutPanel_toolbar, 3);
			this.tableLayoutPanel_toolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
			this.tableLayoutPanel_toolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel_toolbar.Controls.Add(this.designerButton_collapse, 0, 0);
			this.tableLayoutPanel_toolbar.Controls.Add(this.designerButton_expand, 0, 0);
			this.tableLayoutPanel_toolbar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel_toolbar.Location = new System.Drawing.Point(2, 26);
			this.tableLayoutPanel_toolbar.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
			this.tableLayoutPanel_toolbar.Name = "tableLayoutPanel_toolbar";
			this.tableLayoutPanel_toolbar.RowCount = 1;
			this.tableLayoutPanel_toolbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel_toolbar.Size = new System.Drawing.Size(207, 24);
			this.tableLayoutPanel_toolbar.TabIndex = 3;
			// 
			// designerButton_collapse
			// 
			this.designerButton_collapse.FlatImage = ((System.Drawing.Image)(resources.GetObject("designerButton_collapse.FlatImage")));
			this.designerButton_collapse.Location = new System.Drawing.Point(22, 5);
			this.designerButton_collapse.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.designerButton_collapse.Name = "designerButton_collapse";
			this.designerButton_collapse.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
			this.designerButton_collapse.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
			this.designerButton_collapse.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
			this.designerButton_collapse.PressImage = ((System.Drawing.Image)(resources.GetObject("designerButton_collapse.PressImage")));
			this.designerButton_collapse.Size = new System.Drawing.Size(15, 15);
			this.designerButton_collapse.TabIndex = 2;
			this.designerButton_collapse.Click += new System.EventHandler(this.designerButton_collapse_Click);
			// 
			// designerButton_expand
			// 
			this.designerButton_expand.FlatImage = ((System.Drawing.Image)(resources.GetObject("designerButton_expand.FlatImage")));
			this.designerButton_expand.Location = new System.Drawing.Point(5, 5);
			this.designerButton_expand.Margin = new System.Windows.Forms.Padding(5, 5, 0, 0);
			this.designerButton_expand.Name = "designerButton_expand";
			this.designerButton_expand.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
			this.designerButton_expand.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
			this.designerButton_expand.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
			this.designerButton_expand.PressImage = ((System.Drawing.Image)(resources.GetObject("designerButton_expand.PressImage")));
			this.designerButton_expand.Size = new System.Drawing.Size(15, 15);
			this.designerButton_expand.TabIndex = 1;
			this.designerButton_expand.Click += new System.EventHandler(this.designerButton_expand_Click);
			// 
			// linkGroupTreeView
			// 
			this.linkGroupTreeView.AllowDrop = true;
			this.linkGroupTreeView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
			this.linkGroupTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tableLayoutPanel_all.SetColumnSpan(this.linkGroupTreeView, 3);
			this.linkGroupTreeView.ContinueInfoMessage = "Drag and drop Parameters into the Parameter Link Group while holding CTRL key.";
			this.linkGroupTreeView.ContinueInfoVisible = true;
			this.linkGroupTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkGroupTreeView.FirstInfoMessage = "Click \'New\' button to create Parameter Link Group.";
			this.linkGroupTreeView.FirstInfoVisible = true;
			this.linkGroupTreeView.ItemHeight = 18;
			this.linkGroupTreeView.Location = new System.Drawing.Point(2, 54);
			this.linkGroupTreeView.Margin = new System.Windows.Forms.Padding(2, 4, 2, 2);
			this.linkGroupTreeView.Name = "linkGroupTreeView";
			this.linkGroupTreeView.NodeSearch = true;
			this.linkGroupTreeView.Size = new System.Drawing.Size(207, 573);
			this.linkGroupTreeView.TabIndex = 4;
			// 
			// LinkGroupPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tableLayoutPanel_all);
			this.Name = "LinkGroupPanel";
			this.Size = new System.Drawing.Size(211, 629);
			this.tableLayoutPanel_all.ResumeLayout(false);
			this.tableLayoutPanel_toolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Without a prior Setup there are no subscriptions to remove.
				if (m_localDB != null)
				{
					m_localDB.LinkGroups.AddNotify -= new AddEventHandler(LinkGroups_AddNotify);
                    m_localDB.LinkGroups.DelNotify -= new DelEventHandler(LinkGroups_DelNotify);
                    linkGroupTreeView.AfterSelect -= new TreeViewEventHandler(linkGroupTreeView_AfterSelect);
                    linkGroupTreeView.SetNotify -= new SetEventHandler(linkGroupTreeView_SetNotify);

					// Only groups still in the database are reached here; groups deleted earlier
					// were detached in LinkGroups_DelNotify.
					foreach (SumLinkGroup linkGroup in m_localDB.LinkGroups)
					{
						linkGroup.Items.AddNotify -= new AddEventHandler(LinkGroupItem_AddNotify);
						linkGroup.Items.DelNotify -= new DelEventHandler(LinkGroupItem_DelNotify);
					}
				}

				m_localDB = null;
			}

			if (disposing && (components != null))
			{
				components.Dispose();
				components = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Owns the toolbar buttons and the tree, which are built with it, and is disposed in
		/// Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_all;
		private Widget.DrawButton button_Add;
		private Widget.DrawButton button_delete;
		private Widget.DrawButton button_open;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_toolbar;
		private Widget.DesignerButton designerButton_expand;
		private Widget.DesignerButton designerButton_collapse;
		private LinkGroupTreeView linkGroupTreeView;
	}
}
