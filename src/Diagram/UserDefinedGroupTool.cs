/*
 * Stamps a new user-defined group onto a project sheet. A translucent DeviceGroup prototype
 * follows the pointer. A single click asks the sequencer to add a group object at the cursor,
 * nested under the device group found there, if any.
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
    class UserDefinedGroupTool : StampTool
    {
        public UserDefinedGroupTool(GoView v)
            : base(v)
        {
            DeviceGroup node = new DeviceGroup();
            node.Initialize(string.Empty, "Group");

            if (node.Icon is GoShape)
            {
                GoShape icon = node.Icon as GoShape;
                // Alpha 64 of 255 keeps the icon's colour but makes it about one quarter opaque,
                // so the sheet shows through the preview.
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

            (Prototype as DesignerGroup).RelocationOffset(LastInput.DocPoint, View);
        }

        /// <summary>
        /// <see cref="StampTool.DoMouseUp()"/>
        /// </summary>
        public override void DoMouseUp()
        {
            ProjectDrawView view = View as ProjectDrawView;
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

            // 위치를 Doc 좌표로 변경
            PointF cusorPoint = view.ConvertViewToDoc(view.PointToClient(Cursor.Position));

            // 커서하단에 있는 개체를 확인
            DeviceGroup tempGroup = view.PickObjectDesignerObject(cusorPoint, false) as DeviceGroup;

            // tempGroup may be null when no DeviceGroup lies under the cursor. CanPackGroup
            // decides whether a group may be added there, and a refusal ends the click without a
            // request.
            GoCollection tempCollecion = new GoCollection();
            tempCollecion.Add(tempGroup);
            if (view.CanPackGroup(tempCollecion) == false)
            {
                return;
            }

            Dictionary<string, object> keyValuePair1 = new Dictionary<string, object>();
            keyValuePair1.Add("sheet_unique_id", view.UniqueID);

            List<Dictionary<string, object>> objectList = new List<Dictionary<string, object>>();

            // Builds the new group's directory path from the target group. A target with
            // DirectoryPath "A" and GroupUID "B" gives "A/B", and one with an empty DirectoryPath
            // and GroupUID "B" gives "B". No target group gives an empty path, and so does a
            // target with a path but an empty GroupUID.
            string UDID = (tempGroup != null) ? tempGroup.GroupUID : "";
            string dirPath = (tempGroup != null) ? tempGroup.DirectoryPath : "";
            string upperDirPath = "";
            if (dirPath != string.Empty)
            {
                upperDirPath = (UDID != string.Empty) ? tempGroup.DirectoryPath + "/" + UDID : "";
            }
            else
            {
                upperDirPath = UDID;
            }

            Dictionary<string, object> keyValuePair2 = new Dictionary<string, object>();
            keyValuePair2.Add("object_type", "user_defined_group");
            keyValuePair2.Add("udgroup_uniq_id", GuidCreator.NewGuid());
            keyValuePair2.Add("udgroup_label", "Group");
            keyValuePair2.Add("object_dir_path", upperDirPath);
            keyValuePair2.Add("sheet_uniq_id", view.UniqueID);
            keyValuePair2.Add("cursor_point", DesignerPoint.SimpleString(cusorPoint));

            objectList.Add(keyValuePair2);

            // The group is not created here. The sheet id and the single object description go to
            // the sequencer as an objects-add request under a new request GUID, with the view
            // passed along.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", keyValuePair1, objectList, view);
        }
        
    }
}
