/*
 * Reads diagram documents from XML and prunes links and ports left without nodes from the result.
 * Consume runs the base reader and, for a DiagramDoc, collects dangling top-level links and ports
 * as well as dangling ones inside user blocks, removing them after the scan. ConsumeObject records
 * whether any object failed to read, and callers see this through Result.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using Designer.Core;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.UI
{
    public class DiagramXmlReader : GoXmlReader
    {
        /// <summary>
        /// Starts true and is set to false by a failed read. It stays false through later reads
        /// unless a caller sets it back.
        /// </summary>
        private bool m_result = true;
        public bool Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        public DiagramXmlReader()
        {
            // Character checking is turned off so that text containing characters outside the XML
            // character range does not stop the read.
            XmlReaderSettings.CheckCharacters = false;
        }
        public override object Consume(XmlReader source)
        { 
            object obj = base.Consume(source);

            if (obj is DiagramDoc)
            {
                // Dangling objects are collected first and removed after the loop, so the document
                // is not changed while it is being enumerated.
                GoCollection removeObjs = new GoCollection();

                DiagramDoc doc = obj as DiagramDoc;
                foreach (GoObject o in doc)
                {
                    if (o is Northwoods.Go.IGoLink)
                    {
                        GoLabeledLink l = o as GoLabeledLink;
                        GoNode from = l.FromNode as GoNode;
                        GoNode to = l.ToNode as GoNode;
                        // A link is dropped if either end's node is missing or is not a GoNode.
                        if (from == null || to == null)
                        {
                            removeObjs.Add(o);
                        }
                    }
                    else if (o is Northwoods.Go.IGoPort)
                    {
                        GoPort p = o as GoPort;
                        if (p.Node == null)
                        {
                            removeObjs.Add(o);
                        }
                    }
                    else if (o is DiagramUserBlockNode)
                    {
                        // Children of a user block are pruned on the block itself, apart from the
                        // document-level removal.
                        GoCollection removePorts = new GoCollection();
                        DiagramUserBlockNode userBlockNode = o as DiagramUserBlockNode;
                        foreach (GoObject userblockObj in userBlockNode)
                        {
                            if (userblockObj is Northwoods.Go.IGoPort)
                            {
                                GoPort p = userblockObj as GoPort;
                                if (p.Node == null)
                                {
                                    removePorts.Add(userblockObj);
                                }
                            }
                            else if (userblockObj is Northwoods.Go.IGoLink)
                            {
                                GoLabeledLink l = userblockObj as GoLabeledLink;
                                GoNode from = l.FromNode as GoNode;
                                GoNode to = l.ToNode as GoNode;
                                if (from == null || to == null)
                                {
                                    removePorts.Add(userblockObj);
                                }
                            }
                        }
                        if (0 < removePorts.Count)
                        {
                            foreach (GoObject removePort in removePorts)
                            {
                                userBlockNode.Remove(removePort);
                            }
                        }
                    }
                }
                if (0 < removeObjs.Count)
                {
                    doc.RemoveCollection(removeObjs);
                }
            }

            return obj;
        }

        public override object ConsumeObject()
        {
            object obj = base.ConsumeObject();
            if (obj == null)
            {
                // A null result is counted as a failed read.
                m_result = false;
            }
            return obj;
        }
    }
}
