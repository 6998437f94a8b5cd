/*
 * Diagram node for a DCP unit on an MRX processor. It carries the DCP model name and a numeric
 * unit ID, which is shown as a hexadecimal label beside the top label. Initialize(uid) builds that
 * label after the base setup, styling it from the database record's font settings, and
 * LayoutTopLabel places the two labels side by side. The model and unit ID are also written into
 * window info and properties, and the node refuses delete, copy and duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Northwoods.Go;

using Designer.Database;
using Designer.Common;

namespace Designer.Diagram
{
    class MRXDCPComponent : ProcessorComponentNode
    {
        public static readonly string DatabaseKey = "MRX:Component:DCP";
        private string m_dcpModelName = string.Empty;
        private int m_dcpUnitID;

        public string DCPModelName 
        { 
            get { return m_dcpModelName; }
        }

        /// <summary>
        /// Once the label exists, the ID is read back by parsing its text as hexadecimal, so "0A"
        /// gives 10. Before Initialize builds the label, the stored field is returned instead. Text
        /// that isn't valid hexadecimal makes Convert.ToInt32 throw.
        /// </summary>
        public int DCPUnitID 
        {
            get
            {
                if (m_unitIDLabel == null)
                {
                    return m_dcpUnitID;
                }

                return Convert.ToInt32(m_unitIDLabel.Text, 16);
            }
        }

        private DesignerText m_unitIDLabel; 
        public virtual DesignerText UnitIDLabel
        {
            get
            {
                return m_unitIDLabel;
            }
        }

        /// <summary>
        /// Always uses the "audio" display mode and this class's DatabaseKey.
        /// </summary>
        public MRXDCPComponent(string model, string typeName, string label, string addr, string id, string dcpModel, int dcpUnitID)
            : base("audio", model, DatabaseKey, typeName, label, addr, id)
        {
            m_dcpModelName = dcpModel;
            m_dcpUnitID = dcpUnitID;
        }
        public MRXDCPComponent()
        {
        }


        public override void Initialize(string uid)
        {
            base.Initialize(uid);

            {
                m_unitIDLabel = CreateUnitIDLabel();
                if (m_unitIDLabel != null)
                {
                    // "X2" pads to at least two upper-case digits: 10 becomes "0A" and 300 becomes
                    // "12C".
                    m_unitIDLabel.Text = m_dcpUnitID.ToString("X2");
                    Add(m_unitIDLabel);
                }

            }
        }
        /// <summary>
        /// Stores the DCP model and unit ID first, so they are already set when the inherited
        /// eight-argument Initialize runs.
        /// </summary>
        public void Initialize(string uid, string mode, string model, string dbKey, string typeName, string label, string addr, string id, string dcpModel, int dcpUnitID)
        {
            m_dcpModelName = dcpModel;
            m_dcpUnitID = dcpUnitID;
            Initialize(uid, mode, model, dbKey, typeName, label, addr, id);
        }

        /// <summary>
        /// Creates a UnitIDText tied to TopLabel. When the database record is a
        /// DBProcessorComponent, the text copies its font name, size, style flags and colour, with
        /// unit, character set and vertical setting taken from the default label font. The
        /// point-size font is converted to a pixel font, and both are kept on the text. Without
        /// such a record, the text keeps its defaults.
        /// </summary>
        public virtual DesignerText CreateUnitIDLabel()
        {
            UnitIDText text = new UnitIDText(TopLabel);
            {
                DBProcessorComponent dbCpt = DatabaseInfo as DBProcessorComponent;
                if (dbCpt != null)
                {
                    FontStyle fstyle = FontStyle.Regular;
                    {
                        if (dbCpt.FontBold)
                        {
                            fstyle |= FontStyle.Bold;
                        }
                        if (dbCpt.FontItalic)
                        {
                            fstyle |= FontStyle.Italic;
                        }
                        if (dbCpt.FontStrikeout)
                        {
                            fstyle |= FontStyle.Strikeout;
                        }
                        if (dbCpt.FontUnderline)
                        {
                            fstyle |= FontStyle.Underline;
                        }
                    }
                    var defUnit   = DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit;
                    var defCSet   = DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet;
                    var defVFnont = DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont;
                    Font pfont = new Font(dbCpt.FontName, dbCpt.FontSize, fstyle, defUnit, defCSet, defVFnont);
                    Font font;
                    FontConvertion.ConvertUnitPt2Pix(pfont, out font);

                    text.PointFont = pfont;
                    text.Font      = font;
                    text.TextColor = dbCpt.FontColor;
                }

            }
            text.Editable = false;

            return text;
        }
        /// <summary>
        /// Adds the unit ID and model only when the base call succeeds, yet returns true either
        /// way. Dictionary.Add throws if either key is already present.
        /// </summary>
        public override bool GetWindowInfo(ref Dictionary<string, object> val)
        {
            if (base.GetWindowInfo(ref val))
            {
                val.Add("dev_unit_id", m_dcpUnitID);
                val.Add("dev_model", m_dcpModelName);
            }

            return true;
        }
        /// <summary>
        /// Replaces the form name in the first property set with the DCP model name. An empty list
        /// makes First throw, and a missing "object_form_name" key returns false without adding the
        /// key.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            if (!base.GetProperties(ref vals))
            {
                return false;
            }

            var val = vals.First();
            if (val == null)
            {
                return false;
            }
            if (!val.ContainsKey("object_form_name"))
            {
                return false;
           }

            val["object_form_name"] = m_dcpModelName;

            return true;
        }

        /// <summary>
        /// DCP nodes can't be deleted, copied or duplicated through these checks.
        /// </summary>
        public override bool CanDelete()
        {
            return false;
        }
        public override bool CanCopy()
        {
            return false;
        }
        public override bool CanDuplicate()
        {
            return false;
        }

        /// <summary>
        /// Shifts the top label right by half the unit ID label's width, then puts the unit ID
        /// label's middle-right 5 units left of the top label's middle-left. A 20-wide unit label,
        /// for example, moves the top label 10 to the right. Does nothing until the icon and both
        /// labels exist.
        /// </summary>
        protected override void LayoutTopLabel()
        {
            if (Icon == null || TopLabel == null || m_unitIDLabel == null)
            {
                return;
            }

            int unitIDLablWidth = (int)m_unitIDLabel.Width / 2;
            TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopCenter, new SizeF(unitIDLablWidth, 0));
            m_unitIDLabel.SetSpotLocation(GoObject.MiddleRight, TopLabel, GoObject.MiddleLeft, new SizeF(-5, 0));
        }
    }
}
