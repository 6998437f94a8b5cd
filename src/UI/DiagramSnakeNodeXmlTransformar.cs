/*
 * Reads and writes DiagramSnakeNode objects as XML "Snake" elements through the GoXmlTransformer
 * framework. On save, GenerateAttributes writes the node's ids, snake name, look, segment steps
 * and optional copy source as attributes. On load, Allocate creates a blank node,
 * ConsumeAttributes fills it from the attributes, and ConsumeChild adds each nested child element
 * to it. The saved name must match one of the two global snake objects for the widget and its look
 * to be restored.
 */
using System;
using Northwoods.Go.Xml;
using Northwoods.Go;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Northwoods.Go.Draw;
using System.Drawing.Design;

namespace Designer.UI
{
	class DiagramSnakeNodeXmlTransformar : GoXmlTransformer
	{
		/// <summary>
		/// Both GenerateAttributes and ConsumeAttributes use these keys, so renaming one stops
		/// existing files from loading that value.
		/// </summary>
		static private string ELM_KEY = "Snake";
		static private string ATTR_KEY_UID = "uid";
		static private string ATTR_KEY_NAME = "name";
		static private string ATTR_KEY_DEV = "dev";
		static private string ATTR_KEY_TYPE = "type";
		static private string ATTR_KEY_POS = "pos";
		static private string ATTR_KEY_SIZE = "size";
		static private string ATTR_KEY_LABEL = "label";
		static private string ATTR_KEY_LABEL_COLOR = "label_color";
		static private string ATTR_KEY_FONT = "font";
		static private string ATTR_KEY_BG_COLOR = "bg_color";
		static private string ATTR_KEY_FG_COLOR = "fg_color";
		static private string ATTR_KEY_BD_COLOR = "bd_color";
        static private string ATTR_KEY_BRUSH_STYLE = "brush_style";
        static private string ATTR_KEY_FROM_SEGMENT = "from_segment";
        static private string ATTR_KEY_TO_SEGMENT = "to_segment";
        static private string ATTR_KEY_COPY_SRC_UID = "copy_src_uid";

		public DiagramSnakeNodeXmlTransformar()
		{
			TransformerType = typeof(DiagramSnakeNode);
			ElementName = ELM_KEY;
			// Ports are written as nested child elements, and each child read back is passed to
			// ConsumeChild.
			IdAttributeUsedForSharedObjects = true;
			GeneratesPortsAsChildElements = true;
			BodyConsumesChildElements = true;
		}

		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			DiagramSnakeNode annotation = obj as DiagramSnakeNode;
			if (annotation != null)
			{
				// GUIDs are written in the "B" (braced) format, which Guid.Parse in
				// ConsumeAttributes accepts on read.
				WriteAttrVal(ATTR_KEY_UID, annotation.UID.ToString("B"));
				WriteAttrVal(ATTR_KEY_NAME, annotation.Info.Node.Snake.Name);
				WriteAttrVal(ATTR_KEY_DEV, annotation.DevUID.ToString("B"));
				WriteAttrVal(ATTR_KEY_TYPE, annotation.Info.Type);
				// The casts select the float overloads; on read the values are rounded up to whole
				// numbers with Ceiling.
				WriteAttrVal(ATTR_KEY_POS, (System.Drawing.PointF)annotation.Info.Location);
				WriteAttrVal(ATTR_KEY_SIZE, (System.Drawing.SizeF)annotation.Info.Size);
				WriteAttrVal(ATTR_KEY_LABEL, annotation.Info.Label);
				WriteAttrVal(ATTR_KEY_LABEL_COLOR, annotation.Info.TextColor);
				WriteAttrVal(ATTR_KEY_BG_COLOR, annotation.Info.BackColor);
				WriteAttrVal(ATTR_KEY_FG_COLOR, annotation.Info.ForegroundColor);
				WriteAttrVal(ATTR_KEY_BD_COLOR, annotation.Info.BorderColor);
                // The brush style is stored as its integer enum value and cast back on read.
                WriteAttrVal(ATTR_KEY_BRUSH_STYLE, (int)annotation.Info.BrushStyle);

				FontConverter fconv = new FontConverter();
				// The invariant-culture string lets the font text be parsed back the same way on
				// any locale.
				WriteAttrVal(ATTR_KEY_FONT, fconv.ConvertToInvariantString(annotation.Info.Font));

                WriteAttrVal(ATTR_KEY_FROM_SEGMENT, annotation.Info.FromEndSegmentLengthStep);
                WriteAttrVal(ATTR_KEY_TO_SEGMENT, annotation.Info.ToEndSegmentLengthStep);

                // The copy-source uid is only written when CopyInfo is set, and the reader
                // restores it only if the attribute is present.
                if (annotation.CopyInfo != null)
                {
                    WriteAttrVal(ATTR_KEY_COPY_SRC_UID, annotation.CopyInfo.UID.ToString("B"));
                }
			}
		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			DiagramSnakeNode annotation = obj as DiagramSnakeNode;
			if (annotation != null)
			{
				// Absent attributes fall back to null or Empty defaults, which pass unchanged into
				// the setters below.
				string u = StringAttr(ATTR_KEY_UID, null);
				string d = StringAttr(ATTR_KEY_DEV, null);
				string t = StringAttr(ATTR_KEY_TYPE, null);
				PointF p = PointFAttr(ATTR_KEY_POS, PointF.Empty);
				SizeF s = SizeFAttr(ATTR_KEY_SIZE, SizeF.Empty);
				string l = StringAttr(ATTR_KEY_LABEL, null);
				Color lc = ColorAttr(ATTR_KEY_LABEL_COLOR, Color.Empty);
				Color bcl = ColorAttr(ATTR_KEY_BG_COLOR, Color.Empty);
				Color fgcl = ColorAttr(ATTR_KEY_FG_COLOR, Color.Empty);
				Color bdcl = ColorAttr(ATTR_KEY_BD_COLOR, Color.Empty);
                // Elements without a brush_style attribute load with GoBrushStyle.None.
                GoBrushStyle brushstyle = GoBrushStyle.None;
                if (IsAttrPresent(ATTR_KEY_BRUSH_STYLE))
                    brushstyle = (GoBrushStyle)Int32Attr(ATTR_KEY_BRUSH_STYLE, (int)GoBrushStyle.None);
				FontConverter fconv = new FontConverter();
				Font f = fconv.ConvertFromInvariantString(StringAttr(ATTR_KEY_FONT, null)) as Font;

                float fromstep = SingleAttr(ATTR_KEY_FROM_SEGMENT, 0f);
                float tostep = SingleAttr(ATTR_KEY_TO_SEGMENT, 0f);

                Memory.Snake snake = null;
                string name = StringAttr(ATTR_KEY_NAME, null);
                // The name picks one of two shared snake instances from the global database; any
                // other name leaves snake null, so the node keeps the placeholder state from
                // Allocate.
                if (name == "SnakeInput")
                    snake = Memory.GlobalDatabaseInstance.instance().SnakeInput;
                else if (name == "SnakeOutput")
                    snake = Memory.GlobalDatabaseInstance.instance().SnakeOutput;

                if (snake != null)
                {
                    // Guid.Parse throws if uid or dev is absent (null) or malformed. The empty
                    // label and 10x10 size given here are replaced by the Info setters that
                    // follow.
                    annotation.InitializeWidget(Guid.Parse(u),
                                                snake,
                                                0,
                                                Guid.Parse(d),
                                                string.Empty,
                                                new SizeF(10, 10),
                                                true);
                    annotation.Type = t;

                    // Ceiling rounds each coordinate up, e.g. a saved position of (10.2, 5.0)
                    // becomes (11, 5).
                    annotation.Info.Location = Point.Ceiling(p);
                    annotation.Info.SetSize(Size.Ceiling(s));
                    annotation.Info.SetLabel(l);
                    annotation.Info.SetTextColor(lc);
                    annotation.Info.SetBackColor(bcl);
                    annotation.Info.SetForegroundColor(fgcl);
                    annotation.Info.SetBorderColor(bdcl);
                    annotation.Info.SetFont(f);
                    annotation.Info.SetBrushStyle(brushstyle);

                    annotation.Info.SetFromEndSegmentLengthStep(fromstep);
                    annotation.Info.SetToEndSegmentLengthStep(tostep);
                }
                // The copy source is restored whether or not the snake name was recognized.
                if (IsAttrPresent(ATTR_KEY_COPY_SRC_UID))
                {
                    string copysrc = StringAttr(ATTR_KEY_COPY_SRC_UID, null);
                    annotation.CopyInfo = new DiagramSnakeNodeCopyInfo(Guid.Parse(copysrc));
                }
			}
		}

		public override object Allocate()
		{
			// The blank node has empty GUIDs and no snake; ConsumeAttributes supplies the real
			// values afterwards.
			return new DiagramSnakeNode(Guid.Empty, null, 0, Guid.Empty, string.Empty, new SizeF(10, 10));
		}

		public override void ConsumeChild(object parent, object child)
		{
			base.ConsumeChild(parent, child);

			DiagramSnakeNode group = parent as DiagramSnakeNode;
			// The parent is cast without a check, and each child element's object becomes a member
			// of the node's group.
			group.Add(child as GoObject);
		}
	}
}
