/*
 * Writes a GoDocument to XML with character checking off. After the base objects are generated,
 * ParentObject is also written through GenerateObject.
 */
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.Diagram
{
	public class DesignerDocumentXmlWriter : GoXmlWriter
	{

		private GoDocument m_document;
        public GoDocument Document { get { return m_document; } }

        public DesignerDocumentXmlWriter(GoDocument document)
		{
			m_document = document;

            this.XmlWriterSettings.CheckCharacters = false;
		}

		protected override void GenerateObjects()
		{
			base.GenerateObjects();

			this.GenerateObject(this.ParentObject);
		}
	}
}
