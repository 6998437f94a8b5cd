using Designer.Widget;

namespace Designer.Dialog.Print
{
	partial class PrintSetupDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel tlp_main;
		private System.Windows.Forms.GroupBox gb_margins;
		private System.Windows.Forms.GroupBox gb_paper;
		private System.Windows.Forms.TableLayoutPanel tlp_page;
		private System.Windows.Forms.TableLayoutPanel tlp_margin;
		private System.Windows.Forms.Label lbl_marginbottom;
		private System.Windows.Forms.Label lbl_marginright;
		private System.Windows.Forms.Label lbl_margintop;
		private System.Windows.Forms.Label lbl_marginleft;
		private InputOnlyNumberTextBox tb_marginleft;
		private InputOnlyNumberTextBox tb_margintop;
		private InputOnlyNumberTextBox tb_marginright;
		private InputOnlyNumberTextBox tb_marginbottom;
		private CustomPrintPreviewControl ppc_preview;
		private System.Windows.Forms.RadioButton rb_metric;
		private System.Windows.Forms.RadioButton rb_inch;
		private System.Windows.Forms.Panel pnl_print;
		private System.Windows.Forms.Button btn_print;
		private System.Windows.Forms.GroupBox gb_color;
		private System.Windows.Forms.TableLayoutPanel tlp_color;
		private System.Windows.Forms.RadioButton rb_color;
		private System.Windows.Forms.RadioButton rb_grayscale;
		private System.Windows.Forms.GroupBox gb_zoom;
		private System.Windows.Forms.TableLayoutPanel tlp_zoom;
		private System.Windows.Forms.RadioButton rb_fit;
		private System.Windows.Forms.RadioButton rb_none;
		private System.Windows.Forms.RadioButton rb_landscape;
		private System.Windows.Forms.RadioButton rb_portrait;
		private System.Windows.Forms.TableLayoutPanel tlp_papersize;
		private System.Windows.Forms.ComboBox cmb_size;
		private System.Windows.Forms.Label lbl_size;
		private System.Windows.Forms.GroupBox gb_printer;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label lbl_printer;
		private System.Windows.Forms.ComboBox cmb_printer;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel pnl_marginUnit;
        private System.Windows.Forms.Button Close;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintSetupDialog));
			this.tlp_main = new System.Windows.Forms.TableLayoutPanel();
			this.ppc_preview = new CustomPrintPreviewControl();
			this.gb_zoom = new System.Windows.Forms.GroupBox();
			this.tlp_zoom = new System.Windows.Forms.TableLayoutPanel();
			this.rb_fit = new System.Windows.Forms.RadioButton();
			this.rb_none = new System.Windows.Forms.RadioButton();
			this.pnl_print = new System.Windows.Forms.Panel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.btn_print = new System.Windows.Forms.Button();
			this.gb_color = new System.Windows.Forms.GroupBox();
			this.tlp_color = new System.Windows.Forms.TableLayoutPanel();
			this.rb_grayscale = new System.Windows.Forms.RadioButton();
			this.rb_color = new System.Windows.Forms.RadioButton();
			this.gb_printer = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lbl_printer = new System.Windows.Forms.Label();
			this.cmb_printer = new System.Windows.Forms.ComboBox();
			this.gb_margins = new System.Windows.Forms.GroupBox();
			this.tlp_margin = new System.Windows.Forms.TableLayoutPanel();
			this.pnl_marginUnit = new System.Windows.Forms.TableLayoutPanel();
			this.rb_metric = new System.Windows.Forms.RadioButton();
			this.rb_inch = new System.Windows.Forms.RadioButton();
			this.tb_marginleft = new Designer.Widget.InputOnlyNumberTextBox();
			this.lbl_margintop = new System.Windows.Forms.Label();
			this.lbl_marginleft = new System.Windows.Forms.Label();
			this.tb_margintop = new Designer.Widget.InputOnlyNumberTextBox();
			this.lbl_marginbottom = new System.Windows.Forms.Label();
			this.tb_marginbottom = new Designer.Widget.InputOnlyNumberTextBox();
			this.lbl_marginright = new System.Windows.Forms.Label();
			this.tb_marginright = new Designer.Widget.InputOnlyNumberTextBox();
			this.gb_paper = new System.Windows.Forms.GroupBox();
			this.tlp_page = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.rb_landscape = new System.Windows.Forms.RadioButton();
			this.rb_portrait = new System.Windows.Forms.RadioButton();
			this.tlp_papersize = new System.Windows.Forms.TableLayoutPanel();
			this.cmb_size = new System.Windows.Forms.ComboBox();
			this.lbl_size = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.Close = new System.Windows.Forms.Button();
			this.tlp_main.SuspendLayout();
			this.gb_zoom.SuspendLayout();
			this.tlp_zoom.SuspendLayout();
			this.pnl_print.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.gb_color.SuspendLayout();
			this.tlp_color.SuspendLayout();
			this.gb_printer.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.gb_margins.SuspendLayout();
			this.tlp_margin.SuspendLayout();
			this.pnl_marginUnit.SuspendLayout();
			this.gb_paper.SuspendLayout();
			this.tlp_page.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.tlp_papersize.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlp_main
			// 
			this.tlp_main.AutoSize = true;
			this.tlp_main.ColumnCount = 3;
			this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 186F));
			this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 122F));
			this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlp_main.Controls.Add(this.ppc_preview, 2, 0);
			this.tlp_main.Controls.Add(this.gb_zoom, 0, 5);
			this.tlp_main.Controls.Add(this.pnl_print, 0, 0);
			this.tlp_main.Controls.Add(this.gb_color, 0, 4);
			this.tlp_main.Controls.Add(this.gb_printer, 0, 1);
			this.tlp_main.Controls.Add(this.gb_margins, 0, 3);
			this.tlp_main.Controls.Add(this.gb_paper, 0, 2);
			this.tlp_main.Controls.Add(this.flowLayoutPanel1, 2, 6);
			this.tlp_main.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_main.Location = new System.Drawing.Point(0, 0);
			this.tlp_main.Name = "tlp_main";
			this.tlp_main.Padding = new System.Windows.Forms.Padding(3);
			this.tlp_main.RowCount = 7;
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 48F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 76F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 140F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 146F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 101F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tlp_main.Size = new System.Drawing.Size(983, 661);
			this.tlp_main.TabIndex = 0;
			this.tlp_main.Paint += new System.Windows.Forms.PaintEventHandler(this.tlp_main_Paint);
			// 
			// ppc_preview
			// 
			this.ppc_preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ppc_preview.Location = new System.Drawing.Point(314, 6);
			this.ppc_preview.Name = "ppc_preview";
			this.tlp_main.SetRowSpan(this.ppc_preview, 6);
			this.ppc_preview.Size = new System.Drawing.Size(663, 605);
			this.ppc_preview.TabIndex = 15;
			this.ppc_preview.TabStop = false;
			// 
			// gb_zoom
			// 
			this.gb_zoom.Controls.Add(this.tlp_zoom);
			this.gb_zoom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gb_zoom.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_zoom.Location = new System.Drawing.Point(6, 517);
			this.gb_zoom.Name = "gb_zoom";
			this.gb_zoom.Padding = new System.Windows.Forms.Padding(7);
			this.gb_zoom.Size = new System.Drawing.Size(180, 94);
			this.gb_zoom.TabIndex = 13;
			this.gb_zoom.TabStop = false;
			this.gb_zoom.Text = "Print Zoom";
			// 
			// tlp_zoom
			// 
			this.tlp_zoom.ColumnCount = 1;
			this.tlp_zoom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlp_zoom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlp_zoom.Controls.Add(this.rb_fit, 0, 1);
			this.tlp_zoom.Controls.Add(this.rb_none, 0, 0);
			this.tlp_zoom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_zoom.Location = new System.Drawing.Point(7, 24);
			this.tlp_zoom.Margin = new System.Windows.Forms.Padding(0);
			this.tlp_zoom.Name = "tlp_zoom";
			this.tlp_zoom.RowCount = 2;
			this.tlp_zoom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlp_zoom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlp_zoom.Size = new System.Drawing.Size(166, 63);
			this.tlp_zoom.TabIndex = 6;
			// 
			// rb_fit
			// 
			this.rb_fit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_fit.AutoSize = true;
			this.rb_fit.Location = new System.Drawing.Point(3, 36);
			this.rb_fit.Name = "rb_fit";
			this.rb_fit.Size = new System.Drawing.Size(160, 21);
			this.rb_fit.TabIndex = 14;
			this.rb_fit.TabStop = true;
			this.rb_fit.Text = "&Fit to exactly 1 sheet";
			this.rb_fit.UseVisualStyleBackColor = true;
			// 
			// rb_none
			// 
			this.rb_none.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_none.AutoSize = true;
			this.rb_none.Location = new System.Drawing.Point(3, 5);
			this.rb_none.Name = "rb_none";
			this.rb_none.Size = new System.Drawing.Size(160, 21);
			this.rb_none.TabIndex = 13;
			this.rb_none.TabStop = true;
			this.rb_none.Text = "&None";
			this.rb_none.UseVisualStyleBackColor = true;
			// 
			// pnl_print
			// 
			this.tlp_main.SetColumnSpan(this.pnl_print, 2);
			this.pnl_print.Controls.Add(this.tableLayoutPanel2);
			this.pnl_print.Location = new System.Drawing.Point(6, 6);
			this.pnl_print.Name = "pnl_print";
			this.pnl_print.Size = new System.Drawing.Size(302, 42);
			this.pnl_print.TabIndex = 0;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.tableLayoutPanel2.Controls.Add(this.btn_print, 0, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(2);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(7);
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(302, 42);
			this.tableLayoutPanel2.TabIndex = 1;
			// 
			// btn_print
			// 
			this.btn_print.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_print.AutoSize = true;
			this.btn_print.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_print.Location = new System.Drawing.Point(7, 7);
			this.btn_print.Margin = new System.Windows.Forms.Padding(0);
			this.btn_print.Name = "btn_print";
			this.btn_print.Size = new System.Drawing.Size(88, 28);
			this.btn_print.TabIndex = 0;
			this.btn_print.Text = "&Print";
			this.btn_print.UseVisualStyleBackColor = true;
			// 
			// gb_color
			// 
			this.gb_color.Controls.Add(this.tlp_color);
			this.gb_color.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gb_color.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_color.Location = new System.Drawing.Point(6, 416);
			this.gb_color.Name = "gb_color";
			this.gb_color.Padding = new System.Windows.Forms.Padding(7);
			this.gb_color.Size = new System.Drawing.Size(180, 95);
			this.gb_color.TabIndex = 11;
			this.gb_color.TabStop = false;
			this.gb_color.Text = "Color";
			// 
			// tlp_color
			// 
			this.tlp_color.ColumnCount = 1;
			this.tlp_color.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlp_color.Controls.Add(this.rb_grayscale, 0, 1);
			this.tlp_color.Controls.Add(this.rb_color, 0, 0);
			this.tlp_color.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_color.Location = new System.Drawing.Point(7, 24);
			this.tlp_color.Margin = new System.Windows.Forms.Padding(0);
			this.tlp_color.Name = "tlp_color";
			this.tlp_color.RowCount = 2;
			this.tlp_color.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 51.80723F));
			this.tlp_color.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 48.19277F));
			this.tlp_color.Size = new System.Drawing.Size(166, 64);
			this.tlp_color.TabIndex = 5;
			// 
			// rb_grayscale
			// 
			this.rb_grayscale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_grayscale.AutoSize = true;
			this.rb_grayscale.Location = new System.Drawing.Point(3, 38);
			this.rb_grayscale.Name = "rb_grayscale";
			this.rb_grayscale.Size = new System.Drawing.Size(160, 21);
			this.rb_grayscale.TabIndex = 12;
			this.rb_grayscale.TabStop = true;
			this.rb_grayscale.Text = "&Gray Scale";
			this.rb_grayscale.UseVisualStyleBackColor = true;
			// 
			// rb_color
			// 
			this.rb_color.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_color.AutoSize = true;
			this.rb_color.Location = new System.Drawing.Point(3, 6);
			this.rb_color.Name = "rb_color";
			this.rb_color.Size = new System.Drawing.Size(160, 21);
			this.rb_color.TabIndex = 11;
			this.rb_color.TabStop = true;
			this.rb_color.Text = "Col&or";
			this.rb_color.UseVisualStyleBackColor = true;
			// 
			// gb_printer
			// 
			this.tlp_main.SetColumnSpan(this.gb_printer, 2);
			this.gb_printer.Controls.Add(this.tableLayoutPanel1);
			this.gb_printer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gb_printer.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_printer.Location = new System.Drawing.Point(6, 54);
			this.gb_printer.Name = "gb_printer";
			this.gb_printer.Padding = new System.Windows.Forms.Padding(7);
			this.gb_printer.Size = new System.Drawing.Size(302, 70);
			this.gb_printer.TabIndex = 1;
			this.gb_printer.TabStop = false;
			this.gb_printer.Text = "Printer";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
			this.tableLayoutPanel1.Controls.Add(this.lbl_printer, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.cmb_printer, 1, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(7, 24);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(288, 39);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// lbl_printer
			// 
			this.lbl_printer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_printer.AutoSize = true;
			this.lbl_printer.Location = new System.Drawing.Point(3, 0);
			this.lbl_printer.Name = "lbl_printer";
			this.lbl_printer.Size = new System.Drawing.Size(66, 39);
			this.lbl_printer.TabIndex = 0;
			this.lbl_printer.Text = "Nam&e:";
			this.lbl_printer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmb_printer
			// 
			this.cmb_printer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cmb_printer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmb_printer.FormattingEnabled = true;
			this.cmb_printer.Location = new System.Drawing.Point(72, 9);
			this.cmb_printer.Margin = new System.Windows.Forms.Padding(0);
			this.cmb_printer.Name = "cmb_printer";
			this.cmb_printer.Size = new System.Drawing.Size(216, 25);
			this.cmb_printer.Sorted = true;
			this.cmb_printer.TabIndex = 1;
			// 
			// gb_margins
			// 
			this.tlp_main.SetColumnSpan(this.gb_margins, 2);
			this.gb_margins.Controls.Add(this.tlp_margin);
			this.gb_margins.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gb_margins.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_margins.Location = new System.Drawing.Point(6, 270);
			this.gb_margins.Name = "gb_margins";
			this.gb_margins.Padding = new System.Windows.Forms.Padding(7);
			this.gb_margins.Size = new System.Drawing.Size(302, 140);
			this.gb_margins.TabIndex = 5;
			this.gb_margins.TabStop = false;
			this.gb_margins.Text = "Margins";
			// 
			// tlp_margin
			// 
			this.tlp_margin.ColumnCount = 4;
			this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.61111F));
			this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.77778F));
			this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20.37037F));
			this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.00926F));
			this.tlp_margin.Controls.Add(this.pnl_marginUnit, 0, 0);
			this.tlp_margin.Controls.Add(this.tb_marginleft, 3, 1);
			this.tlp_margin.Controls.Add(this.lbl_margintop, 0, 1);
			this.tlp_margin.Controls.Add(this.lbl_marginleft, 2, 1);
			this.tlp_margin.Controls.Add(this.tb_margintop, 1, 1);
			this.tlp_margin.Controls.Add(this.lbl_marginbottom, 0, 2);
			this.tlp_margin.Controls.Add(this.tb_marginbottom, 1, 2);
			this.tlp_margin.Controls.Add(this.lbl_marginright, 2, 2);
			this.tlp_margin.Controls.Add(this.tb_marginright, 3, 2);
			this.tlp_margin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_margin.Location = new System.Drawing.Point(7, 24);
			this.tlp_margin.Margin = new System.Windows.Forms.Padding(0);
			this.tlp_margin.Name = "tlp_margin";
			this.tlp_margin.RowCount = 3;
			this.tlp_margin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			this.tlp_margin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlp_margin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlp_margin.Size = new System.Drawing.Size(288, 109);
			this.tlp_margin.TabIndex = 4;
			// 
			// pnl_marginUnit
			// 
			this.pnl_marginUnit.ColumnCount = 3;
			this.tlp_margin.SetColumnSpan(this.pnl_marginUnit, 4);
			this.pnl_marginUnit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 46.90722F));
			this.pnl_marginUnit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 53.09278F));
			this.pnl_marginUnit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 172F));
			this.pnl_marginUnit.Controls.Add(this.rb_metric, 0, 0);
			this.pnl_marginUnit.Controls.Add(this.rb_inch, 1, 0);
			this.pnl_marginUnit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnl_marginUnit.Location = new System.Drawing.Point(0, 0);
			this.pnl_marginUnit.Margin = new System.Windows.Forms.Padding(0);
			this.pnl_marginUnit.Name = "pnl_marginUnit";
			this.pnl_marginUnit.RowCount = 1;
			this.pnl_marginUnit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.pnl_marginUnit.Size = new System.Drawing.Size(288, 38);
			this.pnl_marginUnit.TabIndex = 0;
			// 
			// rb_metric
			// 
			this.rb_metric.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_metric.AutoSize = true;
			this.rb_metric.Location = new System.Drawing.Point(3, 8);
			this.rb_metric.Name = "rb_metric";
			this.rb_metric.Size = new System.Drawing.Size(48, 21);
			this.rb_metric.TabIndex = 5;
			this.rb_metric.TabStop = true;
			this.rb_metric.Text = "&mm";
			this.rb_metric.UseVisualStyleBackColor = true;
			// 
			// rb_inch
			// 
			this.rb_inch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_inch.AutoSize = true;
			this.rb_inch.Location = new System.Drawing.Point(57, 8);
			this.rb_inch.Name = "rb_inch";
			this.rb_inch.Size = new System.Drawing.Size(55, 21);
			this.rb_inch.TabIndex = 6;
			this.rb_inch.TabStop = true;
			this.rb_inch.Text = "&Inch";
			this.rb_inch.UseVisualStyleBackColor = true;
			// 
			// tb_marginleft
			// 
			this.tb_marginleft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tb_marginleft.Location = new System.Drawing.Point(206, 43);
			this.tb_marginleft.Margin = new System.Windows.Forms.Padding(0);
			this.tb_marginleft.Name = "tb_marginleft";
			this.tb_marginleft.Size = new System.Drawing.Size(82, 24);
			this.tb_marginleft.TabIndex = 8;
			// 
			// lbl_margintop
			// 
			this.lbl_margintop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_margintop.AutoSize = true;
			this.lbl_margintop.Location = new System.Drawing.Point(5, 47);
			this.lbl_margintop.Margin = new System.Windows.Forms.Padding(5);
			this.lbl_margintop.Name = "lbl_margintop";
			this.lbl_margintop.Size = new System.Drawing.Size(58, 17);
			this.lbl_margintop.TabIndex = 8;
			this.lbl_margintop.Text = "&Top:";
			this.lbl_margintop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_marginleft
			// 
			this.lbl_marginleft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_marginleft.AutoSize = true;
			this.lbl_marginleft.Location = new System.Drawing.Point(153, 47);
			this.lbl_marginleft.Margin = new System.Windows.Forms.Padding(5);
			this.lbl_marginleft.Name = "lbl_marginleft";
			this.lbl_marginleft.Size = new System.Drawing.Size(48, 17);
			this.lbl_marginleft.TabIndex = 10;
			this.lbl_marginleft.Text = "&Left:";
			this.lbl_marginleft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tb_margintop
			// 
			this.tb_margintop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tb_margintop.Location = new System.Drawing.Point(68, 43);
			this.tb_margintop.Margin = new System.Windows.Forms.Padding(0);
			this.tb_margintop.Name = "tb_margintop";
			this.tb_margintop.Size = new System.Drawing.Size(80, 24);
			this.tb_margintop.TabIndex = 7;
			// 
			// lbl_marginbottom
			// 
			this.lbl_marginbottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_marginbottom.AutoSize = true;
			this.lbl_marginbottom.Location = new System.Drawing.Point(5, 82);
			this.lbl_marginbottom.Margin = new System.Windows.Forms.Padding(5);
			this.lbl_marginbottom.Name = "lbl_marginbottom";
			this.lbl_marginbottom.Size = new System.Drawing.Size(58, 17);
			this.lbl_marginbottom.TabIndex = 12;
			this.lbl_marginbottom.Text = "&Bottom:";
			this.lbl_marginbottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tb_marginbottom
			// 
			this.tb_marginbottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tb_marginbottom.Location = new System.Drawing.Point(68, 79);
			this.tb_marginbottom.Margin = new System.Windows.Forms.Padding(0);
			this.tb_marginbottom.Name = "tb_marginbottom";
			this.tb_marginbottom.Size = new System.Drawing.Size(80, 24);
			this.tb_marginbottom.TabIndex = 9;
			// 
			// lbl_marginright
			// 
			this.lbl_marginright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_marginright.AutoSize = true;
			this.lbl_marginright.Location = new System.Drawing.Point(153, 82);
			this.lbl_marginright.Margin = new System.Windows.Forms.Padding(5);
			this.lbl_marginright.Name = "lbl_marginright";
			this.lbl_marginright.Size = new System.Drawing.Size(48, 17);
			this.lbl_marginright.TabIndex = 14;
			this.lbl_marginright.Text = "&Right:";
			this.lbl_marginright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tb_marginright
			// 
			this.tb_marginright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tb_marginright.Location = new System.Drawing.Point(206, 79);
			this.tb_marginright.Margin = new System.Windows.Forms.Padding(0);
			this.tb_marginright.Name = "tb_marginright";
			this.tb_marginright.Size = new System.Drawing.Size(82, 24);
			this.tb_marginright.TabIndex = 10;
			// 
			// gb_paper
			// 
			this.tlp_main.SetColumnSpan(this.gb_paper, 2);
			this.gb_paper.Controls.Add(this.tlp_page);
			this.gb_paper.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gb_paper.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_paper.Location = new System.Drawing.Point(6, 130);
			this.gb_paper.Name = "gb_paper";
			this.gb_paper.Padding = new System.Windows.Forms.Padding(7);
			this.gb_paper.Size = new System.Drawing.Size(302, 134);
			this.gb_paper.TabIndex = 2;
			this.gb_paper.TabStop = false;
			this.gb_paper.Text = "Paper";
			// 
			// tlp_page
			// 
			this.tlp_page.ColumnCount = 1;
			this.tlp_page.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlp_page.Controls.Add(this.tableLayoutPanel3, 0, 1);
			this.tlp_page.Controls.Add(this.tlp_papersize, 0, 0);
			this.tlp_page.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_page.Location = new System.Drawing.Point(7, 24);
			this.tlp_page.Margin = new System.Windows.Forms.Padding(0);
			this.tlp_page.Name = "tlp_page";
			this.tlp_page.RowCount = 2;
			this.tlp_page.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlp_page.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlp_page.Size = new System.Drawing.Size(288, 103);
			this.tlp_page.TabIndex = 0;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.ColumnCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.Controls.Add(this.rb_landscape, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.rb_portrait, 0, 0);
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 28);
			this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 2;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 52.04082F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 47.95918F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(288, 80);
			this.tableLayoutPanel3.TabIndex = 6;
			// 
			// rb_landscape
			// 
			this.rb_landscape.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_landscape.AutoSize = true;
			this.rb_landscape.Location = new System.Drawing.Point(3, 50);
			this.rb_landscape.Name = "rb_landscape";
			this.rb_landscape.Size = new System.Drawing.Size(282, 21);
			this.rb_landscape.TabIndex = 4;
			this.rb_landscape.TabStop = true;
			this.rb_landscape.Text = "Land&scape";
			this.rb_landscape.UseVisualStyleBackColor = true;
			// 
			// rb_portrait
			// 
			this.rb_portrait.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.rb_portrait.AutoSize = true;
			this.rb_portrait.Location = new System.Drawing.Point(3, 10);
			this.rb_portrait.Name = "rb_portrait";
			this.rb_portrait.Size = new System.Drawing.Size(282, 21);
			this.rb_portrait.TabIndex = 3;
			this.rb_portrait.TabStop = true;
			this.rb_portrait.Text = "Portr&ait";
			this.rb_portrait.UseVisualStyleBackColor = true;
			// 
			// tlp_papersize
			// 
			this.tlp_papersize.ColumnCount = 2;
			this.tlp_papersize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tlp_papersize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
			this.tlp_papersize.Controls.Add(this.cmb_size, 1, 0);
			this.tlp_papersize.Controls.Add(this.lbl_size, 0, 0);
			this.tlp_papersize.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_papersize.Location = new System.Drawing.Point(0, 0);
			this.tlp_papersize.Margin = new System.Windows.Forms.Padding(0);
			this.tlp_papersize.Name = "tlp_papersize";
			this.tlp_papersize.RowCount = 1;
			this.tlp_papersize.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlp_papersize.Size = new System.Drawing.Size(288, 28);
			this.tlp_papersize.TabIndex = 1;
			// 
			// cmb_size
			// 
			this.cmb_size.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cmb_size.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmb_size.FormattingEnabled = true;
			this.cmb_size.Location = new System.Drawing.Point(72, 4);
			this.cmb_size.Margin = new System.Windows.Forms.Padding(0);
			this.cmb_size.Name = "cmb_size";
			this.cmb_size.Size = new System.Drawing.Size(216, 25);
			this.cmb_size.Sorted = true;
			this.cmb_size.TabIndex = 2;
			// 
			// lbl_size
			// 
			this.lbl_size.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_size.AutoSize = true;
			this.lbl_size.Location = new System.Drawing.Point(3, 5);
			this.lbl_size.Name = "lbl_size";
			this.lbl_size.Size = new System.Drawing.Size(66, 17);
			this.lbl_size.TabIndex = 2;
			this.lbl_size.Text = "Si&ze:";
			this.lbl_size.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.Close);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Font = new System.Drawing.Font("Noto Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.flowLayoutPanel1.Location = new System.Drawing.Point(314, 617);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(663, 38);
			this.flowLayoutPanel1.TabIndex = 17;
			// 
			// Close
			// 
			this.Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.Close.AutoSize = true;
			this.Close.Location = new System.Drawing.Point(549, 3);
			this.Close.Name = "Close";
			this.Close.Size = new System.Drawing.Size(111, 29);
			this.Close.TabIndex = 16;
			this.Close.Text = "Close";
			this.Close.UseVisualStyleBackColor = true;
			this.Close.Click += new System.EventHandler(this.btn_close_click);
			// 
			// PrintSetupDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(983, 661);
			this.Controls.Add(this.tlp_main);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PrintSetupDialog";
			this.Text = "Print";
			this.tlp_main.ResumeLayout(false);
			this.gb_zoom.ResumeLayout(false);
			this.tlp_zoom.ResumeLayout(false);
			this.tlp_zoom.PerformLayout();
			this.pnl_print.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.gb_color.ResumeLayout(false);
			this.tlp_color.ResumeLayout(false);
			this.tlp_color.PerformLayout();
			this.gb_printer.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.gb_margins.ResumeLayout(false);
			this.tlp_margin.ResumeLayout(false);
			this.tlp_margin.PerformLayout();
			this.pnl_marginUnit.ResumeLayout(false);
			this.pnl_marginUnit.PerformLayout();
			this.gb_paper.ResumeLayout(false);
			this.tlp_page.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.tlp_papersize.ResumeLayout(false);
			this.tlp_papersize.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
