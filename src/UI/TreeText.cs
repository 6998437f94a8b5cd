using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// The rename box of the group trees: a text box laid over a tree node. Enter, or leaving the
    /// box, hands the text and the node to the apply action and hides the box; Escape hides it
    /// without applying.
    /// </summary>
    public class TreeText : TextBox
    {
        private readonly Action<string, TreeNode> m_apply;
        private TreeNode m_node = null;
        private bool m_closing = false;

        /// <summary>
        /// The node being renamed.
        /// </summary>
        public TreeNode Node
        {
            get { return m_node; }
            set { m_node = value; }
        }

        public TreeText(Action<string, TreeNode> apply)
        {
            m_apply = apply;
            BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Lays the box over the node's label, at least as high as the node icon and reaching to
        /// the right edge of the tree.
        /// </summary>
        public void SetBoundsTree(Size iconSize, TreeNode node)
        {
            Rectangle rc = node.Bounds;
            int width = rc.Width;
            if (Parent != null)
            {
                width = Math.Max(width, Parent.ClientSize.Width - rc.X);
            }
            int height = Math.Max(rc.Height, iconSize.Height);
            SetBounds(rc.X, rc.Y + (rc.Height - height) / 2, width, height);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close(true);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Close(false);
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Close(true);
        }

        private void Close(bool apply)
        {
            if (m_closing || !Visible)
            {
                return;
            }
            m_closing = true;
            try
            {
                Hide();
                if (apply && m_apply != null && m_node != null)
                {
                    m_apply(Text, m_node);
                }
                if (Parent != null)
                {
                    Parent.Focus();
                }
            }
            finally
            {
                m_closing = false;
            }
        }
    }
}
