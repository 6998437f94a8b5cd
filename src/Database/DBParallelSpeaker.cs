/*
 * Holds an object's definition and editable style. Build reads the bundled XML at FilePath,
 * requires sixteen tags, and expands ObjectType entries into a type list that GetObjectTypeInfo
 * searches. A per-object style file, Object.xml under StyleDirPath, can override part of that
 * definition: SaveStyle writes the editable subset (fonts, colors, brush style, wiring steps and
 * any unrecognised tags), LoadStyle reads it back tag by tag, and ResetStyle reloads that subset
 * from the bundled file. Build and the three style methods report failures as false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.IO;
using Designer.Common;

namespace Designer.Database
{
	/// <summary>
	/// パラレルスピーカーオブジェクト情報。
	/// </summary>
	internal class DBParallelSpeaker : DBObject
	{
		/// <summary>
		/// These element names are used by both the bundled definition file and the saved style
		/// file.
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
		/// An ObjectType element that carries both min and max declares a whole inclusive range of
		/// type numbers in one entry.
		/// </summary>
		private const string ATTR_KEY_OBJ_TYPE_MIN = "min"; //ObjectType一括宣言の最小値
		private const string ATTR_KEY_OBJ_TYPE_MAX = "max"; //ObjectType一括宣言の最大値

		/// <summary>
		/// These values stay in place until Build runs; LoadStyle and ResetStyle later overwrite
		/// only the style subset.
		/// </summary>
		private string m_label = string.Empty;
		private string m_fontName = string.Empty;
		private float m_fontSize = 0f;
		private bool m_fontBold = false;
		private bool m_fontItalic = false;
		private bool m_fontStrikeout = false;
		private bool m_fontUnderline = false;
		private Color m_fontColor = Color.Empty;
		private Color m_backColor = Color.Empty;
		private Color m_foreColor = Color.Empty;
		private Color m_borderColor = Color.Empty;
		private string m_brushStyle = string.Empty;
		private float m_width = 0f;
		private float m_height = 0f;
		private float m_outputWiringStep = 0f;
		private float m_inputWiringStep = 0f;
		/// <summary>ラベル</summary>
		public string Label { get { return m_label; } }
		/// <summary>書体名</summary>
		public string FontName { get { return m_fontName; } set { m_fontName = value; } }
		/// <summary>文字サイズ</summary>
		public float FontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		/// <summary>書体太さ</summary>
		public bool FontBold { get { return m_fontBold; } set { m_fontBold = value; } }
		/// <summary>書体斜体</summary>
		public bool FontItalic { get { return m_fontItalic; } set { m_fontItalic = value; } }
		/// <summary>書体打ち消し線</summary>
		public bool FontStrikeout { get { return m_fontStrikeout; } set { m_fontStrikeout = value; } }
		/// <summary>書体アンダーライン</summary>
		public bool FontUnderline { get { return m_fontUnderline; } set { m_fontUnderline = value; } }
		/// <summary>文字色</summary>
		public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }
		/// <summary>背景色</summary>
		public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }
		/// <summary>文字背景色</summary>
		public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }
		/// <summary>境界線の色</summary>
		public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }
		/// <summary>
		/// The brush style is kept as raw text and is not parsed in this class.
		/// </summary>
		public string BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; } }
		/// <summary>
		/// Width and Height are read by Build only; SaveStyle, LoadStyle and ResetStyle leave them
		/// untouched.
		/// </summary>
		public float Width { get { return m_width; } set { m_width = value; } }
		public float Height { get { return m_height; } set { m_height = value; } }
		/// <summary>出力ポート設置間隔</summary>
		public float OutputWiringStep { get { return m_outputWiringStep; } set { m_outputWiringStep = value; } }
		/// <summary>入力ポート設置間隔</summary>
		public float InputWiringStep { get { return m_inputWiringStep; } set { m_inputWiringStep = value; } }
		/// <summary>オブジェクト型情報リスト</summary>
		private List<ObjectTypeInfo> m_objectTypeInfoList = new List<ObjectTypeInfo>();
		/// <summary>オブジェクト型情報リスト</summary>
		public List<ObjectTypeInfo> ObjectTypeInfoList { get { return m_objectTypeInfoList; } }
		/// <summary>指定したオブジェクト型の型情報を返します</summary>
		public ObjectTypeInfo GetObjectTypeInfo(string objectTypeName)
		{
			// This is a linear scan that returns the first entry whose name matches exactly
			// (case-sensitive), or null when none does, so callers must check the result.
			foreach (ObjectTypeInfo typeInfo in m_objectTypeInfoList)
			{
				if (typeInfo.ObjectTypeName == objectTypeName)
				{
					return typeInfo;
				}
			}
			return null;
		}
		/// <summary>
		/// The path is built by concatenation with forward slashes. For example, style dir "S" and
		/// key "K" give "S/Object/PeripheralDevice/K". SaveStyle and LoadStyle both append
		/// "/Object.xml" to it.
		/// </summary>
		public string StyleDirPath { get { return this.Database.StyleDirPath + "/Object/PeripheralDevice/" + this.DatabaseKey; } }

		public DBParallelSpeaker(string path, DesignerDatabase database)
			: base(path, database)
		{
		}

		/// <summary>
		/// パラレルスピーカーオブジェクト情報をファイルより構築します
		/// </summary>
		public override bool Build()
		{
			// Any exception, including a FormatException from the hex color conversions, ends in
			// the catch and returns false.
			try
			{
				//共通情報の構築
				if (!base.Build())
				{
					return false;
				}
				//XMLファイルをロード
				XmlDocument doc;
				if (!LoadXmlDocument(FilePath, out doc))
				{
					return false;
				}

				if (0 >= doc.GetElementsByTagName(TAG_ROOT).Count)
				{
					return false;
				}
				// Only the first TAG_ROOT element in the document is used, wherever it sits.
				XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (null == root)
				{
					return false;
				}
				//個別タグの取得
				XmlElement head_label = root.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
				// GetElementsByTagName searches all descendants. The XmlNodeList indexer returns
				// null for index 0 when nothing matched, so a missing tag shows up as null here
				// instead of throwing.
				XmlElement head_fontName = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				XmlElement head_fontSize = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				XmlElement head_fontBold = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				XmlElement head_fontItalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				XmlElement head_fontStrikeout = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				XmlElement head_fontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				XmlElement head_fontColor = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement head_backColor = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement head_foreColor = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement head_borderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement head_brushStyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement head_width = root.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
				XmlElement head_height = root.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
				XmlElement head_outputWiringStep = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
				XmlElement head_inputWiringStep = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
				//XMLタグ記述不備確認
				if (null == head_label || null == head_fontName || null == head_fontSize ||
					null == head_fontBold || null == head_fontItalic || null == head_fontStrikeout || null == head_fontUnderline ||
					null == head_fontColor || null == head_backColor || null == head_foreColor || null == head_borderColor ||
					null == head_brushStyle || null == head_width || null == head_height ||
					null == head_outputWiringStep || null == head_inputWiringStep)
				{
					// All sixteen tags are mandatory. If one is missing, the build fails before
					// any field is changed.
					return false;
				}
				m_label = head_label.InnerText;
				m_fontName = head_fontName.InnerText;
				// Numbers are parsed with the invariant culture, so "12.5" always means twelve and
				// a half. On failure TryParse stores 0, or false for the booleans, and the build
				// still succeeds.
				float.TryParse(head_fontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(head_fontBold.InnerText, out m_fontBold);
				bool.TryParse(head_fontItalic.InnerText, out m_fontItalic);
				bool.TryParse(head_fontStrikeout.InnerText, out m_fontStrikeout);
				bool.TryParse(head_fontUnderline.InnerText, out m_fontUnderline);
				// Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads the digits
				// as ARGB, so "0xFF000000" is opaque black. Bad text throws and Build returns
				// false, while fields assigned above keep their new values.
				m_fontColor =   Color.FromArgb(Convert.ToInt32(head_fontColor.InnerText, 16));
				m_backColor =   Color.FromArgb(Convert.ToInt32(head_backColor.InnerText, 16));
				m_foreColor =   Color.FromArgb(Convert.ToInt32(head_foreColor.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(head_borderColor.InnerText, 16));
				m_brushStyle = head_brushStyle.InnerText;
				float.TryParse(head_width.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_width);
				float.TryParse(head_height.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_height);
				float.TryParse(head_outputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
				float.TryParse(head_inputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

				//オプション情報の取得
				if (0 < root.GetElementsByTagName(TAG_OBJECT_TYPES).Count)
				{
					// The ObjectTypes element is optional. When there are several, only the first
					// is loaded.
					XmlElement objectTypes = root.GetElementsByTagName(TAG_OBJECT_TYPES)[0] as XmlElement;
					if (null != objectTypes)
					{
						// A failure while loading object types fails the whole build.
						if (!this.LoadObjectTypes(objectTypes))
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
		/// <summary>オブジェクト型情報をロード</summary>
		protected virtual bool LoadObjectTypes(XmlElement elm)
		{
			if (null == elm)
			{
				return false;
			}
			// Entries come from all descendant ObjectType elements in document order. They are
			// appended to the list, which is not cleared first, so a repeated call adds them
			// again.
			foreach (object nodeItem in elm.GetElementsByTagName(TAG_OBJECT_TYPE))
			{
				XmlElement objectTypeInfoElm = nodeItem as XmlElement;
				if (null == objectTypeInfoElm)
				{
					return false;
				}
				// The element is treated as a range only when both min and max are present. With
				// just one of them, it is handled as a single declaration.
				if (objectTypeInfoElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN) && objectTypeInfoElm.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX))
				{
					// 一括宣言の場合
					int objectTypeNoMin = int.Parse(objectTypeInfoElm.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
					// int.Parse throws on non-numeric text, and Build's catch turns that into
					// false. For min="1" max="3" the loop creates three entries numbered 1, 2 and
					// 3 from this one element. If min exceeds max, none are created.
					int objectTypeNoMax = int.Parse(objectTypeInfoElm.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);
					for (int objectTypeNo = objectTypeNoMin; objectTypeNo <= objectTypeNoMax; objectTypeNo++)
					{
						ObjectTypeInfo objectTypeInfo = new ObjectTypeInfo(objectTypeInfoElm, objectTypeNo);
						m_objectTypeInfoList.Add(objectTypeInfo);
					}
				}
				else
				{
					// 一括宣言でない場合
					ObjectTypeInfo objectTypeInfo = new ObjectTypeInfo(objectTypeInfoElm);
					m_objectTypeInfoList.Add(objectTypeInfo);
				}
			}
			return true;
		}

		/// <summary>
		/// スタイル編集用の色々な情報をファイルに保存する
		/// </summary>
		public override bool SaveStyle()
		{
			try
			{
				// The style directory is created on demand so that the first save can succeed.
				string saveDir = this.StyleDirPath;
				if (!Directory.Exists(saveDir))
				{
					Directory.CreateDirectory(saveDir);
				}

				XmlDocument doc = new XmlDocument();
				if (null == doc)
				{
					return false;
				}
				XmlElement rootElm = doc.CreateElement(TAG_ROOT);
				if (null == rootElm)
				{
					return false;
				}

				// フォント
				XmlElement fontNameElm = doc.CreateElement(TAG_FONT_NAME);
				if (null == fontNameElm)
				{
					return false;
				}
				// Label, Width and Height are not written; only the editable style values go to
				// the style file.
				fontNameElm.InnerText = m_fontName;
				rootElm.AppendChild(fontNameElm);
				XmlElement fontSizeElm = doc.CreateElement(TAG_FONT_SIZE);
				if (null == fontSizeElm)
				{
					return false;
				}
				// Numbers are written in the current culture. LoadStyle reads them back in the
				// current culture too, whereas Build and ResetStyle parse with the invariant
				// culture.
				fontSizeElm.InnerText = m_fontSize.ToString();
				rootElm.AppendChild(fontSizeElm);
				XmlElement fontBoldElm = doc.CreateElement(TAG_FONT_BOLD);
				if (null == fontBoldElm)
				{
					return false;
				}
				// Booleans are lower-cased so the file holds "true" or "false"; bool.TryParse
				// reads either case back.
				fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
				rootElm.AppendChild(fontBoldElm);
				XmlElement fontItalicElm = doc.CreateElement(TAG_FONT_ITALIC);
				if (null == fontItalicElm)
				{
					return false;
				}
				fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
				rootElm.AppendChild(fontItalicElm);
				XmlElement fontStrikeoutElm = doc.CreateElement(TAG_FONT_STRIKEOUT);
				if (null == fontStrikeoutElm)
				{
					return false;
				}
				fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
				rootElm.AppendChild(fontStrikeoutElm);
				XmlElement fontUnderlineElm = doc.CreateElement(TAG_FONT_UNDERLINE);
				if (null == fontUnderlineElm)
				{
					return false;
				}
				fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
				rootElm.AppendChild(fontUnderlineElm);

				// 色
				XmlElement fontColorElm = doc.CreateElement(TAG_FONT_COLOR);
				if (null == fontColorElm)
				{
					return false;
				}
				// ToArgb gives a signed int, and "X2" prints it in hex with at least two digits.
				// Opaque black becomes "0xFF000000" and Color.Empty becomes "0x00", and both take
				// the hex branch when LoadStyle reads them back.
				fontColorElm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
				rootElm.AppendChild(fontColorElm);
				XmlElement backColorElm = doc.CreateElement(TAG_BACK_COLOR);
				if (null == backColorElm)
				{
					return false;
				}
				backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
				rootElm.AppendChild(backColorElm);
				XmlElement foreColorElm = doc.CreateElement(TAG_FORE_COLOR);
				if (null == foreColorElm)
				{
					return false;
				}
				foreColorElm.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
				rootElm.AppendChild(foreColorElm);
				XmlElement borderColorElm = doc.CreateElement(TAG_BORDER_COLOR);
				if (null == borderColorElm)
				{
					return false;
				}
				borderColorElm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
				rootElm.AppendChild(borderColorElm);

				XmlElement brushStyleElm = doc.CreateElement(TAG_BRUSH_STYLE);
				if (null == brushStyleElm)
				{
					return false;
				}
				brushStyleElm.InnerText = m_brushStyle;
				rootElm.AppendChild(brushStyleElm);
				XmlElement outputWiringStepElm = doc.CreateElement(TAG_OUTPUT_WIRING_STEP);
				if (null == outputWiringStepElm)
				{
					return false;
				}
				outputWiringStepElm.InnerText = m_outputWiringStep.ToString();
				rootElm.AppendChild(outputWiringStepElm);
				XmlElement inputWiringStepElm = doc.CreateElement(TAG_INPUT_WIRING_STEP);
				if (null == inputWiringStepElm)
				{
					return false;
				}
				inputWiringStepElm.InnerText = m_inputWiringStep.ToString();
				rootElm.AppendChild(inputWiringStepElm);

				// 不明なスタイル
				foreach (KeyValuePair<string, string> styleInfo in this.GetUnknownStyleInfo())
				{
					// Tags that LoadStyle did not recognise are written back under their own names
					// after the known ones, so they survive a load-save round trip. A key that is
					// not a valid XML name makes CreateElement throw, which returns false.
					XmlElement styleInfoElm = doc.CreateElement(styleInfo.Key);
					if (null == styleInfoElm)
					{
						return false;
					}
					styleInfoElm.InnerText = styleInfo.Value;
					rootElm.AppendChild(styleInfoElm);
				}

				doc.AppendChild(rootElm);
				// This overwrites any existing Object.xml. The root is appended last, so the saved
				// document has a single element.
				doc.Save(saveDir + "/Object.xml");
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// パレットに乗せるオブジェクトのスタイルをロードする
		/// </summary>
		/// <returns>成功すればtrue</returns>
		public override bool LoadStyle()
		{
			try
			{
				string fileName = this.StyleDirPath + "/Object.xml";
				// A missing style file is not an error: the values from Build stay in effect and
				// the method returns true.
				if (!File.Exists(fileName))
				{
					// スタイルが無いならロードできなくてもいい
					return true;
				}
				XmlDocument doc = new XmlDocument();
				if (null == doc)
				{
					return false;
				}
				doc.Load(fileName);
				// The first child node is taken as the root. If that node is not an element, for
				// example an XML declaration, the load fails.
				if (0 >= doc.ChildNodes.Count)
				{
					return false;
				}
				XmlElement root = doc.ChildNodes[0] as XmlElement;
				if (null == root)
				{
					return false;
				}
				// Only direct children of the root are read, and any of them may be absent. A
				// later duplicate tag overwrites an earlier one.
				foreach (object nodeItem in root.ChildNodes)
				{
					XmlElement elm = nodeItem as XmlElement;
					if (null != elm)
					{
						// Each recognised name assigns one field. Any other element name is kept
						// through AddUnknownStyle so that SaveStyle can write it back.
						if (elm.Name == TAG_FONT_NAME)
						{
							m_fontName = elm.InnerText;
						}
						else if (elm.Name == TAG_FONT_SIZE)
						{
							// No culture is given here, so the current culture decides the decimal
							// separator.
							float.TryParse(elm.InnerText, out m_fontSize);
						}
						else if (elm.Name == TAG_FONT_BOLD)
						{
							bool.TryParse(elm.InnerText, out m_fontBold);
						}
						else if (elm.Name == TAG_FONT_ITALIC)
						{
							bool.TryParse(elm.InnerText, out m_fontItalic);
						}
						else if (elm.Name == TAG_FONT_STRIKEOUT)
						{
							bool.TryParse(elm.InnerText, out m_fontStrikeout);
						}
						else if (elm.Name == TAG_FONT_UNDERLINE)
						{
							bool.TryParse(elm.InnerText, out m_fontUnderline);
						}
						else if (elm.Name == TAG_FONT_COLOR)
						{
							Color defaultColor = Color.Black;
							int dummy = 0;
							// The test strips "0x" and checks for pure hex digits. The value is
							// then reread from the original text, which Convert.ToInt32 accepts
							// with or without the prefix. Text that is not hex goes to
							// DesignerColor.SimpleStringParse, with black passed as the default.
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dummy))
							{
								// 数値なら昔の16進数表記
								m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
							{
								// そうでなければColor構造体の解析
								m_fontColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
							}
						}
						else if (elm.Name == TAG_BACK_COLOR)
						{
							Color defaultColor = Color.Black;
							int dummy = 0;
							// The background color follows the same hex-or-parse rule as the font
							// color.
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dummy))
							{
								// 数値なら昔の16進数表記
								m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
							{
								// そうでなければColor構造体の解析
								m_backColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
							}
						}
						else if (elm.Name == TAG_FORE_COLOR)
						{
							Color defaultColor = Color.Black;
							int dummy = 0;
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dummy))
							{
								// 数値なら昔の16進数表記
								m_foreColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
							{
								// そうでなければColor構造体の解析
								m_foreColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
							}
						}
						else if (elm.Name == TAG_BORDER_COLOR)
						{
							Color defaultColor = Color.Black;
							int dummy = 0;
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out dummy))
							{
								// 数値なら昔の16進数表記
								m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16));
							}
							else
							{
								// そうでなければColor構造体の解析
								m_borderColor = DesignerColor.SimpleStringParse(defaultColor, elm.InnerText);
							}
						}
						else if (elm.Name == TAG_BRUSH_STYLE)
						{
							m_brushStyle = elm.InnerText;
						}
						else if (elm.Name == TAG_OUTPUT_WIRING_STEP)
						{
							float.TryParse(elm.InnerText, out m_outputWiringStep);
						}
						else if (elm.Name == TAG_INPUT_WIRING_STEP)
						{
							float.TryParse(elm.InnerText, out m_inputWiringStep);
						}
						else
						{
							// 不明なスタイル
							this.AddUnknownStyle(elm.Name, elm.InnerText);
						}
					}
				}
			}
			catch (Exception)
			{
				// A malformed file returns false, and fields assigned before the error keep their
				// new values.
				return false;
			}
			return true;
		}

		/// <summary>
		/// オブジェクトのスタイルをリセットする
		/// </summary>
		/// <returns>成功すればtrue、スタイルが存在しなければfalse</returns>
		public override bool ResetStyle()
		{
			try
			{
				// スタイルファイルが存在しなければfalse
				if (!File.Exists(this.FilePath))
				{
					// This checks the bundled definition at FilePath, not the saved style file,
					// which stays on disk untouched.
					return false;
				}

				// 同梱されているファイルから復元する
				XmlDocument doc = new XmlDocument();
				if (null == doc)
				{
					return false;
				}
				// The file is loaded directly with XmlDocument.Load, not through LoadXmlDocument
				// as in Build.
				doc.Load(this.FilePath);
				if (0 >= doc.GetElementsByTagName(TAG_ROOT).Count)
				{
					return false;
				}
				XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (null == root)
				{
					return false;
				}
				// タグの取得
				XmlElement head_fontName = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				// Label, Width, Height and object types are not re-read, so only the style subset
				// returns to its bundled values.
				XmlElement head_fontSize = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				XmlElement head_fontBold = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				XmlElement head_fontItalic = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				XmlElement head_fontStrikeout = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				XmlElement head_fontUnderline = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				XmlElement head_fontColor = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement head_backColor = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement head_foreColor = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement head_borderColor = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement head_brushStyle = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement head_outputWiringStep = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
				XmlElement head_inputWiringStep = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;
				if (null == head_fontName || null == head_fontSize ||
					null == head_fontBold || null == head_fontItalic || null == head_fontStrikeout || null == head_fontUnderline ||
					null == head_fontColor || null == head_backColor || null == head_foreColor || null == head_borderColor ||
					null == head_brushStyle ||
					null == head_outputWiringStep || null == head_inputWiringStep)
				{
					// Thirteen tags are required here. If one is missing, the method returns false
					// with no field changed.
					return false;
				}
				m_fontName = head_fontName.InnerText;
				float.TryParse(head_fontSize.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(head_fontBold.InnerText, out m_fontBold);
				bool.TryParse(head_fontItalic.InnerText, out m_fontItalic);
				bool.TryParse(head_fontStrikeout.InnerText, out m_fontStrikeout);
				bool.TryParse(head_fontUnderline.InnerText, out m_fontUnderline);
				// Unlike LoadStyle, only the hex form is accepted here. Other text throws and
				// returns false after the font fields above were already reset.
				m_fontColor = Color.FromArgb(Convert.ToInt32(head_fontColor.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(head_backColor.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(head_foreColor.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(head_borderColor.InnerText, 16));
				m_brushStyle = head_brushStyle.InnerText;
				// Wiring steps use the invariant culture, as in Build; unparsable text yields 0
				// and the reset still reports success.
				float.TryParse(head_outputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
				float.TryParse(head_inputWiringStep.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}
}
