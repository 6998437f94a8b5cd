/*
 * Writes diagram objects to XML, nodes first and then the remaining objects, so node elements come
 * before the links and ports that refer to them. Links missing an end, links whose two end nodes
 * both have a parent, and ports without a node are not written.
 */
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using Designer.Core;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.UI
{
    public class DiagramXmlWriter : GoXmlWriter
    {
        public DiagramXmlWriter()
        {
            // Character checking is turned off so that text containing characters invalid in XML
            // can still be written.
            XmlWriterSettings.CheckCharacters = false;
        }

        protected override void GenerateObjects()
        {
	        foreach (object o in Objects)
            {
		        if (o is Northwoods.Go.IGoNode)
                    GenerateObject(o);
            }

	        foreach (object o in Objects)
            {
		        if(! (o is Northwoods.Go.IGoNode))
                {
			        if (o is Northwoods.Go.IGoLink)
                    {
				        GoLabeledLink l = o as GoLabeledLink;
				        GoNode from = l.FromNode as GoNode;
				        GoNode to = l.ToNode as GoNode;
				        if (from == null || to == null ||
						    (from.Parent != null && to.Parent != null))
                        {
					        continue;
                        }
                    }
			        else if (o is Northwoods.Go.IGoPort)
                    {
				        GoPort p = o as GoPort;
				        if (p.Node == null)
                        {
					        continue;
                        }
                    }

			        GenerateObject( o );
                }
            }
        }
    }
}
