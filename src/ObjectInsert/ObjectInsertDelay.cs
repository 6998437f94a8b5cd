/*
 * Builds the delay choice panel. A shared base class lists one entry per category in one
 * drop-down, labelled by its delay. Each time the category changes, it refills a second drop-down
 * with that category's components. ObjectInsertDelay only supplies the text shown for each
 * component, which is its channel count. The constructor selects the category that holds the given
 * component and lets the change handler fill the list. It then selects the given component, or
 * else the category's current one. GetCategory, GetComponent and GetComponentName map the
 * drop-down indexes back onto the stored lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.ObjectInsert
{
    /// <summary>
    /// Delay choice of ObjectInsertMultiDialog: the delay categories that share one palette
    /// entry (Constant Delay, TC MxSoundDelay, SpeechDelay, Excess Delay) offered by their
    /// maximum delay, and the chosen category's components by channel count.
    /// </summary>
    public class ObjectInsertDelay : ObjectInsertVariantPanel
    {
        /// <summary>
        /// The call type is accepted but not used. With no component, the base class picks the
        /// first category and that category's current component.
        /// </summary>
        public ObjectInsertDelay(List<Category> categories, ObjectInsertMultiDialog.CALL_TYPE type)
            : base(categories, null, "Channel")
        {
        }

        public ObjectInsertDelay(List<Category> categories, Component component, ObjectInsertMultiDialog.CALL_TYPE type)
            : base(categories, component, "Channel")
        {
        }

        protected override string VariantText(Component component)
        {
            // An empty result makes the component list show the component's name detail instead.
            return Detail(component, Component.KEY_CHANNEL);
        }
    }

    /// <summary>
    /// Shared layout of the multi-category choices (ObjectInsertDelay, ObjectInsertDelayMatrix):
    /// a list of the categories by their delay, and a list of the chosen category's components
    /// told apart by VariantText. The component given (type change) or the category's current
    /// component is chosen first.
    /// </summary>
    public abstract class ObjectInsertVariantPanel : UserControl, ObjectInsertMultiInterface
    {
        /// <summary>
        /// Never null, and it holds one entry per item of comboBox_delay in the same order, so
        /// GetCategory can index it directly.
        /// </summary>
        private readonly List<Category> m_categories;
        /// <summary>
        /// Holds the selected category's components in the order of comboBox_variant's items. It is
        /// cleared and refilled together with those items.
        /// </summary>
        private readonly List<Component> m_shown = new List<Component>();

        internal ComboBox comboBox_delay;
        internal ComboBox comboBox_variant;
        private Label label_delay;
        private Label label_variant;

        protected ObjectInsertVariantPanel(List<Category> categories, Component component, string variantLabel)
        {
            m_categories = (categories != null) ? categories : new List<Category>();
            InitializeComponent();
            label_variant.Text = variantLabel;

            int categoryIndex = 0;
            for (int i = 0; i < m_categories.Count; i++)
            {
                Category category = m_categories[i];
                // The item is added before the null check below, so a category without components
                // still keeps the item and list indexes aligned.
                comboBox_delay.Items.Add(DelayText(category));
                if (category.Components == null)
                {
                    continue;
                }
                foreach (Component c in category.Components)
                {
                    // If several categories hold the component, the last one wins. With no
                    // component, the first category stays chosen.
                    if (component != null ? c.ID == component.ID : false)
                    {
                        categoryIndex = i;
                    }
                }
            }
            // The handler is attached before the index is set, so selecting the category fills the
            // component list. From the empty start, even index 0 counts as a change and raises the
            // event.
            comboBox_delay.SelectedIndexChanged += new EventHandler(comboBox_delay_SelectedIndexChanged);
            if (comboBox_delay.Items.Count > 0)
            {
                comboBox_delay.SelectedIndex = categoryIndex;
            }

            Category selected = GetCategory();
            // If this ID matches none of the shown components, the first entry picked by the
            // change handler stays selected.
            Guid preferred = (component != null) ? component.ID : ((selected != null) ? selected.Current : Guid.Empty);
            for (int i = 0; i < m_shown.Count; i++)
            {
                if (m_shown[i].ID == preferred)
                {
                    comboBox_variant.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// The text that tells one component of a category from the others.
        /// </summary>
        protected abstract string VariantText(Component component);

        /// <summary>
        /// A missing detail gives an empty string, which callers test by its Length to pick a
        /// fallback.
        /// </summary>
        protected static string Detail(Component component, string key)
        {
            if (component.Ditail != null && component.Ditail.ContainsKey(key))
            {
                return component.Ditail[key];
            }
            return "";
        }

        private static string DelayText(Category category)
        {
            if (category.Components != null)
            {
                foreach (Component c in category.Components)
                {
                    string delay = Detail(c, Component.KEY_DELAY);
                    if (delay.Length > 0)
                    {
                        return delay;
                    }
                }
            }
            // Categories are told apart by the first non-empty delay among their components. The
            // category name is used only when none of them has one.
            return category.Name;
        }

        private void comboBox_delay_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_shown.Clear();
            comboBox_variant.Items.Clear();
            Category category = GetCategory();
            if (category == null || category.Components == null)
            {
                return;
            }
            foreach (Component c in category.Components)
            {
                string text = VariantText(c);
                m_shown.Add(c);
                comboBox_variant.Items.Add(text.Length > 0 ? text : Detail(c, Component.KEY_NAME));
            }
            if (comboBox_variant.Items.Count > 0)
            {
                comboBox_variant.SelectedIndex = 0;
            }
        }

        public Category GetCategory()
        {
            int i = comboBox_delay.SelectedIndex;
            return (i >= 0 && i < m_categories.Count) ? m_categories[i] : null;
        }

        public Component GetComponent()
        {
            int i = comboBox_variant.SelectedIndex;
            return (i >= 0 && i < m_shown.Count) ? m_shown[i] : null;
        }

        public string GetComponentName()
        {
            Component component = GetComponent();
            return (component != null) ? Detail(component, Component.KEY_NAME) : "";
        }

        private void InitializeComponent()
        {
            this.label_delay = new System.Windows.Forms.Label();
            this.comboBox_delay = new System.Windows.Forms.ComboBox();
            this.label_variant = new System.Windows.Forms.Label();
            this.comboBox_variant = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label_delay
            // 
            this.label_delay.AutoSize = true;
            this.label_delay.Location = new System.Drawing.Point(3, 9);
            this.label_delay.Name = "label_delay";
            this.label_delay.Text = "Delay";
            // 
            // comboBox_delay
            // 
            this.comboBox_delay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_delay.Location = new System.Drawing.Point(90, 6);
            this.comboBox_delay.Name = "comboBox_delay";
            this.comboBox_delay.Size = new System.Drawing.Size(150, 23);
            this.comboBox_delay.TabIndex = 0;
            // 
            // label_variant
            // 
            this.label_variant.AutoSize = true;
            this.label_variant.Location = new System.Drawing.Point(3, 41);
            this.label_variant.Name = "label_variant";
            // 
            // comboBox_variant
            // 
            this.comboBox_variant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_variant.Location = new System.Drawing.Point(90, 38);
            this.comboBox_variant.Name = "comboBox_variant";
            this.comboBox_variant.Size = new System.Drawing.Size(150, 23);
            this.comboBox_variant.TabIndex = 1;
            // 
            // ObjectInsertVariantPanel
            // 
            this.Controls.Add(this.label_delay);
            this.Controls.Add(this.comboBox_delay);
            this.Controls.Add(this.label_variant);
            this.Controls.Add(this.comboBox_variant);
            this.Name = "ObjectInsertVariantPanel";
            this.Size = new System.Drawing.Size(250, 70);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
