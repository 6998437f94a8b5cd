/*
 * Toolbar button that, when released while switched on, saves the style of the object selected in
 * a property grid as the program-wide default. It first asks for confirmation and switches itself
 * off. It then copies colours, font, size and similar values from the selected info object into
 * the matching section of the global database. Finally it writes the styles to the application's
 * style path. setup must be called with the grid beforehand, because the mouse-up handler reads
 * the grid's SelectedObject.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;

using Designer.Core;
using Designer.Widget;
using Designer.Widget.PropertyGrid;
using Designer.Memory;
using Designer.Properties;

namespace Designer.UI
{
    class StyleButton: BaseToolStripButton
    {
        /// <summary>
        /// Grid whose SelectedObject decides which default style is overwritten; it stays null
        /// until setup is called.
        /// </summary>
        private propertyGrid m_parent;

        public StyleButton()
            : base()
        {

        }

        /// <summary>
        /// Hides the base member of the same name and always returns true.
        /// </summary>
        public new bool setup(propertyGrid grid)
        {
            m_parent = grid;
            return true;
        }

        /// <summary>
        /// Does nothing unless On is set. When Utility.isShowSetup is true for the application,
        /// only a warning is shown, and On is left as it was. Otherwise On is cleared whatever the
        /// answer. Only Yes, which is not the default button, goes on to change and save the
        /// defaults.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if ( On == false ) return;

            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW
                    , "Save Style"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Warning
                    , MessageBoxDefaultButton.Button2);

                return;
            }


            DialogResult result = MessageBox.Show(Properties.Resources.PROPGRID_STYLE_CONFIRM
                , "Save Style"
                , MessageBoxButtons.YesNo
                , MessageBoxIcon.Question
                , MessageBoxDefaultButton.Button2);

            this.On = false;

            if (result == DialogResult.No) return;


            // Every change below goes straight into the object returned by
            // GlobalDatabaseInstance.instance(), which also supplies the style path used by the
            // final save. The type tests run in order, and only the first matching branch applies.
            GlobalDatabase defalutValue = GlobalDatabaseInstance.instance();

            //- Node Style
            if (m_parent.SelectedObject is DiagramNodeInfo)
            {
                // Only the first category whose ID equals the node category's ID is updated. If no
                // category matches, none changes, but the parameter command below is still sent.
                DiagramNodeInfo item = m_parent.SelectedObject as DiagramNodeInfo;

                if (item != null)
                {

                    foreach (Category category in defalutValue.Categories)
                    {
                        if (category.ID == item.Node.Category.ID)
                        {
                            category.BackgroundColor = item.BackColor;
                            category.ForegroundColor = item.ForegroundColor;
                            category.BorderColor = item.BorderColor;
                            category.Font = item.Font;
                            category.FontColor = item.TextColor;
                            category.Size = item.Size;
                            category.BrushStyle = item.BrushStyle;
                            category.FromEndSegmentLengthStep = item.FromEndSegmentLengthStep;
                            category.ToEndSegmentLengthStep = item.ToEndSegmentLengthStep;
                            break;
                        }
                    }

                    //取得逻辑记忆区类型已定义参数值
                    Dictionary<string, object> uidStyle = new Dictionary<string, object>();
                    // The command receives the device UID, formatted with the "B" specifier, and
                    // an address made of "512/" followed by the item ID; for example, an ID of 7
                    // gives "512/7".
                    uidStyle.Add("devUID", item.Node.DevUID.ToString("B"));
                    uidStyle.Add("prmAddr", "512/" + item.ID.ToString());
                    ConnecterInterface.set("cmd_CptDefPrm", uidStyle);
                }
            }

            //- Line Style
            else if (m_parent.SelectedObject is DiagramLinkInfo)
            {
                // The link's enum-typed settings (text alignment, routing and orthogonal style)
                // are stored as their int values.
                DiagramLinkInfo link = m_parent.SelectedObject as DiagramLinkInfo;                
                if (link !=null)
                {
                    defalutValue.Line.LabelColor = link.TextColor;
                    defalutValue.Line.Width = link.WireWidth;
                    defalutValue.Line.Font = link.Font;
                    defalutValue.Line.LineColor = link.BackColor;
                    defalutValue.Line.Alignment = (int)link.TextAlignment;
                    defalutValue.Line.Auto = link.AutoBlockAvoidance;
                    defalutValue.Line.Routing = (int)link.LinkAdjustingStyle;
                    defalutValue.Line.Orthogonal = link.Orthogonal;
                    defalutValue.Line.OrthogonalStyle = (int)link.OrthgonalLineStyle;                    
                }
            }
            
            //- View Style
            else if (m_parent.SelectedObject is DiagramViewInfo)
            {
                DiagramViewInfo item = m_parent.SelectedObject as DiagramViewInfo;
                if (item != null)
                {
                    // Only the sheet background colour is taken from a view.
                    defalutValue.Sheet.BackgroundColor = item.BackgroundColor;
                }
            }
            
            //- Text Style
            else if (m_parent.SelectedObject is DiagramTextNodeInfo)
            {
                DiagramTextNodeInfo item = m_parent.SelectedObject as DiagramTextNodeInfo;
                if (item != null)
                {
                    defalutValue.Text.BackgroundColor = item.BackColor;
                    defalutValue.Text.BorderColor = item.BorderColor;
                    // The cast to int truncates any fractional border width toward zero.
                    defalutValue.Text.BorderWidth = (int)item.BorderWidth;
                    defalutValue.Text.Font = item.Font;
                    defalutValue.Text.FontColor = item.TextColor;
                    defalutValue.Text.HAlignment = item.HoriAlign;
                    defalutValue.Text.VAlignment = item.VerAlign;
                }           
            }

            //- Terminal Style
            else if (m_parent.SelectedObject is DiagramPortInfo)
            {
                DiagramPortInfo item = m_parent.SelectedObject as DiagramPortInfo;
                // Terminal defaults change only when the port is valid, and only the background
                // and label colours are taken.
                if ((item != null) && (item.Port.Valid))
                {
                    defalutValue.Terminal.BackColor = item.BackColor;
                    defalutValue.Terminal.LabelColor = item.TextColor;
                }
            }
            
            //- UserBlock Node Info
            else if (m_parent.SelectedObject is DiagramUserBlockNodeInfo)
            {
                DiagramUserBlockNodeInfo item = m_parent.SelectedObject as DiagramUserBlockNodeInfo;
                if (item != null)
                {
                    // User blocks receive the same nine values that node categories receive above.
                    defalutValue.UserBlock.BackgroundColor = item.BackColor;
                    defalutValue.UserBlock.ForegroundColor = item.ForegroundColor;
                    defalutValue.UserBlock.BorderColor = item.BorderColor;
                    defalutValue.UserBlock.Font = item.Font;
                    defalutValue.UserBlock.FontColor = item.TextColor;
                    defalutValue.UserBlock.Size = item.Size;
                    defalutValue.UserBlock.BrushStyle = item.BrushStyle;
                    defalutValue.UserBlock.FromEndSegmentLengthStep = item.FromEndSegmentLengthStep;
                    defalutValue.UserBlock.ToEndSegmentLengthStep = item.ToEndSegmentLengthStep;
                }
            }

            //- IOBlock Node Info
            else if (m_parent.SelectedObject is DiagramIOBlockNodeInfo)
            {
                DiagramIOBlockNodeInfo item = m_parent.SelectedObject as DiagramIOBlockNodeInfo;
                if (item != null)
                {
                    // IO blocks receive the same nine values as user blocks.
                    defalutValue.IOBlock.BackgroundColor = item.BackColor;
                    defalutValue.IOBlock.ForegroundColor = item.ForegroundColor;
                    defalutValue.IOBlock.BorderColor = item.BorderColor;
                    defalutValue.IOBlock.Font = item.Font;
                    defalutValue.IOBlock.FontColor = item.TextColor;
                    defalutValue.IOBlock.Size = item.Size;
                    defalutValue.IOBlock.BrushStyle = item.BrushStyle;
                    defalutValue.IOBlock.FromEndSegmentLengthStep = item.FromEndSegmentLengthStep;
                    defalutValue.IOBlock.ToEndSegmentLengthStep = item.ToEndSegmentLengthStep;
                }
            }

            //Snake Node Info
            else if (m_parent.SelectedObject is DiagramSnakeNodeInfo)
            {
                DiagramSnakeNodeInfo item = m_parent.SelectedObject as DiagramSnakeNodeInfo;
                if (item != null)
                {
                    // Only snakes named exactly "SnakeInput" or "SnakeOutput" update a default.
                    // Any other name changes nothing, although the save below still runs.
                    if (item.Node.Snake.Name == "SnakeInput")
                    {
                        defalutValue.SnakeInput.BackgroundColor = item.BackColor;
                        defalutValue.SnakeInput.ForegroundColor = item.ForegroundColor;
                        defalutValue.SnakeInput.BorderColor = item.BorderColor;
                        defalutValue.SnakeInput.Font = item.Font;
                        defalutValue.SnakeInput.FontColor = item.TextColor;
                        defalutValue.SnakeInput.Size = item.Size;
                        defalutValue.SnakeInput.BrushStyle = item.BrushStyle;
                        defalutValue.SnakeInput.FromEndSegmentLengthStep = item.FromEndSegmentLengthStep;
                        defalutValue.SnakeInput.ToEndSegmentLengthStep = item.ToEndSegmentLengthStep;

                    }
                    else if (item.Node.Snake.Name == "SnakeOutput")
                    {
                        defalutValue.SnakeOutput.BackgroundColor = item.BackColor;
                        defalutValue.SnakeOutput.ForegroundColor = item.ForegroundColor;
                        defalutValue.SnakeOutput.BorderColor = item.BorderColor;
                        defalutValue.SnakeOutput.Font = item.Font;
                        defalutValue.SnakeOutput.FontColor = item.TextColor;
                        defalutValue.SnakeOutput.Size = item.Size;
                        defalutValue.SnakeOutput.BrushStyle = item.BrushStyle;
                        defalutValue.SnakeOutput.FromEndSegmentLengthStep = item.FromEndSegmentLengthStep;
                        defalutValue.SnakeOutput.ToEndSegmentLengthStep = item.ToEndSegmentLengthStep;

                    }
                }
            }

            // Runs whenever the user answered Yes, even if the selected object matched no branch;
            // in that case the unchanged defaults are written again.
            defalutValue.StyleSave(defalutValue.Application.StylePath);
        }
    }
}
