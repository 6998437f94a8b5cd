/*
 * Converts between nested string-keyed dictionaries and JSON text. Writing walks the dictionary
 * recursively through valueToString, which picks a bare number, a quoted string, an object or an
 * array by runtime type and calls back into itself for nested dictionaries and lists. Reading does
 * not parse JSON itself: it loads the text through the framework's JSON-to-XML reader, and then
 * decodeDictionary walks the resulting elements. For each element it uses the type attribute to
 * decide whether to recurse, store the text or build a list. The two directions share only the
 * type-name constants and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml;
using System.Runtime.Serialization.Json;

namespace Designer
{
    /// <summary>
    /// Object <=> Json converter
    /// </summary>
    class JsonConverter
    {
        /// <summary>
        /// These values match the type attribute that the framework's JSON reader puts on each XML
        /// element it produces, and decodeDictionary switches on them.
        /// </summary>
        protected const string ATTRIBUTE_KEY_TYPE = "type";
        protected const string ATTRIBUTE_VALUE_TYPE_OBJECT = "object";
        protected const string ATTRIBUTE_VALUE_TYPE_STRING = "string";
        protected const string ATTRIBUTE_VALUE_TYPE_ARRAY = "array";
        protected const string ATTRIBUTE_VALUE_TYPE_NUMBER = "number";
        protected const string ATTRIBUTE_VALUE_TYPE_BOOLEAN = "boolean";

        /// <summary>
        /// Keys are written in the dictionary's enumeration order and members are joined with ", ",
        /// so a dictionary holding a = 1 becomes {"a":1}.
        /// </summary>
        public static string toJson( Dictionary<string, object> items)
        {
            return JsonConverter.valueToString(items);
        }

        /// <summary>
        /// Reads JSON whose root is an object into nested dictionaries; list items are always
        /// dictionaries, numbers and booleans are read as their text and null members are left out.
        /// </summary>
        public static Dictionary<string, object> fromJson( string json)
        {
            return JsonConverter.stringToDictionary(json);
        }

        /// <summary>
        /// Recursive dispatcher shared by the dictionary and list encoders; a null value at any
        /// depth becomes the bare literal null.
        /// </summary>
        protected static string valueToString( object item )
        {
            if( null == item)
            {
                return "null";
            }

            string retValue = "";
            // Only types up to 32 bits are numeric here; other values (Int64, floating point,
            // bool, Guid ...) fall to the default branch and are written as their text.
            switch( Type.GetTypeCode(item.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    retValue = encodeNumeric( item );
                    break;
                case TypeCode.String:
                    retValue = encodeString( item );
                    break;
                default:
                    // Only these exact generic types are treated as containers; any other
                    // dictionary or list type reaches the last branch and is written as the quoted
                    // text of its ToString.
                    if (item is Dictionary<string, object>)
                    {
                        retValue = encodeDictionary(item);
                    }
                    else if (item is List<object>)
                    {
                        retValue = encodeList(item);
                    }
                    else
                    {
                        retValue = encodeString(item);
                    }
                    break;
            }
            return retValue;
        }

        protected static string encodeNumeric( object item )
        {
            return item.ToString();
        }

        protected static string encodeString( object item )
        {
            // Quotes and backslashes inside the text are escaped, control characters written as \u escapes.
            string reVal = "\"";
            reVal += Regex.Replace(item.ToString(), @"[""\\\x00-\x1F]", m => m.Value[0] < ' ' ? string.Format("\\u{0:x4}", (int)m.Value[0]) : "\\" + m.Value);
            reVal += "\"";

            return reVal;
        }

        protected static string encodeDictionary( object item )
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            int index = 0;
            Dictionary<string, object> origDictionary = item as Dictionary<string, object>;
            foreach (string key in origDictionary.Keys)
            {
                if (0 != index)
                {
                    sb.Append(", ");
                }
                // Keys go through the same escaping as string values, so a key that contains a
                // quote still gives valid JSON.
                sb.AppendFormat("{0}:{1}", encodeString(key), JsonConverter.valueToString(origDictionary[key]));
                index++;
            }
            sb.Append("}");

            return sb.ToString();
        }

        protected static string encodeList( object item )
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");

            List<object> origList = item as List<object>;
            for (int index = 0; index < origList.Count; index++)
            {
                if (0 != index)
                {
                    sb.Append(", ");
                }
                sb.Append(JsonConverter.valueToString(origList[index]));
            }

            sb.Append("]");

            // The length is 2 only when the list was empty, so an empty list is written as [{}]
            // rather than [].
            if (2 == sb.Length)
            {
                sb.Insert(1, '{');
                sb.Insert(2, '}');
            }

            return sb.ToString();
        }

        protected static Dictionary<string, object> stringToDictionary(string json)
        {
            Dictionary<string, object> retValue = new Dictionary<string, object>();

            // XmlDictionaryReaderQuotas.Max lifts the reader's size and depth limits; malformed
            // JSON makes the load throw, and the exception reaches the caller with no partial
            // result.
            XElement rootXml = XElement.Load(JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(json), XmlDictionaryReaderQuotas.Max));
            // The false result that reports skipped members is ignored here.
            JsonConverter.decodeDictionary(ref retValue, rootXml);

            return retValue;
        }

        /// <summary>
        /// Fills resultDict from the child elements of element, using each child's element name as
        /// the member key. It returns false if any child had a type not handled below, such as
        /// null, but it still processes the remaining children.
        /// </summary>
        protected static bool decodeDictionary( ref Dictionary<string, object> resultDict, XElement element)
        {
            bool bRetValue = true;

            foreach (var item in element.Elements())
            {
                string valueType = item.Attribute(ATTRIBUTE_KEY_TYPE).Value;
                string keyName = item.Name.ToString();
                string value = item.Value;

                switch( valueType )
                {
                    case ATTRIBUTE_VALUE_TYPE_OBJECT:
                        {
                            Dictionary<string, object> dict = null;
                            // If the key was already filled, for example by a repeated key in the
                            // JSON, the nested object is merged into the existing dictionary; a
                            // non-dictionary value stored under that key is replaced.
                            if (resultDict.ContainsKey(keyName))
                            {
                                dict = resultDict[keyName] as Dictionary<string, object>;
                            }
                            if (null == dict)
                            {
                                dict = new Dictionary<string, object>();
                            }
                            JsonConverter.decodeDictionary( ref dict, item );
                            if (resultDict.ContainsKey(keyName))
                            {
                                resultDict[keyName] = dict;
                            }
                            else
                            {
                                resultDict.Add(keyName, dict);
                            }
                        }
                        break;
                    case ATTRIBUTE_VALUE_TYPE_NUMBER:
                    case ATTRIBUTE_VALUE_TYPE_BOOLEAN:
                    case ATTRIBUTE_VALUE_TYPE_STRING:
                        // For a repeated key the first value is kept and later ones are skipped.
                        if( resultDict.ContainsKey( keyName ) )
                        {
                            continue;
                        }
                        resultDict.Add(keyName, value);
                        break;
                    case ATTRIBUTE_VALUE_TYPE_ARRAY:
                        {
                            List<object> resultList = null;
                            // A repeated array key appends its elements to the list already stored
                            // under that key.
                            if (resultDict.ContainsKey(keyName))
                            {
                                resultList = resultDict[keyName] as List<object>;
                            }
                            if( null == resultList )
                            {
                                resultList = new List<object>();
                            }
                            foreach( var array_item in item.Elements() )
                            {
                                Dictionary<string, object> dict = new Dictionary<string, object>();
                                // Each array element is read as an object's members. An element
                                // that is a string or a number has no child elements, so it
                                // becomes an empty dictionary. For example, [{"x":"1"}] yields a
                                // list holding one dictionary with x = "1".
                                JsonConverter.decodeDictionary(ref dict, array_item);
                                resultList.Add(dict);
                            }

                            if( resultDict.ContainsKey(keyName))
                            {
                                resultDict[keyName] = resultList;
                            }
                            else
                            {
                                resultDict.Add(keyName, resultList);
                            }
                        }
                        break;
                    // A null member is left out, as a member that is not there.
                    default:
                        bRetValue = false;
                        break;
                }
            }
            return bRetValue;
        }
    }
}
