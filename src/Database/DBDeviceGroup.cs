/*
 * Loads, saves and resets the look of a part edited in the part editor: font, colours, brush style
 * and size, plus an optional editor reference. Build reads these values from the part's own XML
 * file at FilePath after the base data loads, and ResetStyle reads the same values again from that
 * file. SaveStyle and LoadStyle keep user overrides in a separate Object.xml under StyleDirPath.
 * Style elements whose names this class does not know are handed to AddUnknownStyle on load and
 * written back from GetUnknownStyleInfo on save, so they survive a round trip. All shown methods
 * report failure by returning false and swallow exceptions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Xml;
using Northwoods.Go;

namespace Designer.Database
{
	/// <summary>
	/// 部品編集画面で編集対象となる部品情報の基本クラス
	/// </summary>
	internal class DBDeviceGroup : DBObject
	{
		/// <summary>
		/// フォントの名前
		/// </summary>
		public string FontName { get { return m_fontName; } set { m_fontName = value; } }
		private string m_fontName = string.Empty;
		/// <summary>
		/// フォントのサイズ
		/// </summary>
		public float FontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		private float m_fontSize = 0;
		/// <summary>
		/// フォントの文字を太字にするかどうか
		/// </summary>
		public bool FontBold { get { return m_fontBold; } set { m_fontBold = value; } }
		private bool m_fontBold = false;
		/// <summary>
		/// フォントの文字を斜体にするかどうか
		/// </summary>
		public bool FontItalic { get { return m_fontItalic; } set { m_fontItalic = value; } }
		private bool m_fontItalic = false;
		/// <summary>
		/// フォントの文字に打ち消し線を付けるかどうか
		/// </summary>
		public bool FontStrikeout { get { return m_fontStrikeout; } set { m_fontStrikeout = value; } }
		private bool m_fontStrikeout = false;
		/// <summary>
		/// フォントの文字に下線を付けるかどうか
		/// </summary>
		public bool FontUnderline { get { return m_fontUnderline; } set { m_fontUnderline = value; } }
		private bool m_fontUnderline = false;
		/// <summary>
		/// フォントの色
		/// </summary>
		public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }
		private Color m_fontColor = Color.Empty;
		/// <summary>
		/// 背景色
		/// </summary>
		public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }
		private Color m_backColor = Color.Empty;
		/// <summary>
		/// 文字の色
		/// </summary>
		public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }
		private Color m_foreColor = Color.Empty;
		/// <summary>
		/// 枠の色
		/// </summary>
		public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }
		private Color m_borderColor = Color.Empty;
		/// <summary>
		/// ブラシの種類
		/// </summary>
		public string BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; } }
		private string m_brushStyle = string.Empty;
		/// <summary>
		/// 幅
		/// </summary>
		public float Width { get { return m_width; } set { m_width = value; } }
		private float m_width = 0;
		/// <summary>
		/// 高さ
		/// </summary>
		public float Height { get { return m_height; } set { m_height = value; } }
		private float m_height = 0;

		///タグ情報の設定
		private const string TAG_FONT_NAME = "FontName";
		private const string TAG_FONT_SIZE = "FontSize";
		private const string TAG_FONT_BOLD = "FontBold";
		private const string TAG_FONT_ITALIC = "FontItalic";
		private const string TAG_FONT_STRIKEOUT = "FontStrikeout";
		private const string TAG_FONT_UNDERLINE = "FontUnderline";
		private const string TAG_FONT_COLOR = "FontColor";
		private const string TAG_BACK_COLOR = "BackgroundColor";
		private const string TAG_FORE_COLOR = "ForegroundColor";
		private const string TAG_BORDER_COLOR = "BorderColor";
		private const string TAG_BRUSH_STYLE = "BrushStyle";
		private const string TAG_WIDTH = "Width";
		private const string TAG_HEIGHT = "Height";
		private const string TAG_EDITOR = "Editor";
		private const string TAG_EDITOR_PATH = "EditorPath";
		private const string TAG_EDITOR_TYPE = "EditorType";

		/// <summary>
		/// Stays null unless Build finds an Editor element and LoadEditor succeeds; nothing shown
		/// clears it afterwards.
		/// </summary>
		private EditorInfo m_editorInfo = null;
		public EditorInfo Editor { get { return m_editorInfo; } }

		/// <summary>
		/// デバイスに固有のスタイル情報が記録されているディレクトリパスを返します。
		/// </summary>
		public string StyleDirPath { get { return Database.StyleDirPath + "/Object/" + DatabaseKey; } }

		/// <summary>
		/// Builds a per-key folder layout with Object.xml inside it, unlike StyleDirPath's
		/// Object/key folder; no shown method reads or writes this path.
		/// </summary>
		public string LegacyStyleFilePath { get { return Database.StyleDirPath + "/" + DatabaseKey + "/Object.xml"; } }

		public DBDeviceGroup(string path, DesignerDatabase database)
			: base(path, database)
		{
		}

		/// <summary>
		/// 開きます
		/// </summary>
		/// <returns>開けた？</returns>
		public override bool Build()
		{
			// base.Build runs first, so a failing base load stops the method before the part file
			// is opened; any exception, such as malformed XML or a bad colour string, is turned
			// into false.
			try
			{
				//基本データ
				if (!base.Build())
				{
					return false;
				}

				//ファイルの存在チェック
				if (!File.Exists(FilePath)) { return false; }

				//ファイル読み込み
				XmlDocument xml = new XmlDocument();
				if (xml == null) { return false; }
				// TAG_ROOT is not declared here and must come from the base class; the first
				// element with that name anywhere in the document is used as the root.
				xml.Load(FilePath);

				//ルート
				if (xml.GetElementsByTagName(TAG_ROOT).Count <= 0) { return false; }
				XmlElement root = xml.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (root == null) { return false; }

				//部品の情報
				XmlElement fontname = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				XmlElement fontsize = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				XmlElement fontbold = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				XmlElement fontitalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				XmlElement fontstrikeout = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				XmlElement fontunderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				XmlElement fontcolor = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement backgroundcolor = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement forgroundcolor = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement bordercolor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement brushstyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement width = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
				XmlElement height = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;

				// An XmlNodeList indexer returns null past its end, so each lookup above yields
				// null when its tag is missing; all thirteen elements are required.
				// GetElementsByTagName searches all descendants, so a nested element with the same
				// name also counts.
				if (null == fontname ||
						null == fontsize ||
						null == fontbold ||
						null == fontitalic ||
						null == fontstrikeout ||
						null == fontunderline ||
						null == fontcolor ||
						null == backgroundcolor ||
						null == forgroundcolor ||
						null == bordercolor ||
						null == brushstyle ||
						null == width ||
						null == height)
				{
					return false;
				}

				m_fontName = fontname.InnerText;
				// TryParse writes 0 or false into the field when the text does not parse, so a bad
				// value replaces the old one instead of keeping it. Numbers here are read with the
				// invariant culture, so "12.5" always means twelve and a half.
				float.TryParse(fontsize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(fontbold.InnerText, out m_fontBold);
				bool.TryParse(fontitalic.InnerText, out m_fontItalic);
				bool.TryParse(fontstrikeout.InnerText, out m_fontStrikeout);
				bool.TryParse(fontunderline.InnerText, out m_fontUnderline);
				// Convert.ToInt32 with base 16 accepts an optional 0x prefix. For example,
				// "0xFF0000FF" becomes -16776961, which gives alpha FF, red 00, green 00 and blue
				// FF. Bad text throws, and the method returns false. Fields assigned above keep
				// their new values in that case.
				m_fontColor = Color.FromArgb(Convert.ToInt32(fontcolor.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(backgroundcolor.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(forgroundcolor.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(bordercolor.InnerText, 16));
				m_brushStyle = brushstyle.InnerText;
				float.TryParse(width.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
				float.TryParse(height.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);

				//Editor情報
				if (0 < root.GetElementsByTagName(TAG_EDITOR).Count)
				{
					// The Editor element is optional, but when it is present a failing LoadEditor
					// makes the whole Build fail.
					XmlElement editor = root.GetElementsByTagName(TAG_EDITOR)[0] as XmlElement;
					if (null != editor)
					{
						if (!LoadEditor(editor))
						{
							return false;
						}
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Needs both EditorPath and EditorType under the given element; if either is missing the
		/// method returns false and m_editorInfo keeps its previous value.
		/// </summary>
		public virtual bool LoadEditor(XmlElement elm)
		{
			try
			{
				XmlElement editorPath = elm.GetElementsByTagName(TAG_EDITOR_PATH)[0] as XmlElement;
				XmlElement editorType = elm.GetElementsByTagName(TAG_EDITOR_TYPE)[0] as XmlElement;
				if (null == editorPath || null == editorType) { return false; }

				string fileName = editorPath.InnerText;
				string typeName = editorType.InnerText;

				// Only the file name and the type name come from XML; the other three EditorInfo
				// arguments are passed as empty strings.
				m_editorInfo = new EditorInfo(fileName, "", typeName, "", "");
				if (null == m_editorInfo) { return false; }
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the current field values as one root element with child elements in a fixed
		/// order, then the unknown entries, to StyleDirPath/Object.xml. Any existing file there is
		/// overwritten.
		/// </summary>
		public override bool SaveStyle()
		{
			try
			{
				var dirPath = StyleDirPath;
				if (!Directory.Exists(dirPath))
				{
					// The directory is created before the XML is built, so a later failure can
					// leave an empty directory behind.
					Directory.CreateDirectory(dirPath);
				}

				XmlDocument xml = new XmlDocument();
				if (null == xml) { return false; }

				XmlElement root = xml.CreateElement(TAG_ROOT);
				if (null == root) { return false; }

				XmlElement fontName = xml.CreateElement(TAG_FONT_NAME);
				if (null == fontName) { return false; }
				fontName.InnerText = m_fontName;
				root.AppendChild(fontName);

				XmlElement fontSize = xml.CreateElement(TAG_FONT_SIZE);
				if (null == fontSize) { return false; }
				// Uses the current culture, unlike Build's invariant parsing; LoadStyle reads
				// these values back with the current culture as well.
				fontSize.InnerText = m_fontSize.ToString();
				root.AppendChild(fontSize);

				XmlElement fontBold = xml.CreateElement(TAG_FONT_BOLD);
				if (null == fontBold) { return false; }
				// Written in lower case as "true" or "false"; bool.TryParse ignores case, so both
				// readers accept it.
				fontBold.InnerText = m_fontBold.ToString().ToLower();
				root.AppendChild(fontBold);

				XmlElement fontItalic = xml.CreateElement(TAG_FONT_ITALIC);
				if (null == fontItalic) { return false; }
				fontItalic.InnerText = m_fontItalic.ToString().ToLower();
				root.AppendChild(fontItalic);

				XmlElement fontStrikeout = xml.CreateElement(TAG_FONT_STRIKEOUT);
				if (null == fontStrikeout) { return false; }
				fontStrikeout.InnerText = m_fontStrikeout.ToString().ToLower();
				root.AppendChild(fontStrikeout);

				XmlElement fontUnderline = xml.CreateElement(TAG_FONT_UNDERLINE);
				if (null == fontUnderline) { return false; }
				fontUnderline.InnerText = m_fontUnderline.ToString().ToLower();
				root.AppendChild(fontUnderline);

				XmlElement fontColor = xml.CreateElement(TAG_FONT_COLOR);
				if (null == fontColor) { return false; }
				// ToArgb is a signed int, and hex formatting of a negative int prints its full
				// eight digits. Opaque red, for example, becomes "0xFFFF0000". Color.Empty has
				// ARGB 0 and is written as "0x00", because X2 only pads to two digits.
				fontColor.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
				root.AppendChild(fontColor);

				XmlElement backcolor = xml.CreateElement(TAG_BACK_COLOR);
				if (null == backcolor) { return false; }
				backcolor.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
				root.AppendChild(backcolor);

				XmlElement forkeColor = xml.CreateElement(TAG_FORE_COLOR);
				if (null == forkeColor) { return false; }
				forkeColor.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
				root.AppendChild(forkeColor);

				XmlElement borderColor = xml.CreateElement(TAG_BORDER_COLOR);
				if (null == borderColor) { return false; }
				borderColor.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
				root.AppendChild(borderColor);

				XmlElement brushStyle = xml.CreateElement(TAG_BRUSH_STYLE);
				if (null == brushStyle) { return false; }
				brushStyle.InnerText = m_brushStyle;
				root.AppendChild(brushStyle);

				XmlElement width = xml.CreateElement(TAG_WIDTH);
				if (null == width) { return false; }
				width.InnerText = m_width.ToString();
				root.AppendChild(width);

				XmlElement height = xml.CreateElement(TAG_HEIGHT);
				if (null == height) { return false; }
				height.InnerText = m_height.ToString();
				root.AppendChild(height);

				// Each key becomes an element name, so a key that is not a valid XML name makes
				// CreateElement throw and the save returns false.
				foreach (var info in GetUnknownStyleInfo())
				{
					var elm = xml.CreateElement(info.Key);
					if (null == elm) { return false; }
					elm.InnerText = info.Value;
					root.AppendChild(elm);
				}

				xml.AppendChild(root);

				xml.Save(dirPath + "/Object.xml");
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Applies overrides from StyleDirPath/Object.xml on top of the values already loaded. A
		/// missing file counts as success and changes nothing.
		/// </summary>
		public override bool LoadStyle()
		{
			try
			{
				string filepath = StyleDirPath + "/Object.xml";

				//ファイルの存在チェック
				if (!File.Exists(filepath)) { return true; }

				//ファイル読み込み
				XmlDocument xml = new XmlDocument();
				if (xml == null) { return false; }
				xml.Load(filepath);

				//ルート
				if (xml.ChildNodes.Count <= 0) { return false; }
				// The first child node of the document must be the element root. If a comment or
				// other non-element node comes first, the method returns false.
				XmlElement root = xml.ChildNodes[0] as XmlElement;
				if (null == root) { return false; }

				// Only direct children are examined, and non-element nodes such as text or
				// comments are skipped. When a known tag appears twice, the later value wins.
				foreach (var elemNode in root.ChildNodes)
				{
					var elem = elemNode as XmlElement;

					if (null != elem)
					{
						if (elem.Name == TAG_FONT_NAME)
						{
							m_fontName = elem.InnerText;
						}
						else if (elem.Name == TAG_FONT_SIZE)
						{
							// Unlike Build, this parse uses the current culture, matching what
							// SaveStyle writes; on failure the field becomes 0.
							float.TryParse(elem.InnerText, out m_fontSize);
						}
						else if (elem.Name == TAG_FONT_BOLD)
						{
							bool.TryParse(elem.InnerText, out m_fontBold);
						}
						else if (elem.Name == TAG_FONT_ITALIC)
						{
							bool.TryParse(elem.InnerText, out m_fontItalic);
						}
						else if (elem.Name == TAG_FONT_STRIKEOUT)
						{
							bool.TryParse(elem.InnerText, out m_fontStrikeout);
						}
						else if (elem.Name == TAG_FONT_UNDERLINE)
						{
							bool.TryParse(elem.InnerText, out m_fontUnderline);
						}
						else if (elem.Name == TAG_FONT_COLOR)
						{
							var tmpDefaultColor = Color.Black;
							int dummy;
							// This tests whether the text, with "0x" removed, is a hex integer.
							// "0xFF00FF00" passes and is converted as in Build. Text that does not
							// pass goes to SimpleStringParse with black as the fallback colour.
							if (int.TryParse(elem.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out dummy))
							{
								m_fontColor = Color.FromArgb(Convert.ToInt32(elem.InnerText, 16));
							}
							else
							{
								// The same hex test and fallback are repeated for the background,
								// foreground and border colours below.
								m_fontColor = Common.DesignerColor.SimpleStringParse(tmpDefaultColor, elem.InnerText);
							}
						}
						else if (elem.Name == TAG_BACK_COLOR)
						{
							var tmpDefaultColor = Color.Black;
							int dummy;
							if (int.TryParse(elem.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out dummy))
							{
								m_backColor = Color.FromArgb(Convert.ToInt32(elem.InnerText, 16));
							}
							else
							{
								m_backColor = Common.DesignerColor.SimpleStringParse(tmpDefaultColor, elem.InnerText);
							}
						}
						else if (elem.Name == TAG_FORE_COLOR)
						{
							var tmpDefaultColor = Color.Black;
							int dummy;
							if (int.TryParse(elem.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out dummy))
							{
								m_foreColor = Color.FromArgb(Convert.ToInt32(elem.InnerText, 16));
							}
							else
							{
								m_foreColor = Common.DesignerColor.SimpleStringParse(tmpDefaultColor, elem.InnerText);
							}
						}
						else if (elem.Name == TAG_BORDER_COLOR)
						{
							var tmpDefaultColor = Color.Black;
							int dummy;
							if (int.TryParse(elem.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out dummy))
							{
								m_borderColor = Color.FromArgb(Convert.ToInt32(elem.InnerText, 16));
							}
							else
							{
								m_borderColor = Common.DesignerColor.SimpleStringParse(tmpDefaultColor, elem.InnerText);
							}
						}
						else if (elem.Name == TAG_BRUSH_STYLE)
						{
							m_brushStyle = elem.InnerText;
						}
						else if (elem.Name == TAG_WIDTH)
						{
							float.TryParse(elem.InnerText, out m_width);
						}
						else if (elem.Name == TAG_HEIGHT)
						{
							float.TryParse(elem.InnerText, out m_height);
						}
						else
						{
							// Any element this class does not recognise is kept through
							// AddUnknownStyle, so SaveStyle can write it back out.
							AddUnknownStyle(elem.Name, elem.InnerText);
						}
					}
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Rereads the style values from the part file at FilePath and overwrites any loaded
		/// overrides, using the same required elements and parsing as Build. It does not call the
		/// base class, does not touch the editor reference and does not remove unknown style
		/// entries.
		/// </summary>
		public override bool ResetStyle()
		{
			try
			{
				//ファイルの存在チェック
				if (!File.Exists(FilePath)) { return false; }

				//ファイル読み込み
				XmlDocument xml = new XmlDocument();
				if (xml == null) { return false; }
				xml.Load(FilePath);

				//ルート
				if (xml.GetElementsByTagName(TAG_ROOT).Count <= 0) { return false; }
				// As in Build, every one of the thirteen style elements must be present, or the
				// method returns false before any field changes.
				XmlElement root = xml.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (root == null) { return false; }

				//部品の情報
				XmlElement fontname = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				XmlElement fontsize = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				XmlElement fontbold = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				XmlElement fontitalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				XmlElement fontstrikeout = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				XmlElement fontunderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				XmlElement fontcolor = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement backgroundcolor = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement forgroundcolor = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement bordercolor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement brushstyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement width = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
				XmlElement height = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;

				if (null == fontname ||
						null == fontsize ||
						null == fontbold ||
						null == fontitalic ||
						null == fontstrikeout ||
						null == fontunderline ||
						null == fontcolor ||
						null == backgroundcolor ||
						null == forgroundcolor ||
						null == bordercolor ||
						null == brushstyle ||
						null == width ||
						null == height)
				{
					return false;
				}

				// Fields are assigned in order, so a colour that fails to parse leaves the font
				// fields already reset while the remaining fields keep their old values.
				m_fontName = fontname.InnerText;
				float.TryParse(fontsize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(fontbold.InnerText, out m_fontBold);
				bool.TryParse(fontitalic.InnerText, out m_fontItalic);
				bool.TryParse(fontstrikeout.InnerText, out m_fontStrikeout);
				bool.TryParse(fontunderline.InnerText, out m_fontUnderline);
				m_fontColor = Color.FromArgb(Convert.ToInt32(fontcolor.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(backgroundcolor.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(forgroundcolor.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(bordercolor.InnerText, 16));
				m_brushStyle = brushstyle.InnerText;
				float.TryParse(width.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
				float.TryParse(height.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
			}
			catch (Exception)
			{
				// Any exception, including a bad hex colour or an unreadable file, is reported
				// only as false.
				return false;
			}

			return true;
		}
	}
}
