/*
 * Shows semi-transparent device-group previews that follow the mouse on a project sheet, then asks
 * the sequencer to add the real objects on mouse-up. The constructor asks the ProjectDrawView for
 * one add-info dictionary per device UID in val["list"], keeps them in m_addVals, and builds a
 * stamp for each device-group entry, using its "cursor_point" as an offset from the cursor.
 * DoMouseMove places every stamp at the cursor (snapped when the sheet snaps to grid) plus that
 * offset. DoMouseUp copies each stored entry, turns its offset into an absolute point, attaches or
 * detaches a parent group, and sends one "seqcmd_objects_add" request keyed by the sheet's
 * UniqueID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;


namespace Designer.Diagram
{
    //*********************************************************************
    //  StampTool for ProjectDrawView
    //*********************************************************************
    internal class ProjectStampTool : StampTool
    {
        /// <summary>
        /// Add-info entries whose "cursor_point" values are offsets from the cursor; DoMouseUp
        /// works on copies, so these stay relative.
        /// </summary>
        private List<Dictionary<string, object>> m_addVals = new List<Dictionary<string, object>>();


        /// <summary>
        /// If "list" is missing or is not a List&lt;string&gt;, the constructor returns early,
        /// leaving m_addVals empty and no stamps; a view that is not a ProjectDrawView also gives
        /// no stamps, because the list stays empty.
        /// </summary>
        public ProjectStampTool(Dictionary<string, object> val, GoView view) : base(view)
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

            ProjectDrawView pv = view as ProjectDrawView;
            if (pv != null)
            {
                ShowStartMessage();
                pv.GetAddObjectInfo(deviceUIDs, System.Drawing.PointF.Empty, null, ref m_addVals);
            }
            CreateStampObject(m_addVals);
        }

        /// <summary>
        /// Only entries whose "object_db_key" equals DeviceGroup.DatabaseKey produce a stamp; other
        /// entries are skipped without notice. The result is true in every case.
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
                    if (dbKey == DeviceGroup.DatabaseKey)
                    {
                        go = CreateStampDeviceGroup(val);
                    }
                    if (go != null)
                    {
                        System.Drawing.PointF offset = System.Drawing.PointF.Empty;
                        // Without "cursor_point" the offset stays (0,0), and the stamp sits
                        // exactly at the cursor.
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
        /// Returns null unless all three keys are present; the same uid is passed to both the
        /// constructor and Initialize.
        /// </summary>
        private GoObject CreateStampDeviceGroup(Dictionary<string, object> val)
        {
            if (!val.ContainsKey("object_db_key") || !val.ContainsKey("udgroup_uniq_id")
                || !val.ContainsKey("udgroup_label"))
            {
                return null;
            }

            string dbKey = val["object_db_key"].ToString();
            string uid = val["udgroup_uniq_id"].ToString();
            string label = val["udgroup_label"].ToString();
            DeviceGroup dg = new DeviceGroup(uid, label);
            dg.Initialize(uid);

            GoShape gs = dg.Icon as GoShape;
            if (gs != null)
            {
                // FromArgb(64, color) keeps the RGB and sets alpha to 64 of 255, about a quarter
                // opaque, so the stamp reads as a preview.
                gs.BrushColor = System.Drawing.Color.FromArgb(64, gs.BrushColor);
                gs.BrushForeColor = System.Drawing.Color.FromArgb(64, gs.BrushForeColor);
            }
            return dg;
        }


        /// <summary>
        /// Uses the same position rule as DoMouseUp, so the preview matches the drop: with the
        /// cursor snapped to (40,60) and an offset of (10,5), the stamp is placed at (50,65).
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

            foreach(KeyValuePair<GoObject, System.Drawing.PointF> kv in Stamps)
            {
                System.Drawing.PointF posWithOffset = pos;
                posWithOffset.X += kv.Value.X;
                posWithOffset.Y += kv.Value.Y;
                kv.Key.Location = posWithOffset;
            }
        }


        /// <summary>
        /// Cancels nothing on early return: if the view is not a ProjectDrawView or the release
        /// ends a double-click, no request is sent.
        /// </summary>
        public override void DoMouseUp()
        {
            ProjectDrawView view = View as ProjectDrawView;
            if (view == null)
            {
                return;
            }
            if (LastInput.DoubleClick)
            {
                return;
            }

            // The target group is found from the real screen cursor position converted to document
            // coordinates, not from LastInput.DocPoint.
            System.Drawing.PointF dp = view.ConvertViewToDoc(view.PointToClient(Cursor.Position));
            DesignerGroup dg = view.PickObjectGroup(dp, false) as DesignerGroup;
            if (dg != null)
            {
                // A collapsible group that is collapsed counts as no group, so the objects go to
                // the sheet's top level.
                if (dg.Collapsible && !dg.IsExpanded)
                {
                    dg = null;
                }
            }
            if (dg != null)
            {
                // Empty segments are dropped before counting, so "a/b/c" gives 3 and cancels the
                // whole drop with no request, while "a/b" gives 2 and the drop goes ahead.
                string[] targDevDir = dg.DirectoryPath.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (targDevDir.Count() >= 3)
                {
                    return;
                }
            }

            List<Dictionary<string, object>> addVals = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> v in m_addVals)
            {
                // Entries without "object_db_key" are left out of the request.
                if( !v.ContainsKey("object_db_key"))
                {
                    continue;
                }

                // Copying keeps m_addVals unchanged, so its offsets stay relative.
                Dictionary<string, object> val = new Dictionary<string, object>(v);
                string dbKey = val["object_db_key"].ToString();

                if (val.ContainsKey("cursor_point"))
                {
                    System.Drawing.PointF p = System.Drawing.PointF.Empty;
                    p = Common.DesignerPoint.SimpleStringParse(p, val["cursor_point"].ToString());
                    // The absolute position is the stored offset plus the drop point. For example,
                    // offset (10,5) dropped at (100,200) gives (110,205). With snap on, the drop
                    // point is the nearest grid point, as in the preview.
                    System.Drawing.PointF dropPos = SheetSnapToGrid ? View.FindNearestGridPoint(LastInput.DocPoint) : LastInput.DocPoint;
                    p.X += dropPos.X;
                    p.Y += dropPos.Y;
                    val["cursor_point"] = Common.DesignerPoint.SimpleString(p);
                }

                // With a target group, "parent_obj" is set or overwritten to that group; with
                // none, any existing "parent_obj" is removed so the object goes to the sheet
                // itself.
                if ( dg != null)
                {
                    if (val.ContainsKey("parent_obj"))
                    {
                        val["parent_obj"] = dg;
                    }
                    else
                    {
                        val.Add("parent_obj", dg);
                    }
                }
                else
                {
                    if (val.ContainsKey("parent_obj"))
                    {
                        val.Remove("parent_obj");
                    }
                }

                addVals.Add(val);
            }

            // The key holds only the sheet id, and each request gets a new GUID; the request is
            // sent even if addVals ended up empty.
            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", view.UniqueID);
            Sequence.SequencerInstance.instance().Request(
                Common.GuidCreator.NewGuid(), "seqcmd_objects_add", key, addVals, view);
        }
    }
}
