/*
 * Lets the user pick a position (4, 8 or 16) and a channel (1, 2 or 6) with button-style radio
 * buttons, then finds the component of a category whose detail entries match that pair. On
 * construction the buttons are preset from one component's "position" and "channel" entries: the
 * component passed in, or else the category's current one, or else its first. GetComponent and
 * GetComponentName read the buttons at the time they are called. Checking position 16 disables
 * channel 6.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Designer.ObjectInsert
{
    public partial class ObjectInsertSrcSelector : UserControl, ObjectInsertInterface
    {
        /// <summary>
        /// These strings are both the values stored under "position" and "channel" in a component's
        /// Ditail and the values the Get methods return, so matching is by exact string.
        /// </summary>
        private const string VAL_1 = "1";

        private const string VAL_2 = "2";

        private const string VAL_4 = "4";

        private const string VAL_6 = "6";

        private const string VAL_8 = "8";

        private const string VAL_16 = "16";

        private Memory.Category m_category;

        private Memory.Component m_component;

        private ObjectInsertDialog.CALL_TYPE m_callType;

        public ObjectInsertSrcSelector(Memory.Category category,
                                       ObjectInsertDialog.CALL_TYPE type)
        {
            // Must run before Initialize, which sets Checked on the radio buttons created here.
            InitializeComponent();
            this.m_category = category;
            this.m_callType = type;
            Initialize();
        }

        public ObjectInsertSrcSelector(Memory.Category category,
                                       Memory.Component component,
                                       ObjectInsertDialog.CALL_TYPE type)
        {
            InitializeComponent();
            this.m_category = category;
            this.m_component = component;
            this.m_callType = type;
            Initialize();
        }

        private bool Initialize()
        {
            // Defaults are set first so that each early return below still leaves position 4 and
            // channel 1 selected.
            this.radio_pos4.Checked = true;
            this.radio_ch1.Checked = true;

            if (null == this.m_category)
            {
                return false;
            }

            if (null == this.m_category.Components ||
                0 >= this.m_category.Components.Count)
            {
                return false;
            }

            Memory.Component target = null;
            if (null != this.m_component)
            {
                target = this.m_component;
            }
            else
            {
                // Takes the first component as a fallback and replaces it with the one whose ID
                // equals Current. With IDs 5, 7 and Current 7, the component with ID 7 is picked.
                // If nothing matches, the first component is kept.
                foreach (Memory.Component t in this.m_category.Components)
                {
                    if (target == null)
                    {
                        target = t;
                    }

                    if (t.ID == this.m_category.Current)
                    {
                        target = t;
                        break;
                    }
                }
            }

            if (null == target || null == target.Ditail)
            {
                return false;
            }

            String value;
            // A missing key or any other value keeps the default button checked.
            if (target.Ditail.ContainsKey("position"))
            {
                value = target.Ditail["position"];
                if (0 == value.CompareTo(VAL_4))
                {
                    this.radio_pos4.Checked = true;
                }
                else if (0 == value.CompareTo(VAL_8))
                {
                    this.radio_pos8.Checked = true;
                }
                else if (0 == value.CompareTo(VAL_16))
                {
                    this.radio_pos16.Checked = true;
                }
            }
            if (target.Ditail.ContainsKey("channel"))
            {
                value = target.Ditail["channel"];
                if (0 == value.CompareTo(VAL_1))
                {
                    this.radio_ch1.Checked = true;
                }
                else if (0 == value.CompareTo(VAL_2))
                {
                    this.radio_ch2.Checked = true;
                }
                else if (0 == value.CompareTo(VAL_6))
                {
                    this.radio_ch6.Checked = true;
                }
            }

            return true;
        }

        private String GetPosition()
        {
            if (this.radio_pos4.Checked)
            {
                return VAL_4;
            }
            if (this.radio_pos8.Checked)
            {
                return VAL_8;
            }
            if (this.radio_pos16.Checked)
            {
                return VAL_16;
            }
            // Returns null only if no position button is checked, and then no Ditail value
            // compares equal below.
            return null;
        }

        private String GetOutput()
        {
            if (this.radio_ch1.Checked)
            {
                return VAL_1;
            }
            if (this.radio_ch2.Checked)
            {
                return VAL_2;
            }
            if (this.radio_ch6.Checked)
            {
                return VAL_6;
            }
            return null;
        }

        public String GetComponentName()
        {
            String ret = "";

            if (null == this.m_category || null == this.m_category.Components)
            {
                return ret;
            }

            foreach (Memory.Component component in this.m_category.Components)
            {
                Dictionary<String, String> p = component.Ditail;
                // String == compares contents. The first component whose position and channel both
                // equal the selection and which has a "name" wins. A matching component without
                // "name" is skipped and the search continues. The result is "" when nothing
                // qualifies.
                if (null != p &&
                    p.ContainsKey("position") &&
                    p.ContainsKey("channel") &&
                    this.GetPosition() == p["position"] &&
                    this.GetOutput() == p["channel"] &&
                    p.ContainsKey("name"))
                {
                    ret = p["name"];
                    break;
                }
            }

            return ret;
        }

        public Memory.Component GetComponent()
        {
            Memory.Component ret = null;

            if (null == this.m_category || null == this.m_category.Components)
            {
                return ret;
            }

            foreach (Memory.Component component in this.m_category.Components)
            {
                Dictionary<String, String> p = component.Ditail;
                // Same match as GetComponentName but without the "name" requirement. The result is
                // null when no component matches.
                if (null != p &&
                    p.ContainsKey("position") &&
                    p.ContainsKey("channel") &&
                    this.GetPosition() == p["position"] &&
                    this.GetOutput() == p["channel"])
                {
                    ret = component;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs on every change of radio_pos16, including when Initialize checks it. When 16
        /// becomes checked, a selected channel 6 is moved to channel 1 and channel 6 is disabled.
        /// Leaving 16 enables channel 6 again.
        /// </summary>
        private void radio_pos16_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radio_pos16.Checked)
            {
                if (this.radio_ch6.Checked)
                {
                    this.radio_ch6.Checked = false;
                    this.radio_ch1.Checked = true;
                }
                this.radio_ch6.Enabled = false;
            }
            else
            {
                this.radio_ch6.Enabled = true;
            }
        }
    }
}
