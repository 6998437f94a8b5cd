/*
 * Shows semi-transparent zone previews that follow the mouse on a tuning sheet, then requests the
 * real zones on mouse-up. The constructor gets add-info dictionaries for the UIDs in val["list"]
 * from the TuningDrawView, keeps them in m_addVals, and makes one stamp per zone entry, offset
 * from the cursor by its "cursor_point". DoMouseMove and DoMouseUp apply the same rule: the
 * optionally snapped cursor plus the offset. On mouse-up, copies of the entries with absolute
 * points go in one "seqcmd_objects_add" request for the sheet, with no parent-group handling.
 */
using System.Collections.Generic;

using Northwoods.Go;


namespace Designer.Diagram
{
    //*********************************************************************
    //  StampTool for TuningDrawView
    //*********************************************************************
    internal class TuningStampTool : StampTool
    {
        /// <summary>
        /// Add-info entries with offsets relative to the cursor; DoMouseUp changes only copies.
        /// </summary>
        private List<Dictionary<string, object>> m_addVals = new List<Dictionary<string, object>>();


        /// <summary>
        /// A missing "list", a non-List&lt;string&gt; value or a view that is not a TuningDrawView
        /// leaves m_addVals empty, so no stamps are made.
        /// </summary>
        public TuningStampTool(Dictionary<string, object> val, GoView view) : base(view)
        {
            if (!val.ContainsKey("list"))
            {
                return;
            }
            List<string> deviceUIDs = val["list"] as List<string>;
            if (deviceUIDs == null)
            {
                return;
            }

            TuningDrawView tv = view as TuningDrawView;
            if (tv != null)
            {
                ShowStartMessage();
                tv.GetAddObjectInfo(deviceUIDs, System.Drawing.PointF.Empty, ref m_addVals);
            }
            CreateStampObject(m_addVals);
        }

        /// <summary>
        /// Only entries whose "object_db_key" equals ZoneNode.DatabaseKey produce a stamp, and a
        /// missing "cursor_point" means offset (0,0). The result is true in every case.
        /// </summary>
        private bool CreateStampObject(List<Dictionary<string, object>> vals)
        {
            bool isCreated = true;

            foreach (Dictionary<string, object> val in vals)
            {
                if (val.ContainsKey("object_db_key"))
                {
                    string dbKey = val["object_db_key"].ToString();
                    GoObject go = null;
                    if (dbKey == ZoneNode.DatabaseKey)
                    {
                        go = CreateStampZone(val);
                    }
                    if (go != null)
                    {
                        System.Drawing.PointF offset = System.Drawing.PointF.Empty;
                        if (val.ContainsKey("cursor_point"))
                        {
                            offset = Common.DesignerPoint.SimpleStringParse(System.Drawing.PointF.Empty, val["cursor_point"].ToString());
                        }
                        Stamps.Add(go, offset);


                    }
                }
            }

            return isCreated;
        }

        /// <summary>
        /// Returns null unless all three keys are present; the zone gets its id and label through
        /// Initialize after the parameterless constructor.
        /// </summary>
        private GoObject CreateStampZone(Dictionary<string, object> val)
        {
            if (!val.ContainsKey("object_db_key") || !val.ContainsKey("zone_uniq_id") 
                || !val.ContainsKey("zone_label"))
            {
                return null;
            }

            string dbKey = val["object_db_key"].ToString();
            string uid = val["zone_uniq_id"].ToString();
            string label = val["zone_label"].ToString();

            ZoneNode zn = new ZoneNode();
            zn.Initialize(uid, label);

            GoShape gs = zn.Icon as GoShape;
            if (gs != null)
            {
                // Alpha 64 of 255 leaves the colour about a quarter opaque, marking the stamp as a
                // preview.
                gs.BrushColor = System.Drawing.Color.FromArgb(64, gs.BrushColor);
                gs.BrushForeColor = System.Drawing.Color.FromArgb(64, gs.BrushForeColor);
            }

            return zn;
        }


        /// <summary>
        /// For example, an unsnapped cursor at (50,50) with offset (0,20) places that zone stamp at
        /// (50,70).
        /// </summary>
        public override void DoMouseMove()
        {
            System.Drawing.PointF pos = System.Drawing.PointF.Empty;
            if (SheetSnapToGrid)
            {
                pos = View.FindNearestGridPoint(LastInput.DocPoint);
            }
            else
            {
                pos = LastInput.DocPoint;
            }

            foreach (KeyValuePair<GoObject, System.Drawing.PointF> kv in Stamps)
            {
                System.Drawing.PointF posWithOffset = pos;
                posWithOffset.X += kv.Value.X;
                posWithOffset.Y += kv.Value.Y;
                kv.Key.Location = posWithOffset;
            }
        }

        public override void DoMouseUp()
        {
            TuningDrawView view = View as TuningDrawView;
            if (view == null)
            {
                return;
            }
            // A release that ends a double-click sends nothing.
            if (LastInput.DoubleClick)
            {
                return;
            }

            System.Drawing.PointF dp = view.ConvertViewToDoc(view.PointToClient(System.Windows.Forms.Cursor.Position));


            List<Dictionary<string, object>> addVals = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> v in m_addVals)
            {
                if (!v.ContainsKey("object_db_key"))
                {
                    continue;
                }

                // Working on a copy keeps the stored offset relative in m_addVals.
                Dictionary<string, object> val = new Dictionary<string, object>(v);
                string dbKey = val["object_db_key"].ToString();

                if (val.ContainsKey("cursor_point"))
                {
                    System.Drawing.PointF p = System.Drawing.PointF.Empty;
                    p = Common.DesignerPoint.SimpleStringParse(p, val["cursor_point"].ToString());
                    // The stored offset plus the drop point (snapped when the sheet snaps to grid)
                    // gives each zone's absolute position. For example, (0,20) dropped at (50,50) gives (50,70).
                    System.Drawing.PointF drop = SheetSnapToGrid ? View.FindNearestGridPoint(LastInput.DocPoint) : LastInput.DocPoint;
                    p.X += drop.X;
                    p.Y += drop.Y;
                    val["cursor_point"] = Common.DesignerPoint.SimpleString(p);
                }

                addVals.Add(val);
            }

            // The key holds only the sheet id and each request gets a new GUID; it is sent even
            // when addVals is empty.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", view.UniqueID);
            Sequence.SequencerInstance.instance().Request(
                Common.GuidCreator.NewGuid(), "seqcmd_objects_add", key, addVals, view);
        }
    }
}
