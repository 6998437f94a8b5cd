/*
 * Lets the user choose an alpha value from 0 to 255 for a colour. A track bar and a number box
 * stay in step, and the sample panel is repainted on every change. The constructor fills both
 * controls from the IPropertyColor, or uses black at 255 when none is given. OpacityValue boxes
 * the number box's value as a byte for the caller to read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Widget.PropertyGrid;

namespace Designer.UI
{
    /// <summary>
    /// Opacity of a property colour (0 transparent to 255 opaque), with the colour shown over a
    /// checked background as it will look. OpacityValue is the chosen opacity as a byte.
    /// </summary>
    public class OpacityDialog : Form
    {
        /// <summary>
        /// Black stays as the sample colour only when the constructor gets no colour.
        /// </summary>
        private readonly Color m_color = Color.Black;

        internal TrackBar trackBar_opacity;
        internal NumericUpDown numericUpDown_opacity;
        private Panel panel_sample;
        private Button button_ok;
        private Button button_cancel;

        /// <summary>選択された不透過率 (byte)</summary>
        public object OpacityValue
        {
            get { return (byte)numericUpDown_opacity.Value; }
        }

        public OpacityDialog(IPropertyColor color)
        {
            InitializeComponent();
            byte opacity = 255;
            if (color != null)
            {
                m_color = color.Color;
                opacity = color.Opacity;
            }
            // When this value differs, setting it fires the number box's handler, which also moves
            // the track bar; the next line then changes nothing.
            numericUpDown_opacity.Value = opacity;
            trackBar_opacity.Value = opacity;
        }

        private void trackBar_opacity_ValueChanged(object sender, EventArgs e)
        {
            // Each assignment fires the other control's handler once. The inequality checks let
            // that second handler find the values equal and only repaint, so the two handlers do
            // not keep setting each other.
            if (numericUpDown_opacity.Value != trackBar_opacity.Value) numericUpDown_opacity.Value = trackBar_opacity.Value;
            panel_sample.Invalidate();
        }

        private void numericUpDown_opacity_ValueChanged(object sender, EventArgs e)
        {
            if (trackBar_opacity.Value != (int)numericUpDown_opacity.Value) trackBar_opacity.Value = (int)numericUpDown_opacity.Value;
            panel_sample.Invalidate();
        }

        private void panel_sample_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = panel_sample.ClientRectangle;
            using (System.Drawing.Drawing2D.HatchBrush back = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard, Color.LightGray, Color.White))
            {
                // The checkerboard is painted first so the translucent fill shows what is behind
                // it: at 0 only the checkerboard is seen, and at 255 only the colour.
                e.Graphics.FillRectangle(back, r);
            }
            using (SolidBrush brush = new SolidBrush(Color.FromArgb((int)numericUpDown_opacity.Value, m_color)))
            {
                e.Graphics.FillRectangle(brush, r);
            }
        }

        private void InitializeComponent()
        {
            this.trackBar_opacity = new System.Windows.Forms.TrackBar();
            this.numericUpDown_opacity = new System.Windows.Forms.NumericUpDown();
            this.panel_sample = new System.Windows.Forms.Panel();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_opacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_opacity)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBar_opacity
            // 
            this.trackBar_opacity.LargeChange = 16;
            this.trackBar_opacity.Location = new System.Drawing.Point(12, 12);
            this.trackBar_opacity.Maximum = 255;
            this.trackBar_opacity.Name = "trackBar_opacity";
            this.trackBar_opacity.Size = new System.Drawing.Size(200, 45);
            this.trackBar_opacity.TabIndex = 0;
            this.trackBar_opacity.TickFrequency = 32;
            this.trackBar_opacity.ValueChanged += new System.EventHandler(this.trackBar_opacity_ValueChanged);
            // 
            // numericUpDown_opacity
            // 
            this.numericUpDown_opacity.Location = new System.Drawing.Point(218, 14);
            this.numericUpDown_opacity.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDown_opacity.Name = "numericUpDown_opacity";
            this.numericUpDown_opacity.Size = new System.Drawing.Size(60, 23);
            this.numericUpDown_opacity.TabIndex = 1;
            this.numericUpDown_opacity.ValueChanged += new System.EventHandler(this.numericUpDown_opacity_ValueChanged);
            // 
            // panel_sample
            // 
            this.panel_sample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_sample.Location = new System.Drawing.Point(12, 60);
            this.panel_sample.Name = "panel_sample";
            this.panel_sample.Size = new System.Drawing.Size(266, 30);
            this.panel_sample.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_sample_Paint);
            // 
            // button_ok, button_cancel
            // 
            DialogHelper.SetupOkCancel(this.button_ok, this.button_cancel, new System.Drawing.Point(122, 100), new System.Drawing.Point(203, 100), 2, System.Windows.Forms.DialogResult.OK);
            // 
            // OpacityDialog
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(290, 135);
            this.Controls.Add(this.trackBar_opacity);
            this.Controls.Add(this.numericUpDown_opacity);
            this.Controls.Add(this.panel_sample);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            DialogHelper.SetupFixedDialog(this);
            this.Name = "OpacityDialog";
            this.Text = "Opacity";
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_opacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_opacity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
