/*
 * Stamps a zone onto a sheet. A translucent ZoneNode prototype follows the pointer. A single click
 * looks up the zone label and asks the sequencer to add a zone object at the cursor.
 */
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using Designer.Common;
using Designer.Sequence;
using Designer.Connector;
using System.Windows.Forms;

namespace Designer.Diagram
{
    class ZoneStampTool : StampTool
    {
        public ZoneStampTool(GoView v) : base(v)
        {
            ZoneNode node = new ZoneNode(); 
            node.Initialize(string.Empty, "Group");

            if (node.Icon is GoShape)
            {
                GoShape icon = node.Icon as GoShape;
                icon.BrushColor = Color.FromArgb(64, icon.BrushColor);
            }

            Prototype = node;
        }

        /// <summary>
        /// <see cref="StampTool.DoMouseMove()"/>
        /// </summary>
        public override void DoMouseMove()
        {
            // Moves the prototype to the pointer's document point on each mouse move.
            if (Prototype == null)
            {
                return;
            }

            (Prototype as DesignerNode).RelocationOffset(LastInput.DocPoint, View);
        }

        /// <summary>
        /// <see cref="StampTool.DoMouseUp()"/>
        /// </summary>
        public override void DoMouseUp()
        {
            DesignerDrawView view = View as DesignerDrawView;
            if (view == null)
            {
                return;
            }

            if (Prototype == null)
            {
                return;
            }

            // A double click adds nothing.
            if (LastInput.DoubleClick)
            {
                return;
            }

            Dictionary<string, object> keyValuePair1 = new Dictionary<string, object>();
            keyValuePair1.Add("sheet_unique_id", view.UniqueID);

            List<Dictionary<string, object>> objectList = new List<Dictionary<string, object>>();

            //  read from Table
            string zoneLabel = string.Empty;
            // The drop point comes from the current screen cursor position, converted to client
            // and then document coordinates, not from LastInput.
            PointF cusorPoint = view.ConvertViewToDoc(view.PointToClient(Cursor.Position));

            {
                // object 다음 정보 조정
                Dictionary<string, object> keyValuePair2 = new Dictionary<string, object>();
                keyValuePair2.Add("database_key", ZoneNode.ObjectName);

                List<Dictionary<string, object>> readList = new List<Dictionary<string, object>>();
                // The label is read through the connector, keyed by ZoneNode.ObjectName. Only the
                // first returned row is used, and an empty result leaves the label empty.
                ConnectorInterface.get("view_doc_get_tuning_zone_info", keyValuePair2, ref readList);

                if (readList.Count > 0)
                {
                    zoneLabel = readList[0]["label"].ToString();
                }
            }

            Dictionary<string, object> keyValuePair3 = new Dictionary<string, object>();
            keyValuePair3.Add("object_type", "zone");
            keyValuePair3.Add("zone_uniq_id", GuidCreator.NewGuid());
            keyValuePair3.Add("zone_label", zoneLabel);
            keyValuePair3.Add("cursor_point", DesignerPoint.SimpleString(cusorPoint));

            objectList.Add(keyValuePair3);

            // Unlike the group stamp, there is no pack check and no directory path. The request
            // carries the sheet id and one zone description under a new request GUID.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", keyValuePair1, objectList, view);
        }

    }
}
