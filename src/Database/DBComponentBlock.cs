/*
 * Loads a component block definition from its XML object file and keeps a separate style file in
 * step with it. Build reads the label, font, colours, brush style, open and closed sizes and wire
 * lead lengths from the object file. It also records how many object types the ObjectTypes section
 * can produce and loads the Interfaces section through a DBComponentBlockInterface built from a
 * neighbouring file. Object types are not expanded during Build; GetObjectTypeInfo resolves a name
 * on first request and caches it, and returns null until Build has stored the ObjectTypes element.
 * LoadStyle overlays values from Object.xml under StyleDirPath, SaveStyle writes the style fields
 * back there, and ResetStyle rereads only the style fields from the object file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Designer.Database
{
	/// <summary>
	/// コンポーネントブロッククラス
	/// </summary>
	internal class DBComponentBlock : DBObject
	{
		/// <summary>
		/// Element names read from the object file by Build and ResetStyle, and also used as the
		/// element names in the style file written by SaveStyle and read by LoadStyle. Build looks
		/// them up with GetElementsByTagName, which searches every descendant of the root and not
		/// only its direct children, so the first match in document order is the one used.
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
		private const string TAG_OUTPUT_WIRING_STEP = "OutputWiringStep";
		private const string TAG_INPUT_WIRING_STEP = "InputWiringStep";
		private const string TAG_CLOSE_WIDTH = "CloseWidth";
		private const string TAG_CLOSE_HEIGHT = "CloseHeight";
		private const string TAG_OPEN_WIDTH = "OpenWidth";
		private const string TAG_OPEN_HEIGHT = "OpenHeight";
		private const string TAG_OBJECT_TYPES = "ObjectTypes";
		private const string TAG_OBJECT_TYPE = "ObjectType";
		private const string TAG_INTERFACES = "Interfaces";
		private const string TAG_INTERFACE = "Interface";
		/// <summary>
		/// Attribute names on ObjectType and Interface elements. The "name" attribute is shared: it
		/// holds an interface's name on Interface elements and the type name template, with {in}
		/// and {out} placeholders, on ObjectType elements.
		/// </summary>
		private const string ATTR_KEY_OBJ_TYPE_MIN = "min";
		private const string ATTR_KEY_OBJ_TYPE_MAX = "max";
		private const string ATTR_KEY_INTERFACE_OBJECT = "object";
		private const string ATTR_KEY_INTERFACE_NAME = "name";
		/// <summary>
		/// Interface offsets are parsed with int.Parse, so a value that is not a whole number
		/// throws, and Build catches that and returns false.
		/// </summary>
		private const string ATTR_KEY_INTERFACE_OFFSET_X = "offset_x";
		private const string ATTR_KEY_INTERFACE_OFFSET_Y = "offset_y";

		// ラベル
		private string m_label = string.Empty;
		// 表示中のフォント名
		private string m_fontName = string.Empty;
		// 表示中のフォントサイズ
		private float m_fontSize;
		// 表示中のフォント太字
		private bool m_fontBold;
		// 表示中のフォント斜体
		private bool m_fontItalic;
		// 表示中のフォント取り消し線
		private bool m_fontStrikeout;
		// 表示中のフォントアンダーライン
		private bool m_fontUnderline;
		// 表示中のフォント色
		private Color m_fontColor = Color.Empty;
		// 表示中の背景色
		private Color m_backColor = Color.Empty;
		// 表示中の前景色
		private Color m_foreColor = Color.Empty;
		// 表示中の枠線色
		private Color m_borderColor = Color.Empty;
		// 表示中のブラシスタイル
		private string m_brushStyle = string.Empty;
		// 表示中のコンポーネント閉時サイズ横
		private float m_closeWidth;
		// 表示中のコンポーネント閉時サイズ縦
		private float m_closeHeight;
		// 表示中のコンポーネント開時サイズ横
		private float m_openWidth;
		// 表示中のコンポーネント開時サイズ縦
		private float m_openHeight;
		// 出力側ワイヤの引き出し線長さ
		private float m_outputWiringStep;
		// 入力側ワイヤの引き出し線長さ
		private float m_inputWiringStep;
		// オブジェクトブロック情報
		private XmlElement m_objectTypesElm;
		// オブジェクトブロック情報のタイプの数
		private int m_objectTypeInfoCount = 0;
		// オブジェクトブロック情報リスト Dictionary<string, ObjectTypeInfo>
		private Dictionary<string, ObjectTypeInfo> m_objectTypeInfoList = new Dictionary<string, ObjectTypeInfo>();
		// コンポーネントブロックのインターフェイスDB
		private DBComponentBlockInterface m_dbInterface;
		// インターフェイス情報リスト Dictionary<string, InterfaceInfo>
		private Dictionary<string, InterfaceInfo> m_interfaceInfoList = new Dictionary<string, InterfaceInfo>();

		/// <summary>
		/// ラベル
		/// </summary>
		public string Label { get { return m_label; } }

		/// <summary>
		/// フォント名
		/// </summary>
		public string FontName { get { return m_fontName; } set { m_fontName = value; } }

		/// <summary>
		/// フォントサイズ
		/// </summary>
		public float FontSize { get { return m_fontSize; } set { m_fontSize = value; } }

		/// <summary>
		/// フォント太字
		/// </summary>
		public bool FontBold { get { return m_fontBold; } set { m_fontBold = value; } }

		/// <summary>
		/// フォント斜体
		/// </summary>
		public bool FontItalic { get { return m_fontItalic; } set { m_fontItalic = value; } }

		/// <summary>
		/// フォント取り消し線
		/// </summary>
		public bool FontStrikeout { get { return m_fontStrikeout; } set { m_fontStrikeout = value; } }

		/// <summary>
		/// フォントアンダーライン
		/// </summary>
		public bool FontUnderline { get { return m_fontUnderline; } set { m_fontUnderline = value; } }

		/// <summary>
		/// フォント色
		/// </summary>
		public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; } }

		/// <summary>
		/// 背景色
		/// </summary>
		public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }

		/// <summary>
		/// 前景色
		/// </summary>
		public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }

		/// <summary>
		/// 枠線色
		/// </summary>
		public Color BorderColor { get { return m_borderColor; } set { m_borderColor = value; } }

		/// <summary>
		/// 塗りスタイル
		/// </summary>
		public string BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; } }

		/// <summary>
		/// コンポーネント閉時サイズ横
		/// </summary>
		public float CloseWidth { get { return m_closeWidth; } set { m_closeWidth = value; } }

		/// <summary>
		/// コンポーネント閉時サイズ縦
		/// </summary>
		public float CloseHeight { get { return m_closeHeight; } set { m_closeHeight = value; } }

		/// <summary>
		/// コンポーネント開時サイズ横
		/// </summary>
		public float OpenWidth { get { return m_openWidth; } set { m_openWidth = value; } }

		/// <summary>
		/// コンポーネント開時サイズ縦
		/// </summary>
		public float OpenHeight { get { return m_openHeight; } set { m_openHeight = value; } }

		/// <summary>
		/// 出力側ワイヤの引き出し線長さ
		/// </summary>
		public float OutputWiringStep { get { return m_outputWiringStep; } set { m_outputWiringStep = value; } }

		/// <summary>
		/// 入力側ワイヤの引き出し線長さ
		/// </summary>
		public float InputWiringStep { get { return m_inputWiringStep; } set { m_inputWiringStep = value; } }

		/// <summary>
		/// オブジェクトブロック情報のタイプの数
		/// </summary>
		public int ObjectTypeInfoCount { get { return m_objectTypeInfoCount; } }

		/// <summary>
		/// オブジェクトブロック情報取得
		/// </summary>
		/// <param name="objectTypeName">オブジェクトタイプ名</param>
		/// <returns>オブジェクトブロック情報</returns>
		public ObjectTypeInfo GetObjectTypeInfo(string objectTypeName)
		{
			// Returns a cached entry first, so each type name is built from XML at most once per
			// instance.
			if (m_objectTypeInfoList.ContainsKey(objectTypeName) == true)
			{ return m_objectTypeInfoList[objectTypeName]; }
			// On a cache miss, LoadObjectType scans the stored ObjectTypes element and adds a
			// match to the dictionary. If Build found no ObjectTypes section, the element is null,
			// LoadObjectType returns false and the result is null.
			if (this.LoadObjectType(m_objectTypesElm, objectTypeName) == true)
			{
				// The lookup is repeated because LoadObjectType stores the new entry under
				// ObjectTypeInfo.ObjectTypeName and not under the requested string. The request is
				// only answered if those two names are equal.
				if (m_objectTypeInfoList.ContainsKey(objectTypeName) == true)
				{ return m_objectTypeInfoList[objectTypeName]; }
			}
			// Null means no ObjectType template expands to the requested name for any in/out pair
			// in its range.
			return null;
		}

		/// <summary>
		/// ブロックのインターフェイスDB
		/// </summary>
		public DBComponentBlockInterface InterfaceDatabase { get { return m_dbInterface; } }

		/// <summary>
		/// インターフェイス情報リスト
		/// </summary>
		public Dictionary<string, InterfaceInfo> InterfaceInfoList { get { return m_interfaceInfoList; } }

		/// <summary>
		/// インターフェイス情報取得
		/// </summary>
		/// <param name="interfaceName">インターフェイス名</param>
		/// <returns>ブロックインターフェイス情報</returns>
		public InterfaceInfo GetBlockInterfaceInfo(string interfaceName)
		{
			// Unknown or unlisted interface names give null instead of an exception. The list is
			// only filled when the object file has an Interfaces section.
			if (m_interfaceInfoList.ContainsKey(interfaceName) == false) { return null; }
			return m_interfaceInfoList[interfaceName];
		}

		/// <summary>
		/// 見た目情報のディレクトリパス
		/// </summary>
		public string StyleDirPath { get { return this.Database.StyleDirPath + @"/Object/" + this.DatabaseKey; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="path">オブジェクトファイルパス</param>
		/// <param name="database">デザイナDBインスタンス</param>
		public DBComponentBlock(string path, DesignerDatabase database) : base(path, database) { }


		/// <summary>
		/// オブジェクトファイルを用いて、コンポーネントブロック情報を構築する
		/// </summary>
		/// <returns>true:成功、false:失敗</returns>
		public override bool Build()
		{
			// Any exception below, such as malformed XML, a hex colour that does not parse or a
			// duplicate interface name, turns into a false result instead of reaching the caller.
			try
			{
				// ベースクラスの処理
				if (!base.Build()) { return false; }

				// オブジェクトファイルが存在チェック
				if (!File.Exists(this.FilePath)) { return false; }

				// XMLドキュメント
				XmlDocument doc = new XmlDocument();
				if (doc == null) { return false; }

				// XMLを読み込む
				doc.Load(this.FilePath);

				// ルートエレメントを取得
				if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0) { return false; }
				// TAG_ROOT is inherited from DBObject; only the first element with that name is
				// used.
				XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				// Each lookup below indexes the first match. A missing element leaves its variable
				// null, and the combined check after the lookups rejects the file.
				if (root == null) { return false; }

				// ラベルを取得する
				XmlElement labelElm = root.GetElementsByTagName(TAG_LABEL)[0] as XmlElement;
				// フォント名を取得する
				XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				// フォントサイズを取得する
				XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				// フォント太字を取得する
				XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				// フォント斜体を取得する
				XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				// フォント取り消し線を取得する
				XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				// フォントアンダーラインを取得する
				XmlElement fontUnderlineElm = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				// フォント色を取得する
				XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				// 背景色を取得する
				XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				// 前景色を取得する
				XmlElement foreColorElm = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				// 枠線色を取得する
				XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				// 塗りスタイルを取得する
				XmlElement brushStyleElm = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				// コンポーネント閉時サイズ横を取得する
				XmlElement closeWidthElm = root.GetElementsByTagName(TAG_CLOSE_WIDTH)[0] as XmlElement;
				// コンポーネント閉時サイズ縦を取得する
				XmlElement closeHeightElm = root.GetElementsByTagName(TAG_CLOSE_HEIGHT)[0] as XmlElement;
				// コンポーネント開時サイズ横を取得する
				XmlElement openWidthElm = root.GetElementsByTagName(TAG_OPEN_WIDTH)[0] as XmlElement;
				// コンポーネント開時サイズ縦を取得する
				XmlElement openHeightElm = root.GetElementsByTagName(TAG_OPEN_HEIGHT)[0] as XmlElement;
				// 出力側ワイヤの引き出し線長さを取得する
				XmlElement outputWiringStepElm = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
				// 入力側ワイヤの引き出し線長さを取得する
				XmlElement inputWiringStepElm = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

				// 必須要素チェック
				if ((labelElm == null) || (fontNameElm == null) || (fontSizeElm == null)
					|| (fontBoldElm == null) || (fontItalicElm == null) || (fontStrikeoutElm == null) || (fontUnderlineElm == null)
					|| (fontColorElm == null) || (backColorElm == null) || (foreColorElm == null) || (borderColorElm == null) || (brushStyleElm == null)
					|| (closeWidthElm == null) || (closeHeightElm == null) || (openWidthElm == null) || (openHeightElm == null)
					|| (outputWiringStepElm == null) || (inputWiringStepElm == null))
				{ return false; }

				// 各要素を取得する
				m_label = labelElm.InnerText;
				// All eighteen elements checked above must be present, but numbers and flags are
				// parsed leniently. A float that fails to parse leaves its field at 0, and a flag
				// that is not "true" or "false" (in any letter case) leaves it false.
				m_fontName = fontNameElm.InnerText;
				// Invariant culture makes "1.5" read as one and a half whatever the machine's
				// locale is, so a comma-decimal locale does not change the parsed value.
				float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
				bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
				bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
				bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
				// Colours parse strictly: Convert.ToInt32 with base 16 accepts an optional 0x
				// prefix and throws on anything else, which fails the whole Build. Eight hex
				// digits wrap into a negative int, so "0xFF000000" becomes -16777216, which
				// FromArgb reads as opaque black with alpha 255.
				m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
				m_brushStyle = brushStyleElm.InnerText;
				// The open and closed sizes come only from the object file; SaveStyle does not
				// write them and LoadStyle does not read them.
				float.TryParse(closeWidthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_closeWidth);
				float.TryParse(closeHeightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_closeHeight);
				float.TryParse(openWidthElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_openWidth);
				float.TryParse(openHeightElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_openHeight);
				float.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
				float.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);

				//  オブジェクトブロック情報を読み込む
				if (0 < root.GetElementsByTagName(TAG_OBJECT_TYPES).Count)
				{
					// The element is kept for the lazy lookups in GetObjectTypeInfo. When the
					// section is absent the field stays null and no object type can be resolved.
					m_objectTypesElm = root.GetElementsByTagName(TAG_OBJECT_TYPES)[0] as XmlElement;
					if (this.LoadObjectTypeCount(m_objectTypesElm) == false)
					{ return false; }
				}

				//  インターフェイス情報を読み込む
				if (0 < root.GetElementsByTagName(TAG_INTERFACES).Count)
				{
					// The Interfaces section is optional, but once present, any failure inside
					// LoadInterfaces fails the whole Build.
					XmlElement interfacesfsElm = root.GetElementsByTagName(TAG_INTERFACES)[0] as XmlElement;
					if (interfacesfsElm != null)
					{
						if (this.LoadInterfaces(interfacesfsElm) == false)
						{ return false; }
					}
				}
			}
			catch (Exception)
			{ return false; }
			// Success means all required elements were present and every strict conversion
			// (colours, integer attributes, the interface database build) went through.
			return true;
		}

		/// <summary>
		/// オブジェクトブロック情報のタイプの数チェック
		/// </summary>
		/// <param name="elm">オブジェクトブロック情報エレメント</param>
		/// <returns>成功/失敗</returns>
		protected virtual bool LoadObjectTypeCount(XmlElement elm)
		{
			//引数チェック
			if (elm == null) { return false; }

			// オブジェクトブロック情報エレメントを用いて、オブジェクトブロック情報を読み込む
			foreach (object xmlNode in elm.GetElementsByTagName(TAG_OBJECT_TYPE))
			{
				// Only the count is computed here; no ObjectTypeInfo entries are created until
				// GetObjectTypeInfo asks for a name.
				XmlElement xmlElmObjTypeItem = xmlNode as XmlElement;
				if (xmlElmObjTypeItem == null) { return false; }
				// Elements lacking either min or max are skipped without error and do not change
				// the count.
				if (xmlElmObjTypeItem.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN) && xmlElmObjTypeItem.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX))
				{
					// int.Parse throws on a non-integer bound. The exception is caught by Build's
					// try block, which then returns false.
					int nSrcMin = int.Parse(xmlElmObjTypeItem.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
					int nSrcMax = int.Parse(xmlElmObjTypeItem.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);

					// One type exists for every in/out pair in the range, which gives the square
					// of its size: min 1 and max 3 give 3 × 3 = 9. The field is overwritten for
					// each qualifying element, so with several ObjectType elements the last one
					// sets the count.
					m_objectTypeInfoCount = (nSrcMax - nSrcMin + 1) * (nSrcMax - nSrcMin + 1);
				}
			}
			// An ObjectTypes section with no ObjectType children still succeeds and leaves the
			// count at 0.
			return true;
		}

		/// <summary>
		/// オブジェクトブロック情報読み込み
		/// </summary>
		/// <param name="elm">オブジェクトブロック情報エレメント</param>
		/// <param name="objectTypeName">オブジェクトタイプ名</param>
		/// <returns>成功/失敗</returns>
		protected virtual bool LoadObjectType(XmlElement elm, string objectTypeName)
		{
			//引数チェック
			if (elm == null) { return false; }
			// Early success for an already cached name also stops the Add below from throwing on a
			// duplicate key.
			if (m_objectTypeInfoList.ContainsKey(objectTypeName) == true)
			{ return true; }

			// オブジェクトブロック情報エレメントを用いて、オブジェクトブロック情報を読み込む
			foreach (object xmlNode in elm.GetElementsByTagName(TAG_OBJECT_TYPE))
			{
				XmlElement xmlElmObjTypeItem = xmlNode as XmlElement;
				if (xmlElmObjTypeItem == null) { return false; }
				// Only elements carrying name, min and max are candidate templates; any other
				// ObjectType element is passed over.
				if (xmlElmObjTypeItem.HasAttribute(ATTR_KEY_INTERFACE_NAME) && xmlElmObjTypeItem.HasAttribute(ATTR_KEY_OBJ_TYPE_MIN) && xmlElmObjTypeItem.HasAttribute(ATTR_KEY_OBJ_TYPE_MAX))
				{
					// These int.Parse calls are not inside a try block here. When reached from
					// GetObjectTypeInfo, a bad bound throws to that method's caller.
					int nSrcMin = int.Parse(xmlElmObjTypeItem.Attributes[ATTR_KEY_OBJ_TYPE_MIN].Value);
					int nSrcMax = int.Parse(xmlElmObjTypeItem.Attributes[ATTR_KEY_OBJ_TYPE_MAX].Value);
					string strObjTypeName = xmlElmObjTypeItem.GetAttribute(ATTR_KEY_INTERFACE_NAME);

					string strObjectTypeName;
					// Both the input and output numbers range over the same min..max of a single
					// element, and every pair is tried in order. Example: template "T{in}_{out}"
					// with min 1 and max 2 gives T1_1, T1_2, T2_1, T2_2, and a request for "T2_1"
					// matches at src = 2, dst = 1.
					for (int src = nSrcMin; src <= nSrcMax; src++)
					{
						for (int dst = nSrcMin; dst <= nSrcMax; dst++)
						{
							// Replace swaps every occurrence of each placeholder. A template
							// without placeholders yields the same name for every pair, so it
							// matches on the first pair, src = dst = min.
							strObjectTypeName = strObjTypeName.Replace("{in}", src.ToString());
							strObjectTypeName = strObjectTypeName.Replace("{out}", dst.ToString());
							if (objectTypeName == strObjectTypeName)
							{
								// The element and the matched pair are handed to ObjectTypeInfo,
								// and the loop stops at the first match. An earlier template that
								// produces the same name wins over later ones.
								ObjectTypeInfo newObjInfo = new ObjectTypeInfo(xmlElmObjTypeItem, src, dst);
								m_objectTypeInfoList.Add(newObjInfo.ObjectTypeName, newObjInfo);
								return true;
							}
						}
					}
				}
			}
			// No template in any element produced the requested name.
			return false;
		}

		/// <summary>
		/// インターフェイス情報読み込み
		/// </summary>
		/// <param name="elm">インタフェース情報エレメント</param>
		/// <returns>成功/失敗</returns>
		protected virtual bool LoadInterfaces(XmlElement elm)
		{
			//引数チェック
			if (elm == null) { return false; }

			//ブロックへのパスを取得
			if (elm.HasAttribute(ATTR_KEY_INTERFACE_OBJECT) == false) { return false; }
			// The interface file is resolved relative to the object file's folder. Example: object
			// file "Blocks/A/Obj.xml" with object="If.xml" gives "Blocks/A/If.xml".
			string fullPath = Path.GetDirectoryName(this.FilePath) + @"/" + elm.Attributes[ATTR_KEY_INTERFACE_OBJECT].Value;

			//コンポーネントブロックのインターフェイス情報を読み込む
			m_dbInterface = new DBComponentBlockInterface(fullPath, this.Database);
			if (m_dbInterface == null) { return false; }
			// The interface database must build successfully before any Interface entries are
			// read, and its failure fails the whole Build.
			if (m_dbInterface.Build() == false) { return false; }

			//インタフェース情報エレメントを用いて、インタフェース情報を読み込む
			foreach (object xmlNode in elm.GetElementsByTagName(TAG_INTERFACE))
			{
				XmlElement xmlElmIFItem = xmlNode as XmlElement;
				if (xmlElmIFItem == null) { return false; }
				// Interface elements missing name, offset_x or offset_y are skipped without error.
				if (xmlElmIFItem.HasAttribute(ATTR_KEY_INTERFACE_NAME) && xmlElmIFItem.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_X) && xmlElmIFItem.HasAttribute(ATTR_KEY_INTERFACE_OFFSET_Y))
				{
					string strName = xmlElmIFItem.Attributes[ATTR_KEY_INTERFACE_NAME].Value;
					int nOffsetX = int.Parse(xmlElmIFItem.Attributes[ATTR_KEY_INTERFACE_OFFSET_X].Value);
					int nOffsetY = int.Parse(xmlElmIFItem.Attributes[ATTR_KEY_INTERFACE_OFFSET_Y].Value);

					InterfaceInfo newIFInfo = new InterfaceInfo(strName, nOffsetX, nOffsetY);
					// Dictionary.Add throws on a repeated interface name. Build catches the
					// exception and reports failure.
					m_interfaceInfoList.Add(newIFInfo.Name, newIFInfo);
				}
			}
			// Reaching here means the interface database built; the list may still be empty if no
			// Interface element qualified.
			return true;
		}

		/// <summary>
		/// 見た目情報を書き込む
		/// </summary>
		/// <returns>true:成功、false:失敗</returns>
		public override bool SaveStyle()
		{
			// Any I/O or XML error below turns into a false result.
			try
			{
				// 見た目情報のディレクトリがなければ作る
				string strStyleDirPath = StyleDirPath;
				// CreateDirectory also creates missing parent folders, such as the Object folder
				// under the database style path.
				if (!Directory.Exists(strStyleDirPath))
				{ Directory.CreateDirectory(strStyleDirPath); }

				// XMLドキュメント
				XmlDocument doc = new XmlDocument();
				if (doc == null) { return false; }

				// ルートエレメント
				XmlElement root = doc.CreateElement(TAG_ROOT);
				if (root == null) { return false; }

				// フォント名
				XmlElement fontNameElm = doc.CreateElement(TAG_FONT_NAME);
				if (fontNameElm == null) { return false; }
				// Only style fields are written: font, colours, brush style and wire lead lengths.
				// The label and the open and closed sizes stay in the object file alone.
				fontNameElm.InnerText = m_fontName;
				root.AppendChild(fontNameElm);
				// フォントサイズ
				XmlElement fontSizeElm = doc.CreateElement(TAG_FONT_SIZE);
				if (fontSizeElm == null) { return false; }
				// ToString uses the current culture, which matches the current-culture parse in
				// LoadStyle.
				fontSizeElm.InnerText = m_fontSize.ToString();
				root.AppendChild(fontSizeElm);
				// フォント太字
				XmlElement fontBoldElm = doc.CreateElement(TAG_FONT_BOLD);
				if (fontBoldElm == null) { return false; }
				// bool.ToString gives "True" or "False", which is lowered to "true" or "false".
				// bool.TryParse ignores letter case, so both forms read back the same.
				fontBoldElm.InnerText = m_fontBold.ToString().ToLower();
				root.AppendChild(fontBoldElm);
				// フォント斜体
				XmlElement fontItalicElm = doc.CreateElement(TAG_FONT_ITALIC);
				if (fontItalicElm == null) { return false; }
				fontItalicElm.InnerText = m_fontItalic.ToString().ToLower();
				root.AppendChild(fontItalicElm);
				// フォント取り消し線
				XmlElement fontStrikeoutElm = doc.CreateElement(TAG_FONT_STRIKEOUT);
				if (fontStrikeoutElm == null) { return false; }
				fontStrikeoutElm.InnerText = m_fontStrikeout.ToString().ToLower();
				root.AppendChild(fontStrikeoutElm);
				// フォントアンダーライン
				XmlElement fontUnderlineElm = doc.CreateElement(TAG_FONT_UNDERLINE);
				if (fontUnderlineElm == null) { return false; }
				fontUnderlineElm.InnerText = m_fontUnderline.ToString().ToLower();
				root.AppendChild(fontUnderlineElm);
				// フォント色
				XmlElement fontColorElm = doc.CreateElement(TAG_FONT_COLOR);
				if (fontColorElm == null) { return false; }
				// ToArgb returns the packed ARGB int, and the X2 format pads to at least two hex
				// digits. Opaque red gives "0xFFFF0000", which Convert.ToInt32 with base 16 reads
				// back to the same value.
				fontColorElm.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
				root.AppendChild(fontColorElm);
				// 背景色
				XmlElement backColorElm = doc.CreateElement(TAG_BACK_COLOR);
				if (backColorElm == null) { return false; }
				backColorElm.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
				root.AppendChild(backColorElm);
				// 前景色
				XmlElement foreColorElm = doc.CreateElement(TAG_FORE_COLOR);
				if (foreColorElm == null) { return false; }
				foreColorElm.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
				root.AppendChild(foreColorElm);
				// 枠線色
				XmlElement borderColorElm = doc.CreateElement(TAG_BORDER_COLOR);
				if (borderColorElm == null) { return false; }
				borderColorElm.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
				root.AppendChild(borderColorElm);
				// 塗りスタイル
				XmlElement brushStyleElm = doc.CreateElement(TAG_BRUSH_STYLE);
				if (brushStyleElm == null) { return false; }
				brushStyleElm.InnerText = m_brushStyle;
				root.AppendChild(brushStyleElm);
				// 出力側ワイヤの引き出し線長さ
				XmlElement outputWiringStepElm = doc.CreateElement(TAG_OUTPUT_WIRING_STEP);
				if (outputWiringStepElm == null) { return false; }
				// Like the font size, the lead lengths are written with current-culture
				// formatting.
				outputWiringStepElm.InnerText = m_outputWiringStep.ToString();
				root.AppendChild(outputWiringStepElm);
				// 入力側ワイヤの引き出し線長さ
				XmlElement inputWiringStepElm = doc.CreateElement(TAG_INPUT_WIRING_STEP);
				if (inputWiringStepElm == null) { return false; }
				inputWiringStepElm.InnerText = m_inputWiringStep.ToString();
				root.AppendChild(inputWiringStepElm);

				// 不明な情報を書き出す
				foreach (KeyValuePair<string, string> pair in this.GetUnknownStyleInfo())
				{
					// Unknown entries are written after the known ones, each as its own child of
					// the root.
					XmlElement elm = doc.CreateElement(pair.Key);
					if (elm == null) { return false; }
					elm.InnerText = pair.Value;
					root.AppendChild(elm);
				}

				// ドキュメントの整形
				doc.AppendChild(root);
				// This is the same path LoadStyle reads, so a saved file is what the next
				// LoadStyle overlays.
				doc.Save(strStyleDirPath + "/Object.xml");
			}
			catch (Exception)
			{ return false; }
			return true;
		}

		/// <summary>
		/// 見た目情報を読み込む
		/// </summary>
		/// <returns>true:成功、false:失敗</returns>
		public override bool LoadStyle()
		{
			try
			{
				// 見た目ディレクトリが無ければ、ここで終了
				string styleFilePath = this.StyleDirPath + @"/Object.xml";
				// A missing style file is not an error; the values from Build or a previous load
				// stay as they are.
				if (File.Exists(styleFilePath) == false) { return true; }

				// XMLドキュメント
				XmlDocument doc = new XmlDocument();
				if (doc == null) { return false; }

				// ドキュメントの読み込み
				doc.Load(styleFilePath);
				// Only the first child node is taken as the root. If it is not an element, the
				// as-cast yields null and the load fails.
				if (doc.ChildNodes.Count <= 0) { return false; }
				XmlElement root = doc.ChildNodes[0] as XmlElement;
				if (root == null) { return false; }

				//　各要素のロード
				foreach (Object obj in root.ChildNodes)
				{
					XmlElement elm = (obj as XmlElement);
					if (elm != null)
					{
						// Each direct child of the root is matched by name, and a later element
						// with the same name overwrites an earlier one. Floats here use the
						// current culture, and as in Build, a float or flag that fails to parse
						// leaves 0 or false instead of keeping the previous value.
						if (elm.Name == TAG_FONT_NAME) { m_fontName = elm.InnerText; }
						else if (elm.Name == TAG_FONT_SIZE) { float.TryParse(elm.InnerText, out m_fontSize); }
						else if (elm.Name == TAG_FONT_BOLD) { bool.TryParse(elm.InnerText, out m_fontBold); }
						else if (elm.Name == TAG_FONT_ITALIC) { bool.TryParse(elm.InnerText, out m_fontItalic); }
						else if (elm.Name == TAG_FONT_STRIKEOUT) { bool.TryParse(elm.InnerText, out m_fontStrikeout); }
						else if (elm.Name == TAG_FONT_UNDERLINE) { bool.TryParse(elm.InnerText, out m_fontUnderline); }
						else if (elm.Name == TAG_FONT_COLOR)
						{
							// This default is only handed to DesignerColor.SimpleStringParse for
							// text that is not hex.
							Color defaultColor = Color.Black;
							int intValue;
							//16進数変換出来た場合
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out intValue))
							{ m_fontColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16)); }
							else
							{ m_fontColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText); }
						}
						else if (elm.Name == TAG_BACK_COLOR)
						{
							Color defaultColor = Color.Black;
							int intValue;
							//16進数変換出来た場合
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out intValue))
							{ m_backColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16)); }
							else
							{ m_backColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText); }
						}
						else if (elm.Name == TAG_FORE_COLOR)
						{
							Color defaultColor = Color.Black;
							int intValue;
							//16進数変換出来た場合
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out intValue))
							{ m_foreColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16)); }
							else
							{ m_foreColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText); }
						}
						else if (elm.Name == TAG_BORDER_COLOR)
						{
							Color defaultColor = Color.Black;
							int intValue;
							//16進数変換出来た場合
							if (int.TryParse(elm.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out intValue))
							{ m_borderColor = Color.FromArgb(Convert.ToInt32(elm.InnerText, 16)); }
							else
							{ m_borderColor = Designer.Common.DesignerColor.SimpleStringParse(defaultColor, elm.InnerText); }
						}
						else if (elm.Name == TAG_BRUSH_STYLE) { m_brushStyle = elm.InnerText; }
						else if (elm.Name == TAG_OUTPUT_WIRING_STEP) { float.TryParse(elm.InnerText, out m_outputWiringStep); }
						else if (elm.Name == TAG_INPUT_WIRING_STEP) { float.TryParse(elm.InnerText, out m_inputWiringStep); }
						else { AddUnknownStyle(elm.Name, elm.InnerText); }
					}
				}
			}
			catch (Exception)
			{ return false; }
			// Per-element parse failures do not make the load fail; only exceptions, such as
			// unreadable XML, return false.
			return true;
		}

		/// <summary>
		/// 見た目情報を既定値に戻す
		/// </summary>
		/// <returns>true:成功、false:失敗</returns>
		public override bool ResetStyle()
		{
			// ResetStyle restores style fields only. The label, sizes, object types, interfaces
			// and any stored unknown style entries are left as they are.
			try
			{
				// オブジェクトファイルが存在チェック
				if (!File.Exists(this.FilePath)) { return false; }

				// XMLドキュメント
				XmlDocument doc = new XmlDocument();
				if (doc == null) { return false; }

				// XMLを読み込む
				doc.Load(this.FilePath);

				// ルートエレメントを取得
				if (doc.GetElementsByTagName(TAG_ROOT).Count <= 0) { return false; }
				// The root and element lookups repeat Build's, descendants included, but the label
				// and size elements are not required here.
				XmlElement root = doc.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (root == null) { return false; }

				// フォント名を取得する
				XmlElement fontNameElm = root.GetElementsByTagName(TAG_FONT_NAME)[0] as XmlElement;
				// フォントサイズを取得する
				XmlElement fontSizeElm = root.GetElementsByTagName(TAG_FONT_SIZE)[0] as XmlElement;
				// フォント太字を取得する
				XmlElement fontBoldElm = root.GetElementsByTagName(TAG_FONT_BOLD)[0] as XmlElement;
				// フォント斜体を取得する
				XmlElement fontItalicElm = root.GetElementsByTagName(TAG_FONT_ITALIC)[0] as XmlElement;
				// フォント取り消し線を取得する
				XmlElement fontStrikeoutElm = root.GetElementsByTagName(TAG_FONT_STRIKEOUT)[0] as XmlElement;
				// フォントアンダーラインを取得する
				XmlElement fontUnderlineElm = root.GetElementsByTagName(TAG_FONT_UNDERLINE)[0] as XmlElement;
				// フォント色を取得する
				XmlElement fontColorElm = root.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				// 背景色を取得する
				XmlElement backColorElm = root.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				// 前景色を取得する
				XmlElement foreColorElm = root.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				// 枠線色を取得する
				XmlElement borderColorElm = root.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				// 塗りスタイルを取得する
				XmlElement brushStyleElm = root.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				// 出力側ワイヤの引き出し線長さを取得する
				XmlElement outputWiringStepElm = root.GetElementsByTagName(TAG_OUTPUT_WIRING_STEP)[0] as XmlElement;
				// 入力側ワイヤの引き出し線長さを取得する
				XmlElement inputWiringStepElm = root.GetElementsByTagName(TAG_INPUT_WIRING_STEP)[0] as XmlElement;

				// 必須要素チェック
				if ((fontNameElm == null) || (fontSizeElm == null)
					|| (fontBoldElm == null) || (fontItalicElm == null) || (fontStrikeoutElm == null) || (fontUnderlineElm == null)
					|| (fontColorElm == null) || (backColorElm == null) || (foreColorElm == null) || (borderColorElm == null) || (brushStyleElm == null)
					|| (outputWiringStepElm == null) || (inputWiringStepElm == null))
				{ return false; }

				// 各要素を取得する
				m_fontName = fontNameElm.InnerText;
				// Parsing matches Build: floats use the invariant culture and fall back to 0,
				// flags fall back to false.
				float.TryParse(fontSizeElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fontSize);
				bool.TryParse(fontBoldElm.InnerText, out m_fontBold);
				bool.TryParse(fontItalicElm.InnerText, out m_fontItalic);
				bool.TryParse(fontStrikeoutElm.InnerText, out m_fontStrikeout);
				bool.TryParse(fontUnderlineElm.InnerText, out m_fontUnderline);
				// As in Build, a colour that is not valid hex throws, and the reset returns false.
				// Fields assigned before the failing line keep their new values.
				m_fontColor = Color.FromArgb(Convert.ToInt32(fontColorElm.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(backColorElm.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(foreColorElm.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(borderColorElm.InnerText, 16));
				m_brushStyle = brushStyleElm.InnerText;
				float.TryParse(outputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_outputWiringStep);
				float.TryParse(inputWiringStepElm.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_inputWiringStep);
			}
			catch (Exception)
			{ return false; }
			// The fields now hold the object file's defaults. Nothing is written to the style file
			// until SaveStyle is called.
			return true;
		}
	}
}
