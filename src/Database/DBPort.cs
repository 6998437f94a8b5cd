/*
 * Adds port styling (font and background colors) and a fixed width and height to the base object.
 * Build runs the base Build and then reads all four values from the definition file. LoadStyle,
 * SaveStyle and ResetStyle cover only the two colors, so width and height come from the definition
 * alone. Style files are saved under a per-key folder and loaded from there or from one shared
 * legacy file.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;

using Designer.Common;

namespace Designer.Database
{
	class DBPort : DBObject
	{
		private const string TAG_FONT_COLOR = "FontColor";
		private const string TAG_BACK_COLOR = "BackgroundColor";
		private const string TAG_WIDTH = "Width";
		private const string TAG_HEIGHT = "Height";

		private Color m_fontColor = Color.Empty;
		private Color m_backColor = Color.Empty;
		private int m_width = 0;
		private int m_height = 0;

		public Color FontColor
		{
			get
			{
				return m_fontColor;
			}
			set
			{
				m_fontColor = value;
			}
		}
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
		/// <summary>
		/// Read-only: Build sets it, and none of the style methods touch it.
		/// </summary>
		public int Width
		{
			get
			{
				return m_width;
			}
		}
		public int Height
		{
			get
			{
				return m_height;
			}
		}

		public string StyleDirPath
		{
			get
			{
				return Database.StyleDirPath + "/" + TAG_ROOT + "/" + DatabaseKey;
			}
		}
		/// <summary>
		/// Older layout: a single SignalPort/Object.xml under the style root, shared by every port
		/// whatever its key, e.g. S/SignalPort/Object.xml. It is read only when
		/// StyleDirPath/Object.xml is missing.
		/// </summary>
		public string LegacyStyleFilePath
		{
			get
			{
				return Database.StyleDirPath + "/SignalPort/" + STYLE_FILE_NAME;
			}
		}

		public DBPort(string path, DesignerDatabase database)
			:
			base(path, database)
		{
		}

		/// <summary>
		/// All four elements are required. Colors are read as base-16 ARGB with an optional 0x
		/// prefix, so 0xFF000000 is opaque black. Width and height use TryParse, so unparsable text
		/// gives 0 without failing the build.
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
				XmlElement xmlFontColor = xmlRootElement.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement xmlBackColor = xmlRootElement.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				XmlElement xmlWidth = xmlRootElement.GetElementsByTagName(TAG_WIDTH)[0] as XmlElement;
				XmlElement xmlHeight = xmlRootElement.GetElementsByTagName(TAG_HEIGHT)[0] as XmlElement;
				// When this returns false, the base fields stay filled from base.Build.
				if (xmlFontColor == null || xmlBackColor == null || xmlWidth == null || xmlHeight == null)
				{
					return false;
				}
				m_fontColor = Color.FromArgb(Convert.ToInt32(xmlFontColor.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(xmlBackColor.InnerText, 16));
				int.TryParse(xmlWidth.InnerText, out m_width);
				int.TryParse(xmlHeight.InnerText, out m_height);
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes only FontColor and BackgroundColor, plus unknown entries, to
		/// StyleDirPath/Object.xml, creating the folder first; width and height are never written.
		/// Colors use the "0x" plus X2 form, so opaque white (ARGB -1) is written as 0xFFFFFFFF.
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
				XmlElement xmlFontColor = xmlDocument.CreateElement(TAG_FONT_COLOR);
				if (xmlFontColor == null)
				{
					return false;
				}
				xmlFontColor.InnerText = "0x" + m_fontColor.ToArgb().ToString("X2");
				xmlRootElement.AppendChild(xmlFontColor);
				XmlElement xmlBackColor = xmlDocument.CreateElement(TAG_BACK_COLOR);
				if (xmlBackColor == null)
				{
					return false;
				}
				xmlBackColor.InnerText = "0x" + m_backColor.ToArgb().ToString("X2");
				xmlRootElement.AppendChild(xmlBackColor);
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
		/// Looks for the per-key file first, then the shared legacy file, and returns true with
		/// values unchanged when neither exists. The first child node of the document must be the
		/// root element, or the method returns false.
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
					else if (xmlInfoElement.Name == TAG_FONT_COLOR)
					{
						Color defaultFontColor = Color.Black;
						int value;
						// Text that parses as hex after removing 0x takes the base-16 path;
						// anything else goes to DesignerColor.SimpleStringParse with Color.Black
						// as its first argument.
						if (int.TryParse(xmlInfoElement.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out value))
						{
							m_fontColor = Color.FromArgb(Convert.ToInt32(xmlInfoElement.InnerText, 16));
						}
						else
						{
							m_fontColor = DesignerColor.SimpleStringParse(defaultFontColor, xmlInfoElement.InnerText);
						}
					}
					else if (xmlInfoElement.Name == TAG_BACK_COLOR)
					{
						Color defaultBackColor = Color.Black;
						int value;
						if (int.TryParse(xmlInfoElement.InnerText.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out value))
						{
							m_backColor = Color.FromArgb(Convert.ToInt32(xmlInfoElement.InnerText, 16));
						}
						else
						{
							m_backColor = DesignerColor.SimpleStringParse(defaultBackColor, xmlInfoElement.InnerText);
						}
					}
					else
					{
						// Every other element, Width and Height included, lands in the unknown
						// entries. A style file therefore cannot change the port size, but
						// SaveStyle writes those values back.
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
		/// Restores only the two colors from the definition file and requires only those two
		/// elements; width, height and the unknown entries are left as they are.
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
				XmlElement xmlFontColor = xmlRootElement.GetElementsByTagName(TAG_FONT_COLOR)[0] as XmlElement;
				XmlElement xmlBackColor = xmlRootElement.GetElementsByTagName(TAG_BACK_COLOR)[0] as XmlElement;
				if (xmlFontColor == null || xmlBackColor == null)
				{
					return false;
				}
				m_fontColor = Color.FromArgb(Convert.ToInt32(xmlFontColor.InnerText, 16));
				m_backColor = Color.FromArgb(Convert.ToInt32(xmlBackColor.InnerText, 16));
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}
	}
}
