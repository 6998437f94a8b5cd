/*
 * Loads a peripheral-device object definition from an XML file into fields for label, font,
 * colors, brush, size and wiring steps, plus a list of object type entries. Build fills these
 * fields from the definition file at FilePath. LoadStyle then overlays style values from a
 * separate Object.xml under StyleDirPath, and SaveStyle writes the current style values back to
 * that file. ResetStyle rereads only the style values from the definition file. Style elements
 * this class does not recognize go to AddUnknownStyle on load and are written back from
 * GetUnknownStyleInfo on save, so they survive a load and save.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

namespace Designer.Database
{
	class DBDCP : DBObject
	{
		/// <summary>
		/// Element names shared by the definition file and the style file; Label, Width, Height and
		/// the object type tags are only read from the definition file.
		/// </summary>
		private const string TAG_LABEL = "Label";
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
		private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
		private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";
		private const string TAG_OBJECT_TYPES = "ObjectTypes";
		private const string TAG_OBJECT_TYPE = "ObjectType";

		/// <summary>
		/// Attribute names on an ObjectType element that give an inclusive integer range, which
		/// LoadObjectTypes expands into one entry per value.
		/// </summary>
		private const string ATTR_KEY_OBJ_TYPE_MIN = "min";
		private const string ATTR_KEY_OBJ_TYPE_MAX = "max";

		/// <summary>
		/// Fields start empty or zero and keep those values until Build succeeds in reading past
		/// the element checks.
		/// </summary>
		string m_label = string.Empty;
		string m_fontName = string.Empty;
		float m_fontSize;
		bool m_fontBold;
		bool m_fontItalic;
		bool m_fontStrikeout;
		bool m_fontUnderline;
		/// <summary>
		/// Colors start as Color.Empty, whose ToArgb is 0, so saving before any load writes "0x00".
		/// </summary>
		Color m_fontColor = Color.Empty;
		Color m_backColor = Color.Empty;
		Color m_foreColor = Color.Empty;
		Color m_borderColor = Color.Empty;
		string m_brushStyle = string.Empty;
		float m_width;
		float m_height;
		float m_outputWiringStep;
		float m_inputWiringStep;

		/// <summary>
		/// Filled by LoadObjectTypes, which only appends, so entries from an earlier Build stay in
		/// the list if Build runs again.
		/// </summary>
		List<ObjectTypeInfo> m_objectTypeInfoList = new List<ObjectTypeInfo>();

		/// <summary>
		/// Label has no setter; only Build assigns it.
		/// </summary>
		public string Label { get { return m_label; } }
		public string FontName { get { return m_fontName; } set { m_fontName = value; } }
		public float FontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public bool FontBold { get { return m_fontBold; } set { m_fontBold = value; } }
		public bool FontItalic { get { return m_fontItalic; } set { m_fontItalic = value; } }
		public bool FontStrikeout { get { return m_fontStrikeout; } set { m_fontStrikeout = value; } }
		public bool FontUnderline { get { return m_fontUnderline; } set { m_fontUnderline = value; } }
		public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }
		public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }
		public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }
		public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }
		public string BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; } }
		public float Width { get { return m_width; } set { m_width = value; } }
		public float Height { get { return m_height; } set { m_height = value; } }
		public float OutputWiringStep { get { return m_outputWiringStep; } set { m_outputWiringStep = value; } }
		public float InputWiringStep { get { return m_inputWiringStep; } set { m_inputWiringStep = value; } }

		/// <summary>
		/// Returns the live list, so callers that add or remove entries change this object's state
		/// directly.
		/// </summary>
		public List<ObjectTypeInfo> ObjectTypeInfoList { get { return m_objectTypeInfoList; } }

		/// <summary>
		/// Linear search that returns the first entry whose ObjectTypeName matches exactly, or null
		/// when none matches or the list is empty.
		/// </summary>
		public ObjectTypeInfo GetObjectTypeInfo(string objectTypeName)
		{
			foreach (ObjectTypeInfo typeInfo in m_objectTypeInfoList) {
				if (typeInfo.ObjectTypeName == objectTypeName) {
					return typeInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Built fresh on each read from the database style root and this object's DatabaseKey;
		/// with a style root "styles" and key "K" it yields "styles/Object/PeripheralDevice/K". The
		/// style file is Object.xml inside that folder.
		/// </summary>
		public string StyleDirPath
		{
			get { return Database.StyleDirPath + "/" + "Object" + "/" + "PeripheralDevice" + "/" + DatabaseKey; }
		}

		public DBDCP(string path, DesignerDatabase database) : base(path, database) { }

		/// <summary>
		/// Returns true only if the base build succeeds, the file exists and parses, every required
		/// element is present and no conversion throws.
		/// </summary>
		public override bool Build()
		{
			try {
				if (!base.Build())
					return false;

				// ファイルが存在しない場合はエラーで終了
				if (File.Exists(FilePath) == false)
					return false;

				// NOTE : 標準ライブラリのXmlを使う
				XmlDocument doc = new XmlDocument();
				if (doc == null)
					return false;

				doc.Load(FilePath);

				// ルート要素なので先頭のものをもらってくる
				if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0)
					return false;
				// GetElementsByTagName searches descendants at any depth, so this takes the first
				// matching element in document order, not necessarily the document element.
				XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (root == null)
					return false;

				// Indexing an empty result list gives null instead of throwing, so a missing
				// element shows up as a null here and is caught by the check below.
				XmlElement labelElm = root.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
				XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				XmlElement fontUnderlineElm = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement foreColorElm = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement brushStyleElm = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement widthElm = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
				XmlElement heightElm = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
				XmlElement outputWiringStepElm = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
				XmlElement inputWiringStepElm = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

				if (
					labelElm == null
					|| fontNameElm == null
					|| fontSizeElm == null
					|| fontBoldElm == null
					|| fontItalicElm == null
					|| fontStrikeoutElm == null
					|| fontUnderlineElm == null
					|| fontColorElm == null
					|| backColorElm == null
					|| foreColorElm == null
					|| borderColorElm == null
					|| brushStyleElm == null
					|| widthElm == null
					|| heightElm == null
					|| outputWiringStepElm == null
					|| inputWiringStepElm == null
				)
				{
					// All sixteen elements are required here, including Label, Width and Height,
					// which ResetStyle does not read.
					return false;
				}

				// 値のセット
				m_label = labelElm.InnerText;
				m_fontName = fontNameElm.InnerText;
				// When TryParse fails it sets the field to 0 or false. A malformed number or flag
				// therefore resets the value instead of keeping the old one. Numbers are read with
				// the invariant culture, as the definition file writes them.
				float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
				bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
				bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
				bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
				// Convert.ToInt32 with base 16 accepts an optional "0x" prefix and reads eight hex
				// digits as a signed value: "0xFFFF0000" gives -65536, which FromArgb turns into
				// opaque red. Bad hex throws, the catch returns false, and fields already assigned
				// above keep their new values.
				m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
				m_brushStyle = brushStyleElm.InnerText;
				float.TryParse(widthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
				float.TryParse(heightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
				float.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
				float.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

				// オブジェクトタイプリストの取得
				if (0 < root.GetElementsByTagName(TAG_OBJECT_TYPES).Count) {
					XmlElement objectTypesElm = root.GetElementsByTagName(TAG_OBJECT_TYPES)[0] as XmlElement;
					if (objectTypesElm != null) {
						if (!LoadObjectTypes(objectTypesElm))
							return false;
					}
				}
			}
			// バリデーションエラー
			catch(Exception )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Collects every ObjectType element at any depth under elm and appends one or more
		/// ObjectTypeInfo entries for each. It returns false only for a null argument; int.Parse
		/// failures throw to Build's catch.
		/// </summary>
		protected virtual bool LoadObjectTypes(XmlElement elm)
		{
			if (elm == null)
				return false;

			foreach (XmlElement typeElm in elm.GetElementsByTagName(TAG_OBJECT_TYPE)) {
				if (typeElm == null)
					return false;

				// Both attributes are needed for the range form. With min="1" max="3" the loop
				// adds three entries built with 1, 2 and 3. If min is greater than max it adds
				// nothing. With either attribute missing, one entry is built from the element
				// alone.
				if (typeElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN) && typeElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX)) {
					int min = int.Parse(typeElm.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
					int max = int.Parse(typeElm.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);
					for (int i = min; i <= max; ++i) {
						ObjectTypeInfo info = new ObjectTypeInfo(typeElm, i);
						m_objectTypeInfoList.Add(info);
					}
				}
				else {
					ObjectTypeInfo info = new ObjectTypeInfo(typeElm);
					m_objectTypeInfoList.Add(info);
				}
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the style file from the current field values, creating the folder if needed and
		/// overwriting any existing Object.xml. Label, Width and Height are not written, so they
		/// always come from the definition file.
		/// </summary>
		public override bool SaveStyle()
		{
			try {
				string styleDirPath = StyleDirPath;
				if (Directory.Exists (styleDirPath) == false) {
					Directory.CreateDirectory (styleDirPath);
				}

				XmlDocument doc = new XmlDocument ();
				if (doc == null)
					return false;

				XmlElement root = doc.CreateElement (TAG_ROOT);
				if (root == null)
					return false;

				XmlElement fontNameElm = doc.CreateElement(TAG_FONT_NAME);
				if (fontNameElm == null)
					return false;
				else
					fontNameElm.InnerText = m_fontName;
				root.AppendChild(fontNameElm);

				XmlElement fontSizeElm = doc.CreateElement(TAG_FONT_SIZE);
				if (fontSizeElm == null)
					return false;
				else
					fontSizeElm.InnerText = m_fontSize.ToString();
				root.AppendChild(fontSizeElm);

				XmlElement fontBoldElm = doc.CreateElement(TAG_FONT_BOLD);
				if (fontBoldElm == null)
					return false;
				else
					fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
				root.AppendChild(fontBoldElm);

				XmlElement fontItalicElm = doc.CreateElement(TAG_FONT_ITALIC);
				if (fontItalicElm == null)
					return false;
				else
					fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
				root.AppendChild(fontItalicElm);

				XmlElement fontStrikeoutElm = doc.CreateElement(TAG_FONT_STRIKEOUT);
				if (fontStrikeoutElm == null)
					return false;
				else
					fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
				root.AppendChild(fontStrikeoutElm);

				XmlElement fontUnderlineElm = doc.CreateElement(TAG_FONT_UNDERLINE);
				if (fontUnderlineElm == null)
					return false;
				else
					fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
				root.AppendChild(fontUnderlineElm);

				XmlElement fontColorElm = doc.CreateElement(TAG_FONT_COLOR);
				if (fontColorElm == null)
					return false;
				else
					fontColorElm.InnerText = "0x"+ m_fontColor.ToArgb().ToString("X2");
				root.AppendChild(fontColorElm);

				XmlElement backColorElm = doc.CreateElement(TAG_BACK_COLOR);
				if (backColorElm == null)
					return false;
				else
					backColorElm.InnerText = "0x"+ m_backColor.ToArgb().ToString("X2");
				root.AppendChild(backColorElm);

				XmlElement foreColorElm = doc.CreateElement(TAG_FORE_COLOR);
				if (foreColorElm == null)
					return false;
				else
					foreColorElm.InnerText = "0x"+ m_foreColor.ToArgb().ToString("X2");
				root.AppendChild(foreColorElm);

				XmlElement borderColorElm = doc.CreateElement(TAG_BORDER_COLOR);
				if (borderColorElm == null)
					return false;
				else
					borderColorElm.InnerText = "0x"+ m_borderColor.ToArgb().ToString("X2");
				root.AppendChild(borderColorElm);

				XmlElement brushStyleElm = doc.CreateElement(TAG_BRUSH_STYLE);
				if (brushStyleElm == null)
					return false;
				else
					brushStyleElm.InnerText = m_brushStyle;
				root.AppendChild(brushStyleElm);

				XmlElement outputWiringStepElm = doc.CreateElement(TAG_OUTPUT_WIRING_STEP);
				if (outputWiringStepElm == null)
					return false;
				else
					outputWiringStepElm.InnerText = m_outputWiringStep.ToString();
				root.AppendChild(outputWiringStepElm);

				XmlElement inputWiringStepElm = doc.CreateElement(TAG_INPUT_WIRING_STEP);
				if (inputWiringStepElm == null)
					return false;
				else
					inputWiringStepElm.InnerText = m_inputWiringStep.ToString();
				root.AppendChild(inputWiringStepElm);

				// 未知の情報も要素に追加する
				foreach (KeyValuePair<string, string> item in GetUnknownStyleInfo())
				{
					XmlElement elm = doc.CreateElement(item.Key);
					if (elm == null)
						return false;
					else
						elm.InnerText = item.Value;
					root.AppendChild(elm);
				}

				doc.AppendChild(root);

				// Nothing reaches the disk unless every element was built, so a failure part way
				// through leaves any earlier style file as it was.
				doc.Save(styleDirPath + "/" + "Object.xml");
			}
			// バリデーションエラー
			catch(Exception )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Applies the saved style file on top of the current values. Elements missing from the
		/// file leave their fields unchanged, and a repeated element overwrites the earlier one.
		/// </summary>
		public override bool LoadStyle()
		{
			try {
				string styleFilePath = StyleDirPath + "/" + "Object.xml";

				// No saved style is not an error; the values from Build stay in place.
				if (File.Exists(styleFilePath) == false)
					return true;

				XmlDocument doc = new XmlDocument ();
				if (doc == null)
					return false;

				doc.Load(styleFilePath);

				if (doc.ChildNodes.Count <= 0)
					return false;
				// Only the first child node is tried as the root; if it is not an element, such as
				// an XML declaration, the cast gives null and the load fails.
				XmlElement rootElm = doc.ChildNodes[0] as XmlElement;
				if (rootElm == null)
					return false;

				// Only direct children are examined, matched by exact name. Label, Width or Height
				// elements in this file fall through to the unknown branch, not to their fields.
				foreach (XmlNode node in rootElm.ChildNodes) {
					XmlElement elm = node as XmlElement;
					if (elm != null) {
						if (elm.Name == TAG_FONT_NAME) {
							m_fontName = elm.InnerText;
						}
						else if (elm.Name == TAG_FONT_SIZE) {
							float.TryParse(elm.InnerText, out m_fontSize);
						}
						else if (elm.Name == TAG_FONT_BOLD) {
							bool.TryParse(elm.InnerText, out m_fontBold);
						}
						else if (elm.Name == TAG_FONT_ITALIC) {
							bool.TryParse(elm.InnerText, out m_fontItalic);
						}
						else if (elm.Name == TAG_FONT_STRIKEOUT) {
							bool.TryParse(elm.InnerText, out m_fontStrikeout);
						}
						else if (elm.Name == TAG_FONT_UNDERLINE) {
							bool.TryParse(elm.InnerText, out m_fontUnderline);
						}
						else if (elm.Name == TAG_FONT_COLOR) {
							Color defaultColor = Color.Black;
							int result;
							// The hex check runs on the text without its "0x" prefix, but the
							// conversion below uses the original text, which Convert.ToInt32
							// accepts with or without the prefix. Text that is not hex, or longer
							// than eight digits, is passed with Color.Black to
							// DesignerColor.SimpleStringParse.
							if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out result)) 
							{
								m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
								m_fontColor = Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
						}
						else if (elm.Name == TAG_BACK_COLOR) {
							Color defaultColor = Color.Black;
							int result;
							if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out result)) 
							{
								m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
								m_backColor = Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
						}
						else if (elm.Name == TAG_FORE_COLOR) {
							Color defaultColor = Color.Black;
							int result;
							if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out result)) 
							{
								m_foreColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
								m_foreColor = Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
						}
						else if (elm.Name == TAG_BORDER_COLOR) {
							Color defaultColor = Color.Black;
							int result;
							if (int.TryParse(elm.InnerText.Replace("0x", ""), NumberStyles.HexNumber, null, out result)) 
							{
								m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
								m_borderColor = Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
						}
						else if (elm.Name == TAG_BRUSH_STYLE) {
							m_brushStyle = elm.InnerText;
						}
						else if (elm.Name == TAG_OUTPUT_WIRING_STEP) {
							float.TryParse(elm.InnerText, out m_outputWiringStep);
						}
						else if (elm.Name == TAG_INPUT_WIRING_STEP) {
							float.TryParse(elm.InnerText, out m_inputWiringStep);
						}
						// その他，未知の情報
						else
						{
							// Stored so SaveStyle can write these elements back unchanged.
							AddUnknownStyle(elm.Name, elm.InnerText);
						}
					}
				}
			}
			// バリデーションエラー
			catch(Exception )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Discards user style by rereading the style elements from the definition file. It skips
		/// base.Build, Label, Width, Height and the object type list, and it leaves the saved
		/// Object.xml on disk, so a later LoadStyle applies the saved values again unless SaveStyle
		/// runs first.
		/// </summary>
		public override bool ResetStyle()
		{
			try {
				// ファイルが存在しない場合はエラーで終了
				if (File.Exists(FilePath) == false)
					return false;

				// NOTE : 標準ライブラリのXmlを使う
				XmlDocument doc = new XmlDocument();
				if (doc == null)
					return false;

				doc.Load(FilePath);

				// ルート要素なので先頭のものをもらってくる
				if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0)
					return false;
				XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (root == null)
					return false;

				XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				XmlElement fontUnderlineElm = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement foreColorElm = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement brushStyleElm = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement outputWiringStepElm = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
				XmlElement inputWiringStepElm = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

				if (
					fontNameElm == null
					|| fontSizeElm == null
					|| fontBoldElm == null
					|| fontItalicElm == null
					|| fontStrikeoutElm == null
					|| fontUnderlineElm == null
					|| fontColorElm == null
					|| backColorElm == null
					|| foreColorElm == null
					|| borderColorElm == null
					|| brushStyleElm == null
					|| outputWiringStepElm == null
					|| inputWiringStepElm == null
				)
				{
					// Only the thirteen style elements are required here; a definition file
					// without Label, Width or Height still resets.
					return false;
				}

				// 値のセット
				m_fontName = fontNameElm.InnerText;
				float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
				bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
				bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
				bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
				// As in Build, a bad hex string throws after the earlier fields have already been
				// reset, and the method returns false with those new values kept.
				m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
				m_brushStyle = brushStyleElm.InnerText;
				float.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
				float.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
			}
			// バリデーションエラー
			catch(Exception )
			{
				return false;
			}

			return true;
		}
	}
}
