// Stand-in of the native host program (not the product's host): the trace of a signal path.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Designer;

namespace Host
{
    /// <summary>
    /// Trace Signal Path: the host keeps the components each main-window device reports
    /// (cmd_Cpts, component number → cptUID) with the project and answers cmd_SoundFlow from the
    /// diagram's export (simulate.xml at the request's path: Node no, its Ports no/direction,
    /// Links from/to port ids). From each start port it follows the wires: downstream through a
    /// component from its inputs to its outputs, upstream the other way; a start with a pair (a
    /// clicked wire) is traced upstream from its to-port and downstream from its from-port. The
    /// answer, rep_SoundFlow, carries the wires on the path as the XML DiagramView.ShowSoundFlow reads.
    /// The hosted device sheets' set_trace_signal_path is answered the same way from the
    /// connections each sheet made (add_cpt_connect / del_cpt_connect).
    /// </summary>
    public partial class DesignerHost
    {
        private const int DOWNSTREAM = 0x0001, UPSTREAM = 0x0002;

        /// <summary>The connections of each device sheet (deviceGUID → from id, from port, to id, to port).</summary>
        private readonly Dictionary<string, List<string[]>> m_connects = new Dictionary<string, List<string[]>>();

        /// <summary>
        /// A cmd_Cpts add or del: the device's components (prmAddr "512/{no}"), kept with the
        /// project in the store's cpts table (devUID, component number, cptUID).
        /// </summary>
        private void KeepCpts(string info, bool add)
        {
            Dictionary<string, object> values = JsonConverter.fromJson(info);
            string dev = values["devUID"].ToString();
            foreach (Dictionary<string, object> cpt in ((List<object>)values["list"]).OfType<Dictionary<string, object>>().Where(c => c.ContainsKey("prmAddr")))
            {
                Dictionary<string, object> component = new Dictionary<string, object> { { "devUID", dev }, { "no", cpt["prmAddr"].ToString().Split('/')[1] } };
                Store.Keep("cpts", component, add ? With(component, "cptUID", cpt["cptUID"].ToString()) : null);
            }
        }

        /// <summary>cmd_SoundFlow: the path from the request's start ports, replied as rep_SoundFlow.</summary>
        private void SoundFlow(string info)
        {
            // Read with the numbers (no, terminalType, type) as text.
            Dictionary<string, object> request = Values(info);
            string dev = request["devUID"].ToString();
            int type = int.Parse(request["type"].ToString());
            Dictionary<string, string> cpts = Store.All("cpts").Where(c => c["devUID"].ToString() == dev).ToDictionary(c => c["no"].ToString(), c => c["cptUID"].ToString());

            XElement flow = XElement.Load(request["path"].ToString());
            List<FlowPort> ports = flow.Elements("Node").SelectMany(n => n.Elements("Port").Select(p => new FlowPort
            {
                Id = (string)p.Attribute("id"),
                Node = (string)n.Attribute("no"),
                No = (string)p.Attribute("no"),
                Input = (string)p.Attribute("direction") == "input",
            })).ToList();
            List<FlowPort[]> links = flow.Elements("Link").Where(l => l.Attribute("from") != null && l.Attribute("to") != null)
                .Select(l => new[] { ports.First(p => p.Id == (string)l.Attribute("from")), ports.First(p => p.Id == (string)l.Attribute("to")) }).ToList();

            // The wires walked each way (a wire on both ways is on the path once).
            List<FlowPort[]>[] walked = { new List<FlowPort[]>(), new List<FlowPort[]>() };
            System.Action<FlowPort, bool> walk = null;
            walk = (port, down) =>
            {
                // Through the component: from an input to its outputs going down, from an output to its inputs going up.
                List<FlowPort> reached = port.Input == down ? ports.Where(p => p.Node == port.Node && p.Input != down).ToList() : new List<FlowPort> { port };
                foreach (FlowPort[] link in links.Where(l => reached.Contains(l[down ? 0 : 1]) && !walked[down ? 1 : 0].Contains(l)).ToList())
                {
                    walked[down ? 1 : 0].Add(link);
                    walk(link[down ? 1 : 0], down);
                }
            };
            foreach (Dictionary<string, object> item in ((List<object>)request["list"]).OfType<Dictionary<string, object>>())
            {
                FlowPort main = Start(ports, cpts, item, "cptUID", "no", "terminalType");
                FlowPort pair = Start(ports, cpts, item, "pairCptUID", "pairNo", "pairTerminalType");
                if ((type & UPSTREAM) != 0 && main != null)
                {
                    walk(main, false);
                }
                if ((type & DOWNSTREAM) != 0 && (pair ?? main) != null)
                {
                    walk(pair ?? main, true);
                }
            }

            StringWriter text = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(text) { QuoteChar = '\'' })
            {
                writer.WriteStartElement("SoundFlow");
                foreach (FlowPort[] link in walked[0].Union(walked[1]))
                {
                    writer.WriteStartElement("Link");
                    writer.WriteAttributeString("fromCptUid", Uid(cpts, link[0].Node));
                    writer.WriteAttributeString("fromChNo", link[0].No);
                    writer.WriteAttributeString("toCptUid", Uid(cpts, link[1].Node));
                    writer.WriteAttributeString("toChNo", link[1].No);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            Dictionary<string, object> reply = new Dictionary<string, object> { { "devUID", dev }, { "xml", text.ToString() }, { "result", "true" } };
            string replyText = JsonConverter.toJson(reply);
            Later(() => m_mainWindow.notify(Designer.Core.CmdName.REPLY_SOUND_FLOW, replyText));
        }

        /// <summary>A port of simulate.xml: its node's number, its own number, input or output.</summary>
        private class FlowPort
        {
            public string Id, Node, No;
            public bool Input;
        }

        /// <summary>The port a start item names (component, number, 0 input / 1 output), or null.</summary>
        private static FlowPort Start(List<FlowPort> ports, Dictionary<string, string> cpts, Dictionary<string, object> item, string uid, string no, string terminal)
        {
            if (!item.ContainsKey(uid))
            {
                return null;
            }
            string node = cpts.Where(c => c.Value == item[uid].ToString()).Select(c => c.Key).FirstOrDefault();
            bool input = item[terminal].ToString() == "0";
            return ports.FirstOrDefault(p => p.Node == node && p.No == item[no].ToString() && p.Input == input);
        }

        /// <summary>
        /// add_cpt_connect / del_cpt_connect: a connection of component ports ("Component/{id}",
        /// "{type}:{no}"), kept as component id and port number.
        /// </summary>
        private void KeepConnects(bool add, string device, List<Dictionary<string, object>> vals)
        {
            if (!m_connects.ContainsKey(device))
            {
                m_connects[device] = new List<string[]>();
            }
            foreach (Dictionary<string, object> val in vals.Where(v => v.ContainsKey("from_cpt") && v.ContainsKey("to_cpt")))
            {
                string[] connect = { Last(val["from_cpt"]), Last(val["from_cpt_port"]), Last(val["to_cpt"]), Last(val["to_cpt_port"]) };
                m_connects[device].RemoveAll(c => c.SequenceEqual(connect));
                if (add)
                {
                    m_connects[device].Add(connect);
                }
            }
        }

        private static string Last(object text)
        {
            return text.ToString().Split('/', ':').Last();
        }

        /// <summary>
        /// set_trace_signal_path: from each start port (cpt_id, cpt_port, direction in/out) the
        /// connections upstream and downstream, a component passing its inputs to its outputs;
        /// none when the sheet unsubscribes.
        /// </summary>
        private List<Dictionary<string, object>> TraceSignalPath(string device, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            List<string[]> connects;
            m_connects.TryGetValue(device, out connects);
            List<string[]> path = new List<string[]>();
            if (connects != null && key.ContainsKey("subscribe") && key["subscribe"].ToString() != "0")
            {
                List<string[]>[] walked = { new List<string[]>(), new List<string[]>() };
                System.Action<string, string, bool, bool> walk = null;
                walk = (cpt, port, input, down) =>
                {
                    // Through the component (any port of it) when going down from an input or up from an output.
                    foreach (string[] c in connects.Where(c => (down ? c[0] : c[2]) == cpt && (input == down || (down ? c[1] : c[3]) == port) && !walked[down ? 1 : 0].Contains(c)).ToList())
                    {
                        walked[down ? 1 : 0].Add(c);
                        walk(down ? c[2] : c[0], down ? c[3] : c[1], down, down);
                    }
                };
                foreach (Dictionary<string, object> val in vals.Where(v => v.ContainsKey("cpt_id") && v.ContainsKey("cpt_port")))
                {
                    bool input = val.ContainsKey("direction") && val["direction"].ToString() == "in";
                    walk(val["cpt_id"].ToString(), val["cpt_port"].ToString(), input, false);
                    walk(val["cpt_id"].ToString(), val["cpt_port"].ToString(), input, true);
                }
                path = walked[0].Union(walked[1]).ToList();
            }
            return path.Select(c => new Dictionary<string, object>
            {
                { "from_cpt_id", c[0] }, { "from_cpt_port", c[1] }, { "to_cpt_id", c[2] }, { "to_cpt_port", c[3] },
            }).ToList();
        }

        private static string Uid(Dictionary<string, string> cpts, string node)
        {
            string uid;
            return cpts.TryGetValue(node, out uid) ? uid : string.Empty;
        }
    }
}
