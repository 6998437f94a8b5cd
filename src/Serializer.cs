/*
 * Converts between dictionaries and XML text for the connector: encode turns a dictionary into one
 * Map element, or a list of dictionaries into a List element with Map children, and decode reads
 * that text back. Scalar entries become attributes of the element; nested lists, maps and string
 * lists become child elements named after the key, plus an attribute of that name whose value is
 * one of three marker strings. _addAttrs writes entries and getAttrs reads them, both recursing
 * for nested maps. Name prefixes carry types attributes cannot: d_ for base64 byte arrays and int_
 * for integers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

namespace Designer
{
    
    internal class Serializer
    {
        /// <summary>
        /// Marker values written into the attribute that names a nested entry; on decode, a string
        /// value equal to a marker is read as that nested structure, not as text.
        /// </summary>
        public static string XML_LIST = "xml_list";
        public static string XML_STR_LIST = "xml_string_list";
        public static string XML_MAP = "xml_map";

        /// <summary>
        /// Mapベースのオブジェクト情報をxml情報に変換する
        /// </summary>
        /// <param name="src">Mapベースでの情報</param>
        /// <param name="dst">xml（Mapタグ)ベースでの情報</param>
        /// <returns>成否</returns>
        public static bool encode(ref string dst, Dictionary<string, object> src)
        {
            // Mapベースの中身をxmlに変換
            bool result = true;

            var sb = new System.Text.StringBuilder();
            System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings();
            xmlSettings.OmitXmlDeclaration = true;
            xmlSettings.Indent = true;
            // CheckCharacters off lets the writer emit characters XML forbids instead of throwing;
            // decode rewrites control characters in incoming text as references before parsing.
            xmlSettings.CheckCharacters = false;

            using (var writer = XmlWriter.Create(sb, xmlSettings))
            {
                try
                {
                    System.Xml.Linq.XElement mapRoot = new System.Xml.Linq.XElement( "Map" );

                    // Each entry goes through _addAttrs, which may add child elements as well as
                    // attributes to the Map.
                    foreach (var k in src)
                    {
                        _addAttrs(ref mapRoot, k.Key, k.Value);
                    }

                    mapRoot.WriteTo(writer);

                }
                catch (Exception)
                {
                    // Any exception from an entry, for example a d: key whose value is not a byte
                    // array, lands here; dst keeps its previous value and false is returned.
                    result = false;
                }

            }
            if (result)
            {
                dst = sb.ToString();
            }

            return result;
        }


        /// <summary>
        /// Mapベースのリストの情報をxml情報に変換する
        /// </summary>
        /// <param name="src">Mapベースでの情報リスト</param>
        /// <param name="dst">xml（Mapタグが複数呼ばれている)ベースでの情報</param>
        /// <returns>成否</returns>
        public static bool encode(ref string dst, List<Dictionary<string, object>> src)
        {
            // Mapベースの中身をxmlに変換
            bool result = true;

            var sb = new System.Text.StringBuilder();
            System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings();
            xmlSettings.OmitXmlDeclaration = true;
            xmlSettings.Indent = true;
            xmlSettings.CheckCharacters = false;

            using (var writer = XmlWriter.Create(sb, xmlSettings))
            {
                try
                {
                    // Example: two dictionaries give a List element holding two Map elements; an
                    // empty list gives an empty List element.
                    System.Xml.Linq.XElement listRoot = new System.Xml.Linq.XElement("List");

                    foreach (var s in src)
                    {
                        XElement mapRoot = new System.Xml.Linq.XElement("Map");

                        foreach (var k in s)
                        {
                            _addAttrs(ref mapRoot, k.Key, k.Value);
                        }
                        listRoot.Add(mapRoot);
                    }

                    listRoot.WriteTo(writer);

                }
                catch (Exception)
                {
                    result = false;
                }

            }
            if (result)
            {
                dst = sb.ToString();
            }

            return result;
        }


        /// <summary>
        /// xml情報をMapベースのオブジェクト情報に変換する
        /// </summary>
        /// <param name="dst">Mapベースでの情報</param>
        /// <param name="src">xml（Mapタグ)ベースでの情報</param>
        /// <returns></returns>
        public static bool decode(ref Dictionary<string, object> dst, string src)
        {
            // xmlベースの中身をMapベースに変換
            if( src == string.Empty )
            {
                return true;        // 空文字の場合はなにもしない
            }
            // Text that is only whitespace is not treated as empty; Load finds no root element,
            // throws, and the method returns false.
            bool result = true;
            // JNIRSに渡す際にXmlで定義された有効文字 #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF] を除くと例外が発生し、通信ができないため、最初に除去します。
            src = Regex.Replace(src, @"([\x00-\x08]|[\x0B\x0C]|[\x0E-\x1F])", str => string.Format("&#x{0:X2};", (byte) str.Value[0]));

            // Control characters were already turned into references by the regex above, for
            // example \x01 into "&#x01;". CheckCharacters off lets the reader accept those
            // references.
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.CheckCharacters = false;

            using (var reader = XmlReader.Create(new StringReader(src), xmlSettings))
            {
                try
                {
                    // getAttrs adds the root's attributes and nested elements into dst as it finds
                    // them, so a key already present in dst makes Add throw and the method return
                    // false.
                    XElement xmlRoot = XElement.Load(reader, LoadOptions.SetLineInfo);
                    getAttrs(xmlRoot, ref dst);
                }
                catch (Exception)
                {
                    result = false;
                }

            }
            return result;
        }


        public static bool decode(ref List<Dictionary<string, object>> dst, string src)
        {
            if (src == string.Empty)
            {
                return true;        // 空文字の場合はなにもしない
            }
            // xmlベースの中身をMapベースに変換
            bool result = true;

            // JNIRSに渡す際にXmlで定義された有効文字 #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF] を除くと例外が発生し、通信ができないため、最初に除去します。
            src = Regex.Replace(src, @"([\x00-\x08]|[\x0B\x0C]|[\x0E-\x1F])", str => string.Format("&#x{0:X2};", (byte) str.Value[0]));

            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            xmlSettings.CheckCharacters = false;
            
            using (var reader = XmlReader.Create(new StringReader(src),xmlSettings))
            {
                try
                {
                    XElement xmlRoot = XElement.Load(reader, LoadOptions.SetLineInfo);

                    // Each direct child of the root becomes one dictionary appended to dst; the
                    // root's own name and attributes are not read, and dst is not cleared first.
                    IEnumerable<XElement> lists = xmlRoot.Elements();
                    foreach (var s in lists)
                    {
                        Dictionary<string, object> tmpDst = new Dictionary<string, object>();

                        getAttrs(s, ref tmpDst);

                        dst.Add(tmpDst);
                    }

                }
                catch (Exception)
                {
                    // A failure partway leaves the dictionaries decoded before it in dst.
                    result = false;
                }

            }
            return result;
        }


        /// <summary>
        /// 辞書情報をxmlの属性情報に持たせた要素に変換
        /// </summary>
        /// <param name="elm"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool addAttrs(ref XElement elm, Dictionary<string, object> info)
        {
            // addAttrs, _addAttrs and getAttrs report problems only by throwing; the result they
            // return is always true.
            bool result = true;
            foreach (var v in info)
            {
                _addAttrs(ref elm, v.Key, v.Value);

            }
            return result;
        }

        public static bool _addAttrs(ref XElement elm, string key, object val)
        {
            bool result = true;
            // Example: key items with two dictionaries adds two items children and sets
            // items="xml_list" on elm. Decoding yields a List<object> of dictionaries, not a
            // List<Dictionary<string, object>>, so readers must cast each element.
            if (val is List<Dictionary<string, object>>)
            {
                foreach (var v in (val as List<Dictionary<string,object>>))
                {
                    XElement subElem = new XElement(key);
                    elm.Add( subElem );
                    addAttrs(ref subElem, v);
                }
                elm.SetAttributeValue( key , XML_LIST );
            }
            else if (val is List<object>)
            {
                foreach (var v in val as List<object>)
                {
                    XElement subElem = new XElement(key);
                    elm.Add(subElem);
                    // Items that are not dictionaries still add an empty element, which decodes as
                    // an empty dictionary.
                    if (v is Dictionary<string, object>)
                    {
                        addAttrs(ref subElem, v as Dictionary<string, object>);
                        
                    }
                }
                elm.SetAttributeValue( key , XML_LIST );
            }

            else if (val is Dictionary<string, object>)
            {
                // A nested map becomes one child element marked xml_map; getAttrs reads only the
                // first child with that name.
                XElement subElem = new XElement(key);
                elm.Add(subElem);

                foreach (var v in val as Dictionary<string, object>)
                {
                    _addAttrs(ref subElem, v.Key, v.Value);
                }
                elm.SetAttributeValue( key, XML_MAP );
            }
            else if (val is List<string>)
            {
                foreach (var v in val as List<string>)
                {
                    // Each string becomes the text of its own child element, so order is kept and
                    // the values come back as a List<string>.
                    XElement subElem = new XElement(key, v);
                    elm.Add(subElem);
                }
                elm.SetAttributeValue(key, XML_STR_LIST);
            }
            else if (key.IndexOf("d:") == 0)
            {
                // Replace changes every d: in the key, not only the prefix: d:a becomes d_a, and
                // getAttrs maps each d_ back to d:. A d: key must hold a byte array; anything else
                // hands null to ToBase64String, which throws.
                var key_ = key.Replace("d:", "d_");
                elm.SetAttributeValue(key_, Convert.ToBase64String(val as byte[]));
            }
            else if (val is Int32 || val is UInt32)
            {
                // UInt32 values above Int32.MaxValue, e.g. 3000000000, fail Int32.TryParse on
                // decode and come back as the string "3000000000"; other integer types such as
                // long take the plain text branch.
                var key_ = key.Insert(0,"int_");
                elm.SetAttributeValue(key_, val );
            }
            else
            {
                // Every other value is stored as text and decodes as a string; a key beginning
                // with d_ gets the leading '_' getAttrs drops, so it is not read as base64.
                elm.SetAttributeValue(key.IndexOf("d_") == 0 ? "_" + key : key, val);
            }



            return result;
        }




        /// <summary>
        /// xmlの属性情報をもつ要素を、辞書情報に変換
        /// </summary>
        /// <param name="elm"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool getAttrs(XElement elm, ref Dictionary<string, object> info)
        {
            // Attribute names and values drive the decoding: after a leading underscore is
            // dropped, a marker value, then a d_ prefix on the original name, then an int_ prefix
            // decide the type.
            bool result = true;
            foreach(var a in elm.Attributes())
            {
                String key = a.Name.ToString();
                // Trace for a string key d_x: it was written as _d_x, the underscore is dropped
                // here, and the d_ test below looks at the original name _d_x, so the value stays
                // text.
                if (key[0] == '_')
                {
                    // keyの補正 Xmlでは数字先頭が許されておらず、.Net側から_を補てんしている
                    key = key.Remove(0, 1);
                }

                if (a.Value == XML_LIST)
                {
                    // リスト情報
                    IEnumerable < XElement > lists = elm.Elements(a.Name);
                    List<object> valList = new List<object>();
                    foreach(var l in lists)
                    {
                        Dictionary<string, object> tmpInfo = new Dictionary<string, object>();
                        getAttrs(l, ref tmpInfo);
                        valList.Add(tmpInfo);
                    }
                    // Add throws on a repeated key, e.g. attributes _a and a both becoming a,
                    // which makes the calling decode return false.
                    info.Add(key, valList);
                }
                else if (a.Value == XML_MAP)
                {
                    IEnumerable < XElement > lists = elm.Elements(a.Name);
                    Dictionary<string, object> mapInfo = new Dictionary<string, object>();
                    // If no child carries that name, FirstOrDefault gives null and the recursive
                    // call throws, which the calling decode turns into false.
                    getAttrs(lists.FirstOrDefault(), ref mapInfo);
                    info.Add(key, mapInfo);

                }
                else if (a.Value == XML_STR_LIST)
                {
                    IEnumerable<XElement> lists = elm.Elements(a.Name);
                    List<string> valList = new List<string>();
                    foreach (var l in lists)
                    {
                        valList.Add(l.Value);
                    }
                    info.Add(key, valList);
                }
                else if (a.Name.ToString().IndexOf("d_") == 0)
                {
                    var key_ = key.Replace("d_", "d:");
                    // FromBase64String throws on text that is not valid base64.
                    info.Add(key_, System.Convert.FromBase64String(a.Value));      // base64を解除してbyte[]に変換
                }
                else if (key.IndexOf("int_") == 0)
                {
                    // Only the leading "int_" prefix is removed from the name.
                    var key_ = key.Remove(0, 4);
                    int val;
                    // Values outside the int range keep the prefix-less key but stay strings.
                    if (Int32.TryParse(a.Value, out val))
                    {
                        info.Add(key_, val);
                    }
                    else
                    {
                        info.Add(key_, a.Value);
                    }                    
                }
                else
                {
                    // 単純な値
                    info.Add(key, a.Value);
                }
            }

            return result;
        }
    }
}
