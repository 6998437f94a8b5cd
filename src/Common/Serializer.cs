using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace Designer.Common
{
	/// <summary>
	/// Converts nested string-keyed dictionaries to a "Command" XML element and back. Each key
	/// becomes an attribute holding either the plain value or a marker string; for markers, child
	/// elements with the same name carry the content.
	/// </summary>
	class Serializer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public Serializer()
		{
		}

		/// <summary>
		/// Plain values must not equal these markers. getAttrs reads any attribute holding one as a
		/// container and looks for child elements.
		/// </summary>
		public static string XML_LIST = "xml_list";
		public static string XML_STR_LIST = "xml_string_list";
		public static string XML_MAP = "xml_map";


		/// <summary>
		/// Encode (convert dictionary to xml string)
		/// </summary>
		/// <param name="dst">
		///		Output
		///			Success	dst String
		///			Failed	""
		/// </param>
		/// <param name="src">
		///		Dictionary.
		///			Key: Must be String
		///			Element: Can be defined next types
		///				String
		///				Dictionary
		///				List of object
		/// </param>
		/// <returns>
		///		true	Success
		///		false	Failed (ex. invald type of element)
		/// </returns>
		public static bool encode(ref string dst, Dictionary<string, object> src)
		{
			var result = true;

			// Override default format
			var builderXml = new StringBuilder();
			var settingXml = new XmlWriterSettings();
			// No XML declaration, so the output starts directly at the Command element.
			settingXml.OmitXmlDeclaration = true;
			settingXml.Indent = true;
			// Control characters are written out instead of making the writer throw.
			settingXml.CheckCharacters = false;

			using (var writer = XmlWriter.Create(builderXml, settingXml))
			{
				try
				{
					var body = new XElement("Command");

					foreach (KeyValuePair<string, object> kvpPair in src)
					{
						_addAttrs(ref body, kvpPair.Key, kvpPair.Value);
					}
					body.WriteTo(writer);
				}
				catch (Exception)
				{
					result = false;
				}
			}
			// dst is assigned only on success; on failure it keeps whatever the caller passed in.
			if (result == true)
				dst = builderXml.ToString();

			return result;
		}

		/// <summary>
		/// Decode (convert xml string to dictionary)
		/// </summary>
		/// <param name="dst">
		///		Output
		///			Success	Dictionary
		///			Failed	Empty
		/// </param>
		/// <param name="src">xml string</param>
		/// <returns>
		///		true	Success
		///		false	Failed (ex. invald type of element)
		/// </returns>
		public static bool decode(ref Dictionary<string, object> dst, string src)
		{
			var result = true;

			//変換対象文字列を加工
			src = Regex.Replace(src, @"([\x00-\x08]|[\x0B\x0C]|[\x0E-\x1F])",
				delegate (Match str)
				{
                    // Control characters other than tab, LF and CR become character references,
                    // e.g. U+0001 becomes "&#x01;". All matches are below 0x20, so the byte cast
                    // loses nothing.
                    return string.Format("&#x{0:X2};", (byte)str.Value[0]);
				}
			);

			// Override default format
			var settingXml = new XmlReaderSettings();
			// Lets the reader accept the character references produced above instead of rejecting
			// them.
			settingXml.CheckCharacters = false;

			using (var reader = XmlReader.Create(new StringReader(src), settingXml))
			{
				try
				{
					// 変換はXElementで一気に行う
					var body = XElement.Load(reader, LoadOptions.SetLineInfo);	// 避難：行情報を出すためにXDocumentだとダメだった

					// Entries are added to the caller's dst. A key already present there throws,
					// and decode returns false with dst possibly partly filled.
					getAttrs(body, ref dst);
				}
				catch (Exception)
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// xml要素に属性を追加する
		/// </summary>
		/// <param name="elm"></param>
		/// <param name="info"></param>
		/// <returns>true:成功</returns>
		public static bool addAttrs(ref XElement elm, Dictionary<string, object> info)
		{
			var result = true;

			foreach (KeyValuePair<string, object> kvpPair in info)
			{
				_addAttrs(ref elm, kvpPair.Key, kvpPair.Value);
			}

			return result;
		}

		/// <summary>
		/// XAttributeにkeyとvalを追加する(XML用)
		/// </summary>
		/// <param name="elm"></param>
		/// <param name="key"></param>
		/// <param name="val"></param>
		/// <returns>true:成功</returns>
		public static bool _addAttrs(ref XElement elm, string key, object val)
		{
			var result = true;

			// List<string> is not a List<object>, so string lists fall through to their own branch
			// below.
			if (val is List<object>)
			{
				// オブジェクトリスト

				var l = val as List<object>;
				foreach (var o in l)
				{
					var asub = new XElement(key);
					elm.Add(asub);

					// A list item that is not a dictionary still produces an empty child element,
					// which decodes back as an empty dictionary.
					if (o is Dictionary<string, object>)
					{
						var asub2 = o as Dictionary<string, object>;
						addAttrs(ref asub, asub2);
					}
				}

				// Example: key "items" with two maps gives items="xml_list" on elm plus two
				// <items> children.
				elm.SetAttributeValue(key, XML_LIST);

			}
			else if (val is Dictionary<string, object>)
			{
				// オブジェクトマップ

				var asub = new XElement(key);
				elm.Add(asub);

				var d = val as Dictionary<string, object>;
				foreach (KeyValuePair<string, object> kvpPair in d)
				{
					_addAttrs(ref asub, kvpPair.Key, kvpPair.Value);
				}

				elm.SetAttributeValue(key, XML_MAP);

			}
			else if (val is List<string>)
			{
				// 文字列リスト

				var l = val as List<string>;
				foreach (var s in l)
				{
					var asub = new XElement(key, s);
					elm.Add(asub);
				}

				elm.SetAttributeValue(key, XML_STR_LIST);
			}
			else
			{
				// その他
				elm.SetAttributeValue(key, val);
			}
			return result;
		}

		/// <summary>
		/// xml要素から属性を取得する
		/// </summary>
		/// <param name="elm"></param>
		/// <param name="info"></param>
		/// <returns>true:成功</returns>
		public static bool getAttrs(XElement elm, ref Dictionary<string, object> info)
		{
			var result = true;

			foreach (var attr in elm.Attributes())
			{
				// Attributes are read in document order. Markers are matched by exact string
				// comparison.
				if (attr.Value == XML_LIST)
				{
					// オブジェクトリスト

					var cs = elm.Elements(attr.Name);

					var l = new List<object>();
					foreach (var asub in cs)
					{
						var asub2 = new Dictionary<string, object>();

						getAttrs(asub, ref asub2);
						l.Add(asub2);
					}

					// Dictionary.Add throws on a duplicate key.
					info.Add(attr.Name.ToString(), l);

				}
				else if (attr.Value == XML_MAP)
				{
					// オブジェクトマップ

					var cs = elm.Elements(attr.Name);

					var d = new Dictionary<string, object>();
					// Only the first child with this name is read. With no such child, null is
					// passed and the call throws.
					getAttrs(cs.FirstOrDefault(), ref d);

					info.Add(attr.Name.ToString(), d);

				}
				else if (attr.Value == XML_STR_LIST)
				{
					// 文字列リスト

					var cs = elm.Elements(attr.Name);

					var l = new List<string>();

					foreach (var asub in cs)
					{
						l.Add(asub.Value);
					}

					info.Add(attr.Name.ToString(), l);
				}
				else
				{
					// その他
					info.Add(attr.Name.ToString(), attr.Value);
				}
			}

			return result;
		}
	}
}
