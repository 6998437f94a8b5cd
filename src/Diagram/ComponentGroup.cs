/*
 * Models a component group on the diagram: a top-level, self-contained container drawn as a
 * dashed, rounded rectangle. Its size, colors, brush style and label font come from the database
 * entry looked up under ObjectName. Initialize applies the stored default label, forces the group
 * expanded and hides its collapse button. The context menu and double-click hand their commands to
 * DesignerDrawView. The group's own copy and paste-parameter checks need both the base rule and a
 * child ComponentNode memory whose Uses include "copy". Memories are gathered only while CptMode
 * is true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;

using Designer.Common;
using Designer.Database;
using Designer.UI;

namespace Designer.Diagram
{
	[Serializable()]
	class ComponentGroup : DesignerGroup, IMonitorParameter
	{
		/// <summary>
		/// Serves as the GetObjectName result and as the key DatabaseInfo passes to the database
		/// lookup.
		/// </summary>
		public static readonly string ObjectName = "ComponentGroup";

		/// <summary>
		/// Text that Initialize writes into the top label; set by the two-argument constructor or
		/// the three-argument Initialize.
		/// </summary>
		private string m_defaultLabel = string.Empty;
		private string m_groupName = string.Empty;
		/// <summary>
		/// The setter replaces the list reference; ComponentGroupTransformer assigns a freshly
		/// split list on load.
		/// </summary>
		private List<string> m_monitorPrms = new List<string>();
		/// <summary>
		/// When false, GetContextMenuStrip returns null and no menu is shown for the group.
		/// </summary>
		private bool m_validMenu = true;

		/// <summary>
		/// Gates GetMemories: while false it returns an empty list, so CanCopy and
		/// CanPasteParameters return false.
		/// </summary>
		private bool m_cptMode = false;

		public override bool IsSelfContained { get { return true; } }
		public override bool IsTopObject { get { return true; } }
		/// <summary>
		/// Yields an empty string rather than null when there is no top label, so callers can
		/// compare against "" directly.
		/// </summary>
		public string GroupLabel
		{
			get
			{
				if (TopLabel == null)
					return string.Empty;
				return TopLabel.Text;
			}
		}
		public string GroupName { get { return m_groupName; } }

		public List<string> MonitorParameters { get { return m_monitorPrms; } set { m_monitorPrms = value; } }
		public virtual bool ValidMenu { get { return m_validMenu; } set { m_validMenu = value; } }

		public virtual bool CptMode { get { return m_cptMode; } set { m_cptMode = value; } }

		/// <summary>
		/// Performs the database lookup on every access; CreateIcon and CreateTopLabel cast the
		/// result to DBComponentGroup.
		/// </summary>
		public override DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(ObjectName); } }


		public ComponentGroup()
		{
		}

		public ComponentGroup(string name, string label)
		{
			m_groupName = name;
			m_defaultLabel = label;
		}

		/// <summary>
		/// The label text is applied only after base initialization and only if a top label exists;
		/// the group is then forced expanded with its collapse button hidden.
		/// </summary>
		public override void Initialize(string uid)
		{
			Initializing = true;

			base.Initialize(uid);

			if (TopLabel != null)
				TopLabel.Text = m_defaultLabel;
			SetExpand(true);
			
			if (CollapsibleButton != null)
				CollapsibleButton.Visible = false;

			Initializing = false;
		}

		/// <summary>
		/// Stores name and label first so the single-argument Initialize picks up the new default
		/// label.
		/// </summary>
		public void Initialize(string uid, string name, string label)
		{
			m_groupName = name;
			m_defaultLabel = label;

			Initialize(uid);
		}

		public override string GetObjectName()
		{
			return ObjectName;
		}

		/// <summary>
		/// Without a DBComponentGroup entry this returns a plain DesignerRectangle. A BrushStyle
		/// string that does not parse as a GoBrushStyle name leaves the rectangle's default style.
		/// </summary>
		protected override GoObject CreateIcon()
		{
			DesignerRectangle icon = new DesignerRectangle();
			if (icon == null)
				return null;

			var dbInfo = DatabaseInfo as DBComponentGroup;
			if (dbInfo != null)
			{
				icon.Size = new SizeF((float)dbInfo.Width, (float)dbInfo.Height);

				icon.BrushColor = dbInfo.BackColor;
				icon.BrushForeColor = dbInfo.ForeColor;
				icon.PenColor = dbInfo.BorderColor;
				if (Enum.TryParse(dbInfo.BrushStyle, out GoBrushStyle style))
					icon.BrushStyle = style;

				icon.RoundedCornerSpots = 30;
				icon.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				// Dash segments of 6 with gaps of 6, used together with DashStyle.Dash.
				float[] dashPattern = { 6f, 6f, 6f, 6f };
				icon.Pen.DashPattern = dashPattern;
			}

			return icon;
		}

		/// <summary>
		/// Style flags are OR-ed, so FontBold and FontItalic give Bold|Italic. PointFont keeps the
		/// database font, while Font receives the version produced by ConvertUnitPt2Pix.
		/// </summary>
		protected override DesignerText CreateTopLabel()
		{
			var text = new LabelText();

			var dbInfo = DatabaseInfo as DBComponentGroup;
			if (dbInfo != null)
			{ 
				FontStyle fontStyle = FontStyle.Regular;
				if (dbInfo.FontBold)
					fontStyle |= FontStyle.Bold;
				if (dbInfo.FontItalic)
					fontStyle |= FontStyle.Italic;
				if (dbInfo.FontStrikeout)
					fontStyle |= FontStyle.Strikeout;
				if (dbInfo.FontUnderline)
					fontStyle |= FontStyle.Underline;
			
				Font pointfont = new Font(
					dbInfo.FontName,
					(float)dbInfo.FontSize,
					fontStyle,
					DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
					DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
					DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
				FontConvertion.ConvertUnitPt2Pix(pointfont, out Font pixfont);

				text.PointFont = pointfont;
				text.Font = pixfont;
				text.TextColor = dbInfo.FontColor;
			}

			return text;
		}

		/// <summary>
		/// Moves the dropped selection into this group before the base handler runs.
		/// </summary>
		public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
		{
			AddInObjects(view.Selection, view);
			return base.OnSelectionDropped(evt, view);
		}

		public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
		{
			base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
		}

		public override ContextMenuStrip GetContextMenuStrip(GoView view)
		{
			if (ValidMenu == false)
				return null;

			DesignerDrawView dview = view as DesignerDrawView;
			if (dview == null)
				return null;

			DesignerContextMenu menu = new DesignerContextMenu(dview);
			menu.Tag = this;
			menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

			// Enabled only when CanOpenEditor finds a child component with a usable editor.
			ToolStripMenuItem itemOpen = new ToolStripMenuItem("Open Component Editor", null, dview.OnClickOpenEditor);
			itemOpen.Enabled = CanOpenEditor();
			menu.Items.Add(itemOpen);

			menu.Items.Add(new ToolStripSeparator());

			Image copyImage = SvgReaderInstance.instance().FromSVGIcon("copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
			ToolStripMenuItem itemCopy = new ToolStripMenuItem("Copy", copyImage, dview.OnClickCopy);
			itemCopy.Enabled = dview.CanCopy();
			itemCopy.ShortcutKeyDisplayString = "Ctrl+C";
			menu.Items.Add(itemCopy);

			ToolStripMenuItem itemPasteParam = new ToolStripMenuItem("Paste Parameters", null, dview.OnClickPasteParameters);
			itemPasteParam.Enabled = dview.CanPasteParameters();
			itemPasteParam.ShortcutKeyDisplayString = "Shift+V";
			menu.Items.Add(itemPasteParam);

			return menu;
		}

		/// <summary>
		/// Non-DesignerDrawView views return false without opening anything; otherwise the editor
		/// opens whether or not CanOpenEditor would allow it.
		/// </summary>
		public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
		{
			DesignerDrawView dview = view as DesignerDrawView;
			if (dview == null)
				return false;

			dview.OpenEditor();

			return base.OnDoubleClick(evt, view);
		}

		/// <summary>
		/// Scans child ComponentNodes and stops at the first whose DBComponent has an Editor with a
		/// non-empty EditorType and Path. An empty group yields false.
		/// </summary>
		protected virtual bool CanOpenEditor()
		{
			bool can = false;

			foreach (GoObject child in GetTypeMatchObjects(this, typeof(ComponentNode)))
			{
				var node = child as ComponentNode;
				if (node != null)
				{
					var dbInfo = node.DatabaseInfo as DBComponent;
					if (dbInfo != null)
					{
						if (dbInfo.Editor != null &&
							dbInfo.Editor.EditorType != string.Empty &&
							dbInfo.Editor.Path != string.Empty)
						{
							can = true;
							break;
						}
					}
				}
			}

			return can;
		}

		/// <summary>
		/// A true result from the base check is downgraded to false unless some gathered memory
		/// lists "copy" among its Uses.
		/// </summary>
		public override bool CanCopy()
		{
			bool can = base.CanCopy();

			if (can)
			{
				can = false;
				foreach (MemoryInfo mem in GetMemories())
				{
					if (mem.Uses.Contains("copy"))
					{
						can = true;
						break;
					}
				}
			}

			return can;
		}

		/// <summary>
		/// Paste Parameters follows exactly the same rule as copying.
		/// </summary>
		public override bool CanPasteParameters()
		{
			return CanCopy();
		}

		/// <summary>
		/// Builds a new list on each call, appending each child ComponentNode's memories in child
		/// order and skipping nodes whose Memories is null.
		/// </summary>
		public List<MemoryInfo> GetMemories()
		{
			List<MemoryInfo> memories = new List<MemoryInfo>();

			if (CptMode)
			{
				foreach (GoObject child in GetTypeMatchObjects(this, typeof(ComponentNode)))
				{
					var node = child as ComponentNode;
					if (node != null && node.Memories != null)
						memories.AddRange(node.Memories);
				}
			}

			return memories;
		}
	}
}
