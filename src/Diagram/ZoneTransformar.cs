/*
 * Turns a tuning zone into XML and back. Writing puts the label, icon position, minimum box size
 * and each style value that differs from the zone style's default into attributes, and writes
 * every channel as one tab-separated text line. Reading starts in ConsumeAttributes, which
 * initializes the zone, restyles it and sets its minimum size. ConsumeBody then feeds each valid
 * line to ZoneNode.AddChannel, which rebuilds the device rows and the box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Database;

namespace Designer.Diagram
{
	/// <summary>
	/// Reads and writes ZoneNode elements ("Zone") of the tuning sheet. The label, position, box
	/// size and the style values that differ from the zone style are attributes; the zone's
	/// channels are the element's text, one channel per line:
	/// dev_uniq_id TAB unit id TAB channel count of the device TAB channel number TAB device
	/// label TAB channel label (the two labels URI-escaped).
	/// </summary>
	class ZoneTransformar : DesignerTransformer
	{
		private static readonly string ELM_KEY = "Zone";

		private static readonly string ATTR_LABEL = "label";
		private static readonly string ATTR_POS = "pos";
		private static readonly string ATTR_SIZE = "size";
		private static readonly string ATTR_FONT = "font";
		private static readonly string ATTR_FONT_COLOR = "font_color";
		private static readonly string ATTR_BG_COLOR = "bg_color";
		private static readonly string ATTR_FG_COLOR = "fg_color";
		private static readonly string ATTR_BD_COLOR = "bd_color";
		private static readonly string ATTR_BRUSH_STYLE = "brush_style";

		/// <summary>
		/// Labels are URI-escaped before writing, so a tab or line break inside a label becomes %09
		/// or %0A and cannot split a field or a line.
		/// </summary>
		private const char FIELD_SEPARATOR = '\t';

		public ZoneTransformar()
		{
			TransformerType = typeof(ZoneNode);
			ElementName = ELM_KEY;
			IdAttributeUsedForSharedObjects = true;
		}

		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			ZoneNode zone = obj as ZoneNode;
			if (zone == null)
			{
				return;
			}

			WriteAttrVal(ATTR_LABEL, zone.TopLabel != null ? zone.TopLabel.Text : string.Empty);
			WriteAttrVal(ATTR_POS, zone.Icon.Location);
			// The minimum size is written, not the current box size; on load the box grows again
			// to fit its channel rows.
			WriteAttrVal(ATTR_SIZE, zone.BaseSize);

			DesignerRectangle icon = zone.Icon as DesignerRectangle;
			DBZone dbInfo = zone.DatabaseInfo as DBZone;
			// Without the style's default values, no style attribute is written, and reading keeps
			// the zone style's own look.
			DBZone defInfo = (dbInfo != null) ? dbInfo.Default as DBZone : null;
			if (icon == null || defInfo == null || zone.TopLabel == null)
			{
				return;
			}

			FontStyle style = FontStyle.Regular;
			if (defInfo.FontBold) { style |= FontStyle.Bold; }
			if (defInfo.FontItalic) { style |= FontStyle.Italic; }
			if (defInfo.FontStrikeout) { style |= FontStyle.Strikeout; }
			if (defInfo.FontUnderline) { style |= FontStyle.Underline; }
			// The font is built the same way CreateTopLabel builds it, so an unchanged label font
			// compares equal and is left out.
			Font defFont = new Font(defInfo.FontName, defInfo.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

			if (zone.TopLabel.PointFont != null && !zone.TopLabel.PointFont.Equals(defFont))
			{
				// The invariant string form keeps the value readable by ConvertFromInvariantString
				// under any culture.
				WriteAttrVal(ATTR_FONT, new FontConverter().ConvertToInvariantString(zone.TopLabel.PointFont));
			}
			if (zone.TopLabel.TextColor != defInfo.FontColor)
			{
				WriteAttrVal(ATTR_FONT_COLOR, zone.TopLabel.TextColor);
			}
			if (icon.BrushColor != defInfo.BackColor)
			{
				WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
			}
			if (icon.BrushForeColor != defInfo.ForeColor)
			{
				WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
			}
			if (icon.PenColor != defInfo.BorderColor)
			{
				WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
			}
			// The brush style is compared by name with the style's string but written as its
			// integer, which ConsumeAttributes casts back.
			if (icon.BrushStyle.ToString() != defInfo.BrushStyle)
			{
				WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
			}
		}

		public override void GenerateBody(object obj)
		{
			base.GenerateBody(obj);

			ZoneNode zone = obj as ZoneNode;
			if (zone == null)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			foreach (ZoneDevice dev in zone.Devices)
			{
				foreach (ZoneChannel ch in dev.Channels)
				{
					// Example: device dev1, unit 2, 8 channels, channel 3 labeled "In 3", device
					// label "Amp A" gives dev1 TAB 2 TAB 8 TAB 3 TAB Amp%20A TAB In%203.
					sb.Append(dev.DeviceUID).Append(FIELD_SEPARATOR)
					  .Append(dev.UnitID.ToString(CultureInfo.InvariantCulture)).Append(FIELD_SEPARATOR)
					  .Append(dev.ChannelNumMax.ToString(CultureInfo.InvariantCulture)).Append(FIELD_SEPARATOR)
					  .Append(ch.ChannelIndex.ToString(CultureInfo.InvariantCulture)).Append(FIELD_SEPARATOR)
					  .Append(Uri.EscapeDataString(dev.DeviceLabel ?? string.Empty)).Append(FIELD_SEPARATOR)
					  .Append(Uri.EscapeDataString(ch.Name ?? string.Empty))
					  .Append('\n');
				}
			}
			// A zone without channels gets no text body.
			if (0 < sb.Length)
			{
				WriteTextBody(sb.ToString());
			}
		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			ZoneNode zone = obj as ZoneNode;
			if (zone == null)
			{
				return;
			}

			string uid = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");
			DesignerDocumentXmlReader reader = Reader as DesignerDocumentXmlReader;
			// When replacing, for example on paste, the zone gets a new unique id, and the reader
			// maps the new id to the stored one.
			if (IsReplace)
			{
				string newUID = GuidCreator.NewGuid();
				reader.ReplaceUniqIDs.Add(newUID, uid);
				uid = newUID;
			}

			zone.Initialize(uid, StringAttr(ATTR_LABEL, string.Empty));

			DesignerRectangle icon = zone.Icon as DesignerRectangle;
			if (icon == null)
			{
				return;
			}

			// The reader's offset moves the zone. For example, a stored position of 300,200 with
			// an offset of 100,50 becomes 200,150.
			PointF offset = (reader != null) ? reader.OffsetPoint : PointF.Empty;
			PointF pos = PointFAttr(ATTR_POS, icon.Location);
			icon.Location = new PointF(pos.X - offset.X, pos.Y - offset.Y);

			if (zone.TopLabel != null && IsAttrPresent(ATTR_FONT))
			{
				Font pointFont = new FontConverter().ConvertFromInvariantString(StringAttr(ATTR_FONT, "")) as Font;
				if (pointFont != null)
				{
					Font pixelFont;
					FontConvertion.ConvertUnitPt2Pix(pointFont, out pixelFont);
					zone.TopLabel.PointFont = pointFont;
					zone.TopLabel.Font = pixelFont;
				}
			}
			if (zone.TopLabel != null)
			{
				// Each attribute read falls back to the current value, so a missing attribute
				// keeps the zone style's value.
				zone.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, zone.TopLabel.TextColor);
			}
			icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
			icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
			icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
			icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

			// This comes last because the BaseSize setter lays the zone out again.
			zone.BaseSize = SizeFAttr(ATTR_SIZE, zone.BaseSize);
		}

		public override void ConsumeBody(object obj)
		{
			base.ConsumeBody(obj);

			ZoneNode zone = obj as ZoneNode;
			if (zone == null)
			{
				return;
			}

			string body = ReadTextBody();
			if (string.IsNullOrEmpty(body))
			{
				return;
			}
			// Splitting on both line-break characters and dropping empty entries accepts LF and
			// CRLF text alike.
			foreach (string line in body.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] fields = line.Split(FIELD_SEPARATOR);
				// A line with too few fields or a non-numeric number is skipped without notice,
				// and extra fields are ignored.
				if (fields.Length < 6)
				{
					continue;
				}
				int unitID, chNumMax, chNo;
				if (!int.TryParse(fields[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out unitID) ||
					!int.TryParse(fields[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out chNumMax) ||
					!int.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out chNo))
				{
					continue;
				}
				// The first line of a device creates its row, with a channel count of at least 1,
				// and sorts the rows. Later lines reuse that row, so the label and unit id from
				// the first line are the ones kept.
				zone.AddChannel(fields[0].Trim(), Uri.UnescapeDataString(fields[4]), unitID, chNumMax, chNo, Uri.UnescapeDataString(fields[5]));
			}
		}
	}
}
