/*
 * Extends the tree view with a centred hint label and first-letter keyboard search. A child label
 * is shown with the first message when the tree has no nodes, or with the continue message when
 * there are nodes but no top-level node has children. Each message setter, resize, visibility
 * change, and tree insert, delete or paint message calls UpdateInfoMessage to re-evaluate it. When
 * NodeSearch is on, a key press walks the flattened node list from just after the selection and
 * selects the first node whose text starts with that character. HideCheckBox removes a node's
 * state image through a native tree message.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Designer.Widget
{
    public class DesignerTreeView : TreeView
    {
        #region 構造体定義
        /// <summary>
        /// Fields must keep this order and these types, because the struct is passed by reference
        /// to the native set-item message, which reads it in this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }
        #endregion

        //チェックボックスを非表示にするための定数
        private const int TVIF_STATE = 0x8;
        /// <summary>
        /// Mask over the state image bits of an item's state; writing state 0 under this mask
        /// leaves the item with no state image, which is how its check box is removed.
        /// </summary>
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TV_FIRST = 0x1100;
        private const int TVM_SETITEM = TV_FIRST + 63;
        /// <summary>
        /// The insert and delete codes are never sent here; WndProc only compares against them to
        /// notice when the item set changed.
        /// </summary>
        private const int TVM_INSERTITEM = TV_FIRST + 50;
        private const int TVM_DELETEITEM = TV_FIRST + 1;

        //チェックボックスを非表示にするWindowAPIを使用するため
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Added as a child in the constructor and set to null in Dispose, after which
        /// UpdateInfoMessage returns early.
        /// </summary>
        private Label m_backMessage = new Label();
        private bool m_nodeSearch = false;
        /// <summary>
        /// An empty string means no message: UpdateInfoMessage shows a message only when its text
        /// is non-empty and its visible flag is true.
        /// </summary>
        private string m_firstInfoMessage = "";
        private bool m_firstInfoMessageVisible = false;
        private string m_continueInfoMessage = "";
        private bool m_continueInfoMessageVisible = false;

        public bool NodeSearch
        {
            get { return m_nodeSearch; }
            set { m_nodeSearch = value; }
        }

        /// <summary>
        /// Each message and visibility setter recomputes the label at once, so setting the text and
        /// the flag in either order gives the same final state.
        /// </summary>
        public string FirstInfoMessage
        {
            get { return m_firstInfoMessage; }
            set
            {
                m_firstInfoMessage = value;
                UpdateInfoMessage();
            }
        }

        public bool FirstInfoVisible
        {
            get { return m_firstInfoMessageVisible; }
            set
            {
                m_firstInfoMessageVisible = value;
                UpdateInfoMessage();
            }
        }

        public string ContinueInfoMessage
        {
            get { return m_continueInfoMessage; }
            set
            {
                m_continueInfoMessage = value;
                UpdateInfoMessage();
            }
        }

        public bool ContinueInfoVisible
        {
            get { return m_continueInfoMessageVisible; }
            set
            {
                m_continueInfoMessageVisible = value;
                UpdateInfoMessage();
            }
        }

        /// <summary>ウィンドウ作成パラメータ</summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Adds an extended window style bit on top of the base tree view's styles each
                // time the window is created.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>コンストラクタ</summary>
        public DesignerTreeView()
        {
            // Fixed size, so UpdateInfoMessage can set the width to the display width and the
            // height from the measured text; it stays hidden until UpdateInfoMessage decides to
            // show it.
            this.m_backMessage.AutoSize = false;
            this.m_backMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_backMessage.Visible = false;
            this.Controls.Add(this.m_backMessage);
        }

        /// <summary>すべてのノード取得</summary>
        public List<TreeNode> AllNodes()
        {
            // Pre-order: each root is followed by all its descendants before the next root, e.g.
            // roots A(A1,A2) and B give A, A1, A2, B.
            var nodes = new List<TreeNode>();
            foreach (TreeNode node in this.Nodes)
            {
                if (node == null)
                {
                    continue;
                }

                nodes.Add(node);

                this.ChildNodes(node, ref nodes);
            }

            return nodes;
        }

        /// <summary>すべてのノード取得</summary>
        public List<TreeNode> AllNodes(TreeNode selectedNode)
        {
            var nodes = new List<TreeNode>();
            foreach (TreeNode node in this.Nodes)
            {
                nodes.Add(node);

                this.ChildNodes(node, ref nodes);
            }

            if (selectedNode != null)
            {
                var sList = new List<TreeNode>();
                // Rotates the list to start just after the selection. With 5 nodes and the
                // selection at index 1, first is [0,1], last is [2,3,4], and the result is
                // [2,3,4,0,1], so the selected node comes last. If the node is not found, rIndex
                // is -1, first is empty and last is the whole list.
                var rIndex = nodes.IndexOf(selectedNode);
                var first = nodes.GetRange(0, rIndex+1);
                var last = nodes.GetRange(rIndex + 1, nodes.Count - first.Count);
                sList.AddRange(last);
                sList.AddRange(first);
                return sList;
            }

            return nodes;
        }

        /// <summary>ノードのチェックボックスを非表示にする</summary>
        public bool HideCheckBox(TreeNode node)
        {
            var flag = true;

            if (node == null)
            {
                flag = false;
            }

            // TVITEM を生成し、Nodeのハンドルをセットする
            if (flag)
            {
                // Only the state image bits are changed (mask TVIF_STATE, stateMask
                // TVIS_STATEIMAGEMASK, state 0); the method returns false only for a null node.
                TVITEM tvItem = new TVITEM();
                // node.Handle is the native item handle that the set-item message targets.
                tvItem.hItem = node.Handle;

                tvItem.mask = TVIF_STATE;
                tvItem.stateMask = TVIS_STATEIMAGEMASK;
                tvItem.state = 0;

                SendMessage(this.Handle, TVM_SETITEM, IntPtr.Zero, ref tvItem);
            }

            return flag;
        }

        /// <summary>Dispose</summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Nulling the field makes later UpdateInfoMessage calls return early instead of
            // touching the disposed label.
            if (this.m_backMessage != null)
            {
                this.m_backMessage.Dispose();
                this.m_backMessage = null;
            }
        }

        /// <summary>キー入力</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (this.NodeSearch == true)
            {
                var c = e.KeyChar;
                // The rotated list makes the search start after the current selection and wrap
                // round, so pressing the same letter again moves to the next match.
                var nodes = this.AllNodes(this.SelectedNode);
                foreach (var node in nodes)
                {
                    if (0 < node.Text.Length)
                    {
                        // The first character and the key are both upper-cased as strings, so 'a'
                        // matches text starting with 'A'. Nodes with empty text are skipped, and
                        // if nothing matches the selection stays.
                        var nChar = node.Text.ToCharArray()[0];
                        var nodeString = nChar.ToString().ToUpper();
                        var keyString = c.ToString().ToUpper();

                        if (nodeString == keyString)
                        {
                            this.SelectedNode = node;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>サイズ変更</summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The label width and centred position depend on DisplayRectangle, so both are
            // recomputed on resize.
            this.UpdateInfoMessage();
        }

        /// <summary>表示が切り替わったとき</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            this.UpdateInfoMessage();
        }

        /// <summary>ウィンドウプロシージャ</summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // The hint is re-evaluated after the base handler has inserted or deleted an item;
            // Mono's tree keeps its items without these messages, so also after each paint (0x000F).
            if (m.Msg == TVM_INSERTITEM || m.Msg == TVM_DELETEITEM || m.Msg == 0x000F)
            {
                UpdateInfoMessage();
            }
        }

        /// <summary>子ノードにあるノードを取得</summary>
        private bool ChildNodes(TreeNode node, ref List<TreeNode> nodes)
        {
            if (node == null)
            {
                return true;
            }

            foreach (TreeNode child in node.Nodes)
            {
                nodes.Add(child);
                // Appends into the shared list passed by ref, keeping pre-order; the bool result
                // is always true and no caller uses it.
                this.ChildNodes(child, ref nodes);
            }

            return true;
        }

        /// <summary>情報表示の更新</summary>
        private bool UpdateInfoMessage()
        {
            if (this.m_backMessage == null)
            {
                return true;
            }

            var isVisible = true;
            var text = "";
            var height = 0;
            // With nodes present, only the continue message can show, and only while no top-level
            // node has children. With no nodes, only the first message can show. Every other case
            // hides the label.
            if (0 < this.Nodes.Count)
            {
                if (this.m_continueInfoMessage != "" && this.m_continueInfoMessageVisible == true)
                {
                    if (this.IsExistChildNode() == false)
                    {
                        text = this.m_continueInfoMessage;
                        // height becomes the lowest allowed top for the label, so it is not placed
                        // over the listed nodes.
                        height = this.GetLastNodeButtom();
                    }
                    else
                    {
                        isVisible = false;
                    }
                }
                else
                {
                    isVisible = false;
                }
            }
            else if (this.m_firstInfoMessage != "" && this.m_firstInfoMessageVisible == true)
            {
                text = this.m_firstInfoMessage;
            }
            else
            {
                isVisible = false;
            }

            if (isVisible == true)
            {
                this.m_backMessage.Text = text;
                this.m_backMessage.Width = this.DisplayRectangle.Width;
                // Measured on the screen, not on the tree: the tree's CreateGraphics would make its
                // window while the panel is still being built, and under Mono the window made again
                // for the border style leaves this label's first window behind over the nodes.
                using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    var size = g.MeasureString(this.m_backMessage.Text, this.m_backMessage.Font, this.m_backMessage.Width);
                    // The height is the wrapped text height at the label's width, plus 40 pixels
                    // of padding.
                    this.m_backMessage.Height = (int)size.Height + 40;
                }

                // x is always 0 because the label is exactly as wide as the display rectangle. For
                // y, a display height of 200 and a label height of 60 give 70, but 6 nodes at
                // ItemHeight 16 set the limit to 96, so the label moves down to 96.
                var x = this.DisplayRectangle.Width/2 - this.m_backMessage.Width/2;
                var y = this.DisplayRectangle.Height / 2 - this.m_backMessage.Height / 2;
                if (y < height)
                    y = height;
                this.m_backMessage.Location = new System.Drawing.Point(x, y);
            }

            this.m_backMessage.Visible = isVisible;

            return true;
        }

        /// <summary>子ノードが存在するかどうか</summary>
        private bool IsExistChildNode()
        {
            var ret = false;
            foreach (TreeNode node in this.Nodes)
            {
                if (node != null)
                {
                    // Stops at the first top-level node that has children; only roots are checked,
                    // because any root child is enough to hide the continue message.
                    ret = (0 < node.Nodes.Count) ? true : false;
                    if (ret == true)
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>最後のノードの下端の座標を取得</summary>
        private int GetLastNodeButtom()
        {
            var list = this.AllNodes();
            // The bottom is estimated as ItemHeight times the count of every node from AllNodes,
            // expanded or not; e.g. 3 nodes at 16 pixels give 48.
            return this.ItemHeight * (list.Count);
        }
    }
}
