/*
 * Adds polygon styling (background, foreground and border colors, plus brush and polygon style
 * strings) to the base object. Build first runs the base Build, then reads the five style values
 * from the same definition file, and ResetStyle reads them again from that file. SaveStyle writes
 * the current values, together with unrecognized entries, to Object.xml under a per-key style
 * folder. LoadStyle reads that file, or the older per-key location, over whatever Build or the
 * setters left, so values absent from the style file depend on Build having run.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;

using Designer.Common;

namespace Designer.Database
{
	class DBPolygon : DBObject
	{
		private const string TAG_BACK_COLOR = "BackgroundColor";
		private const string TAG_FORE_COLOR = "ForegroundColor";
		private const string TAG_BORDER_COLOR = "BorderColor";
		private const string TAG_BRUSH_STYLE = "BrushStyle";
		private const string TAG_POLYGON_STYLE = "PolygonStyle";

		private Color m_backColor = Color.Empty;
		private Color m_foreColor = Color.Empty;
		private Color m_borderColor = Color.Empty;
		private string m_brushStyle = System.String.Empty;
		private string m_polygonStyle = System.String.Empty;

		public Color BackColor
		{
			get
			{
				return m_backColor;
			}
			set
			{
				m_backColor = value;
			}
		}
		public Color ForeColor
		{
			get
			{
				return m_foreColor;
			}
			set
			{
				m_foreColor = value;
			}
		}
		public Color BorderColor
		{
			get
			{
				return m_borderColor;
			}
			set
			{
				m_borderColor = value;
			}
		}
		public string BrushStyle
		{
			get
			{
				return m_brushStyle;
			}
			set
			{
				m_brushStyle = value;
			}
		}
		public string PolygonStyle
		{
			get
			{
				return m_polygonStyle;
			}
			set
			{
				m_polygonStyle = value;
			}
		}

		/// <summary>
		/// Current style folder; for example S/Object/K when Database.StyleDirPath is S and
		/// DatabaseKey is K. SaveStyle always writes here.
		/// </summary>
		public string StyleDirPath
		{
			get
			{
				return Database.StyleDirPath + "/" + TAG_ROOT + "/" + DatabaseKey;
			}
		}
		/// <summary>
		/// Older layout with the key folder directly under the style root, e.g. S/K/Object.xml.
		/// LoadStyle reads it only when the file under StyleDirPath is missing, and nothing here
		/// writes it.
		/// </summary>
		public string LegacyStyleFilePath
		{
			get
			{
				return Database.StyleDirPath + "/" + DatabaseKey + "/" + STYLE_FILE_NAME ;
			}
		}

		public DBPolygon(string path, DesignerDatabase database)
			:
			base(path, database)
		{
		}

		/// <summary>
		/// Requires all five style elements. If one is missing or a color fails to parse, it
		/// returns false even though base.Build has already set the common fields, and any colors
		/// parsed before the failure stay set.
		/// </summary>
		public override bool Build()
		{
			try
			{
				if (!base.Build())
				{
					return false;
				}

				if (!System.IO.File.Exists(FilePath))
				{
					return false;
				}
				
				// Create file to build.

				XmlDocument xmlDocument = new XmlDocument();
				if (xmlDocument == null)
				{
					return false;
				}

				// Load file.

				xmlDocument.Load(FilePath);

				// Load data.

				if (xmlDocument.GetElementsByTagName(TAG_ROOT).Count <= 0)
				{
					return false;
				}

				XmlElement xmlRootElement = xmlDocument.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (xmlRootElement == null)
				{
					return false;
				}
				XmlElement xmlBackColor = xmlRootElement.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement xmlForeColor = xmlRootElement.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement xmlBorderColor = xmlRootElement.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement xmlBrushStyle = xmlRootElement.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement xmlPolygonStyle = xmlRootElement.GetElementsByTagName(TAG_POLYGON_STYLE)[0] as XmlElement;
				if (xmlBackColor == null || xmlForeColor == null || xmlBorderColor == null || xmlBrushStyle == null || xmlPolygonStyle == null)
				{
					return false;
				}
				// Convert.ToInt32 with base 16 accepts an optional 0x prefix and reads eight
				// digits as a signed 32-bit ARGB value with alpha in the top byte. So 0xFF0000FF
				// becomes opaque blue, while a six-digit 0xFF0000 has alpha 0 and is fully
				// transparent.
				m_backColor = Color.FromArgb(Convert.ToInt32(xmlBackColor.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(xmlForeColor.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(xmlBorderColor.InnerText, 16));
				m_brushStyle = xmlBrushStyle.InnerText;
				m_polygonStyle = xmlPolygonStyle.InnerText;
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Creates the style folder if needed (CreateDirectory also makes missing parent folders),
		/// builds an Object root with the five known elements followed by every unknown entry, and
		/// overwrites StyleDirPath/Object.xml. Any exception, such as an I/O error, gives false and
		/// may leave the folder created without a file.
		/// </summary>
		public override bool SaveStyle()
		{
			try
			{
				// Create directory to save the style.
				string styleDirPath = StyleDirPath;
				if (!System.IO.Directory.Exists(styleDirPath))
				{
					System.IO.Directory.CreateDirectory(styleDirPath);
				}

				// Create file to save style info.
				XmlDocument xmlDocument = new XmlDocument();
				if (xmlDocument == null)
				{
					return false;
				}

				// Create element for all.
				XmlElement xmlRootElement = xmlDocument.CreateElement(TAG_ROOT);
				if (xmlRootElement == null)
				{
					return false;
				}
				XmlElement xmlBackColor = xmlDocument.CreateElement(TAG_BACK_COLOR);
				if (xmlBackColor == null)
				{
					return false;
				}
				// X2 only sets a minimum of two digits: opaque red has ARGB -65536 and is written
				// as 0xFFFF0000, while Color.Empty has ARGB 0 and is written as 0x00. Both read
				// back through the hex path in LoadStyle.
				xmlBackColor.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
				xmlRootElement.AppendChild(xmlBackColor);
				XmlElement xmlForeColor = xmlDocument.CreateElement(TAG_FORE_COLOR);
				if (xmlForeColor == null)
				{
					return false;
				}
				xmlForeColor.InnerText = "0x" + m_foreColor.ToArgb().ToString("X2");
				xmlRootElement.AppendChild(xmlForeColor);
				XmlElement xmlBorderColor = xmlDocument.CreateElement(TAG_BORDER_COLOR);
				if (xmlBorderColor == null)
				{
					return false;
				}
				xmlBorderColor.InnerText = "0x" + m_borderColor.ToArgb().ToString("X2");
				xmlRootElement.AppendChild(xmlBorderColor);
				XmlElement xmlBrushStyle = xmlDocument.CreateElement(TAG_BRUSH_STYLE);
				if (xmlBrushStyle == null)
				{
					return false;
				}
				xmlBrushStyle.InnerText = m_brushStyle.ToString();
				xmlRootElement.AppendChild(xmlBrushStyle);
				XmlElement xmlPolygonStyle = xmlDocument.CreateElement(TAG_POLYGON_STYLE);
				if (xmlPolygonStyle == null)
				{
					return false;
				}
				xmlPolygonStyle.InnerText = m_polygonStyle;
				xmlRootElement.AppendChild(xmlPolygonStyle);
				// Unknown entries come from an earlier LoadStyle, so style elements this class
				// does not handle survive a load and save round trip.
				foreach (KeyValuePair<string, string> unknownStyle in GetUnknownStyleInfo())
				{
					XmlElement xmlElement = xmlDocument.CreateElement(unknownStyle.Key);
					if (xmlElement == null)
					{
						return false;
					}
					xmlElement.InnerText = unknownStyle.Value;
					xmlRootElement.AppendChild(xmlElement);
				}
				xmlDocument.AppendChild(xmlRootElement);
				xmlDocument.Save(styleDirPath + "/" + STYLE_FILE_NAME);
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tries StyleDirPath/Object.xml, then LegacyStyleFilePath; when neither exists, it returns
		/// true and keeps the current values. Elements are matched by name in file order, and any
		/// known element missing from the file keeps its Build or setter value.
		/// </summary>
		public override bool LoadStyle()
		{
			try
			{
				string styleFilePath = StyleDirPath + "/" + STYLE_FILE_NAME;
				if (!System.IO.File.Exists(styleFilePath))
				{
					styleFilePath = LegacyStyleFilePath;
					if (!System.IO.File.Exists(styleFilePath))
					{
						return true;
					}
				}

				// Create file to build style.
				XmlDocument xmlDocument = new XmlDocument();
				if (xmlDocument == null)
				{
					return false;
				}

				// Load file.
				xmlDocument.Load(styleFilePath);

				// Load data.
				if (xmlDocument.ChildNodes.Count <= 0)
				{
					return false;
				}
				// The first child node of the document must itself be the root element; a file
				// that begins with an XML declaration or a comment makes this null, and the method
				// returns false.
				XmlElement xmlRootElement = xmlDocument.ChildNodes[0] as XmlElement;
				if (xmlRootElement == null)
				{
					return false;
				}
				foreach (XmlNode node in xmlRootElement.ChildNodes)
				{
					XmlElement xmlInfoElement = node as XmlElement;
					if (xmlInfoElement == null)
					{
						continue;
					}
					else if (xmlInfoElement.Name == TAG_BACK_COLOR)
					{
						Color defaultBackColor = Color.Black;
						int value;
						// Text counts as hex when, with every 0x removed, it parses as a
						// hexadecimal int; e.g. 0xFF00FF00 gives opaque green. Other text goes to
						// DesignerColor.SimpleStringParse with Color.Black as its first argument.
						if (int.TryParse(xmlInfoElement.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out value))
						{
							m_backColor = Color.FromArgb(Convert.ToInt32(xmlInfoElement.InnerText, 16));
						}
						else
						{
							m_backColor = DesignerColor.SimpleStringParse(defaultBackColor, xmlInfoElement.InnerText);
						}
					}
					else if (xmlInfoElement.Name == TAG_FORE_COLOR)
					{
						Color defaultForeColor = Color.Black;
						int value;
						if (int.TryParse(xmlInfoElement.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out value))
						{
							m_foreColor = Color.FromArgb(Convert.ToInt32(xmlInfoElement.InnerText, 16));
						}
						else
						{
							m_foreColor = DesignerColor.SimpleStringParse(defaultForeColor, xmlInfoElement.InnerText);
						}
					}
					else if (xmlInfoElement.Name == TAG_BORDER_COLOR)
					{
						Color defaultBorderColor = Color.Black;
						int value;
						if (int.TryParse(xmlInfoElement.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out value))
						{
							m_borderColor = Color.FromArgb(Convert.ToInt32(xmlInfoElement.InnerText, 16));
						}
						else
						{
							m_borderColor = DesignerColor.SimpleStringParse(defaultBorderColor, xmlInfoElement.InnerText);
						}
					}
					else if (xmlInfoElement.Name == TAG_BRUSH_STYLE)
					{
						m_brushStyle = xmlInfoElement.InnerText;
					}
					else if (xmlInfoElement.Name == TAG_POLYGON_STYLE)
					{
						m_polygonStyle = xmlInfoElement.InnerText;
					}
					else
					{
						// Any other element is stored by name for SaveStyle to write back; if it
						// appears more than once, its last text is kept.
						AddUnknownStyle(xmlInfoElement.Name, xmlInfoElement.InnerText);
					}
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Restores the five style values from the definition file, with the same required elements
		/// and parsing as Build. It changes neither the saved style file nor the unknown entries,
		/// so a later LoadStyle brings the saved values back until SaveStyle writes new ones.
		/// </summary>
		public override bool ResetStyle()
		{
			try
			{
				if (!System.IO.File.Exists(FilePath))
				{
					return false;
				}

				// Create file to build.

				XmlDocument xmlDocument = new XmlDocument();
				if (xmlDocument == null)
				{
					return false;
				}

				// Load file.

				xmlDocument.Load(FilePath);

				// Load data.

				if (xmlDocument.GetElementsByTagName(TAG_ROOT).Count <= 0)
				{
					return false;
				}

				XmlElement xmlRootElement = xmlDocument.GetElementsByTagName(TAG_ROOT)[0] as XmlElement;
				if (xmlRootElement == null)
				{
					return false;
				}
				XmlElement xmlBackColor = xmlRootElement.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement xmlForeColor = xmlRootElement.GetElementsByTagName(TAG_FORE_COLOR)[0] as XmlElement;
				XmlElement xmlBorderColor = xmlRootElement.GetElementsByTagName(TAG_BORDER_COLOR)[0] as XmlElement;
				XmlElement xmlBrushStyle = xmlRootElement.GetElementsByTagName(TAG_BRUSH_STYLE)[0] as XmlElement;
				XmlElement xmlPolygonStyle = xmlRootElement.GetElementsByTagName(TAG_POLYGON_STYLE)[0] as XmlElement;
				if (xmlBackColor == null || xmlForeColor == null || xmlBorderColor == null || xmlBrushStyle == null || xmlPolygonStyle == null)
				{
					return false;
				}
				m_backColor = Color.FromArgb(Convert.ToInt32(xmlBackColor.InnerText, 16));
				m_foreColor = Color.FromArgb(Convert.ToInt32(xmlForeColor.InnerText, 16));
				m_borderColor = Color.FromArgb(Convert.ToInt32(xmlBorderColor.InnerText, 16));
				m_brushStyle = xmlBrushStyle.InnerText;
				m_polygonStyle = xmlPolygonStyle.InnerText;
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}
	}
}
