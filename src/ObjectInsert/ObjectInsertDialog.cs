/*
 * Shows one category's components, either for placing a new one or for changing a placed
 * component's type. The constructor picks a choice panel by the category's ID, puts it in panel1
 * and sizes the form around it, scaled for the screen DPI. GetComponent and GetComponentName ask
 * the first control in panel1 that implements ObjectInsertInterface. Categories without a panel of
 * their own get ComponentList, a list box of their components.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Memory;
using Designer.ObjectInsert;

namespace Designer
{
    /// <summary>
    /// コンポーネントの配置ダイアログ (1カテゴリ)
    /// Holds the choice panel of the category (auto mixer, fader, matrix mixer, non-gap ANC,
    /// router, source selector; any other category gets a plain list of its components) and
    /// hands back what was chosen there.
    /// </summary>
    public class ObjectInsertDialog : Form
    {
        /// <summary>
        /// 呼び出し種類
        /// </summary>
        public enum CALL_TYPE
        {
            NORMAL,
            CHANGE_TYPE
        }

        /// <summary>
        /// Room in 96-DPI pixels around the panel for the borders, the title and the OK/Cancel row.
        /// InitializeDialog scales these margins.
        /// </summary>
        private const int DLG_WIDTH_MARGIN = 30;
        private const int DLG_HEIGHT_MARGIN = 80;

        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// コンストラクタ(新規配置)
        /// </summary>
        /// <param name="category">カテゴリ</param>
        /// <param name="type">呼び出し種類</param>
        /// <param name="cptCountDict">配置済みコンポーネント数 (コンポーネントID毎)</param>
        public ObjectInsertDialog(Category category, CALL_TYPE type, Dictionary<string, int> cptCountDict)
        {
            InitializeComponent();
            if (category == null)
            {
                // The form keeps its designer size with an empty panel, so GetComponent returns
                // null and GetComponentName returns an empty string.
                return;
            }
            this.Text = category.DispName;
            InitializeDialog(createUserControl(category, null, type, cptCountDict));
        }

        /// <summary>
        /// コンストラクタ(コンポーネント変更)
        /// </summary>
        public ObjectInsertDialog(Category category, Component component, CALL_TYPE type, Dictionary<string, int> cptCountDict)
        {
            InitializeComponent();
            if (category == null || component == null)
            {
                return;
            }
            this.Text = category.DispName;
            InitializeDialog(createUserControl(category, component, type, cptCountDict));
        }

        private bool InitializeDialog(UserControl uc)
        {
            if (uc == null)
            {
                return false;
            }
            panel1.Size = uc.Size;
            panel1.Controls.Add(uc);

            // This is the current DPI relative to the 96 DPI the form was designed at. At 144 DPI
            // it is 1.5, so the margins become (int)(30*1.5+0.5)=45 and (int)(80*1.5+0.5)=120
            // pixels.
            float scaleX = this.CurrentAutoScaleDimensions.Width / 96;
            float scaleY = this.CurrentAutoScaleDimensions.Height / 96;
            Size size = this.panel1.Size;
            size.Width += (int)(DLG_WIDTH_MARGIN * scaleX + 0.5);
            size.Height += (int)(DLG_HEIGHT_MARGIN * scaleY + 0.5);
            // The outer size is also used as the minimum, so the form can't be shrunk below the
            // panel plus its margins.
            this.Size = size;
            this.MinimumSize = size;
            // Pressing Enter then confirms the choice as OK.
            this.AcceptButton = this.button_ok;
            return true;
        }

        /// <summary>
        /// カテゴリIDから選択ビューを生成する
        /// </summary>
        private UserControl createUserControl(Category category, Component component, CALL_TYPE type, Dictionary<string, int> cptCountDict)
        {
            // The ID text is upper-cased before the comparison, so each GUID constant matches only
            // if it is written in upper case.
            switch (Utility.ToString(category.ID).ToUpper())
            {
                case Category.GUID_AUTO_MIXER:
                    return (component == null) ? new ObjectInsertAutoMixer(category, type) : new ObjectInsertAutoMixer(category, component, type);
                case Category.GUID_FADER:
                    return (component == null) ? new ObjectInsertFader(category, type) : new ObjectInsertFader(category, component, type);
                case Category.GUID_MATRIX_MIXER:
                    return (component == null) ? new ObjectInsertMatrixMixer(category, type) : new ObjectInsertMatrixMixer(category, component, type);
                case Category.GUID_NONGAP_ANC:
                    // Only this panel receives the placed-component counts.
                    return (component == null) ? new ObjectInsertNonGapANC(category, type, cptCountDict) : new ObjectInsertNonGapANC(category, component, type, cptCountDict);
                case Category.GUID_ROUTER:
                    return (component == null) ? new ObjectInsertRouter(category, type) : new ObjectInsertRouter(category, component, type);
                case Category.GUID_SOURCE_SELECTOR:
                    return (component == null) ? new ObjectInsertSrcSelector(category, type) : new ObjectInsertSrcSelector(category, component, type);
                default:
                    // Any category whose ID matches none of the cases gets the plain list, and the
                    // call type is not passed on to it.
                    return new ComponentList(category, component);
            }
        }

        /// <summary>
        /// コンポーネント名を取得
        /// </summary>
        public string GetComponentName()
        {
            foreach (Control c in this.panel1.Controls)
            {
                // The first control that implements the interface answers. Any other control in
                // the panel is skipped.
                if (c is ObjectInsertInterface)
                {
                    return (c as ObjectInsertInterface).GetComponentName();
                }
            }
            return "";
        }

        /// <summary>
        /// 選択したコンポーネントを取得
        /// </summary>
        public Component GetComponent()
        {
            foreach (Control c in this.panel1.Controls)
            {
                if (c is ObjectInsertInterface)
                {
                    return (c as ObjectInsertInterface).GetComponent();
                }
            }
            return null;
        }

        /// <summary>
        /// Choice for categories without a panel of their own: their components by name, the
        /// given (or the category's current) component chosen first.
        /// </summary>
        private class ComponentList : UserControl, ObjectInsertInterface
        {
            /// <summary>
            /// Runs parallel to m_list's items: index i of one is index i of the other, which
            /// GetComponent relies on.
            /// </summary>
            private readonly List<Component> m_components = new List<Component>();
            private readonly ListBox m_list = new ListBox();

            public ComponentList(Category category, Component component)
            {
                m_list.Dock = DockStyle.Fill;
                // Lets the docked list fill the control exactly instead of rounding its height to
                // whole rows.
                m_list.IntegralHeight = false;
                this.Controls.Add(m_list);
                // InitializeDialog copies this size to panel1 and adds the margins to it to size
                // the form.
                this.Size = new Size(250, 150);

                if (category.Components == null)
                {
                    return;
                }
                Guid preferred = (component != null) ? component.ID : category.Current;
                foreach (Component c in category.Components)
                {
                    m_components.Add(c);
                    m_list.Items.Add(ComponentName(c));
                    if (c.ID == preferred)
                    {
                        // The index is set on every match, so the last matching component is the
                        // one that ends up chosen.
                        m_list.SelectedIndex = m_list.Items.Count - 1;
                    }
                }
                // Falls back to the first component when none matches the preferred ID.
                if (m_list.SelectedIndex < 0 && m_list.Items.Count > 0)
                {
                    m_list.SelectedIndex = 0;
                }
            }

            private static string ComponentName(Component c)
            {
                if (c.Ditail != null && c.Ditail.ContainsKey(Component.KEY_NAME))
                {
                    return c.Ditail[Component.KEY_NAME];
                }
                // Without a name detail, the component's own Name is shown.
                return c.Name;
            }

            public string GetComponentName()
            {
                Component c = GetComponent();
                return (c != null) ? ComponentName(c) : "";
            }

            public Component GetComponent()
            {
                int i = m_list.SelectedIndex;
                return (i >= 0 && i < m_components.Count) ? m_components[i] : null;
            }
        }

        /// <summary>
        /// The buttons carry OK and Cancel dialog results, which close the form when it is shown
        /// modally. They are anchored bottom-right so they follow the size set by InitializeDialog.
        /// The Dpi scale mode with its 96 base matches the scale computed there.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(213, 232);
            this.button_cancel.Margin = new System.Windows.Forms.Padding(2);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 9;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Location = new System.Drawing.Point(134, 232);
            this.button_ok.Margin = new System.Windows.Forms.Padding(2);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 8;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(10, 11);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(278, 209);
            this.panel1.TabIndex = 7;
            // 
            // ObjectInsertDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(303, 266);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ObjectInsertDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ObjectInsertDialog";
            this.ResumeLayout(false);
        }
    }
}
