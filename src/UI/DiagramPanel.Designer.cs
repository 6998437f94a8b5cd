namespace Designer.UI
{
    partial class DiagramPanel
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DiagramPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "DiagramPanel";
            this.Size = new System.Drawing.Size(165, 159);
            this.ResumeLayout(false);
        }
    }
}
