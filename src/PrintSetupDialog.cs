/*
 * Shows a print setup form around a caller's PrintDocument, with a live preview and controls for
 * printer, paper size, orientation, color, margins and fit mode. The constructor builds the layout
 * and then calls InitializeControls. That fills the printer and paper lists, hands the document to
 * the preview, calls UpdateControls to copy the document's settings into the controls, and only
 * then attaches the event handlers. Each handler writes straight into
 * ppc_preview.Document.DefaultPageSettings and redraws the preview. Margins are kept in hundredths
 * of an inch and shown in millimeters or inches. The window's size, position and state are saved
 * to the global database's PrintInfo.
 */
using Designer.Common;
using Designer.Memory;
using Designer.Properties;
using Designer.Widget;
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

/// <summary>
/// Preview control with optimized double buffering turned on, so page redraws after each setting
/// change paint off-screen first.
/// </summary>
class CustomPrintPreviewControl : PrintPreviewControl
{
    public CustomPrintPreviewControl()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }
}
namespace Designer
{
    public class PrintSetupDialog : Form
    {
        /// <summary>
        /// Converts between millimeters and inches in the margin display and parsing.
        /// </summary>
        private const float MM_PER_INCH = 25.4f;
        /// <summary>
        /// PrintDocument margins are in hundredths of an inch, so 100 units make one inch; a stored
        /// margin of 100 shows as "1" in inch mode.
        /// </summary>
        private const float MARGINS_PER_INCH = 100f;
        /// <summary>
        /// Job name given to the document just before it is printed.
        /// </summary>
        private const string DOC_DEFAULT_NAME = "Untitled";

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
        private System.Windows.Forms.Panel pnl_marginUnit;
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
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;

        public bool AutoFit { get { return rb_fit.Checked; } }

        /// <summary>
        /// The preview's document, which InitializeControls sets to the PrintDocument passed to the
        /// constructor, so every change made in this dialog lands on the caller's object.
        /// </summary>
        public PrintDocument Document
        {
            get
            {
                return ppc_preview.Document;
            }
        }

        /// <summary>
        /// Read on every display and parse call, so flipping the unit radio changes how existing
        /// margin text is interpreted from then on.
        /// </summary>
        public Sheet.PAPER_UNIT Unit
        {
            get
            {
                return rb_inch.Checked ? Sheet.PAPER_UNIT.Inch : Sheet.PAPER_UNIT.Millimeter;
            }
        }
        public PrintSetupDialog(PrintDocument printDocument)
        {
            InitializeComponent();
            // With a null document the form keeps only its layout: no lists are filled, no
            // handlers are attached and the saved window state is not applied.
            if (null == printDocument)
                return;
            InitializeControls(printDocument);
            // Restores the last saved window state and size when the global database is available.
            var gdb = GlobalDatabaseInstance.instance();
            if (gdb != null)
            {
                this.WindowState = gdb.PrintInfo.WindowState;
                this.Size = gdb.PrintInfo.WindowSize;
            }
            return;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the form; returning true marks the key as handled so the focused
            // control does not also process it.
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            var gdb = GlobalDatabaseInstance.instance();

            // Each move is written to PrintInfo, comparing first so unchanged values are not
            // written again.
            if (null != gdb)
            {
                if (gdb.PrintInfo.WindowPosition != this.Location)
                    gdb.PrintInfo.WindowPosition = this.Location;
                if (gdb.PrintInfo.WindowState != this.WindowState)
                    gdb.PrintInfo.WindowState = this.WindowState;
            }
            return;
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            var gdb = GlobalDatabaseInstance.instance();
            if (null != gdb)
            {
                // Size is saved only while the window is normal and visible, so maximized,
                // minimized or not-yet-shown sizes do not replace the stored normal size.
                if (gdb.PrintInfo.WindowSize != this.Size && this.WindowState == FormWindowState.Normal && this.Visible)
                    gdb.PrintInfo.WindowSize = this.Size;
            }
            return;
        }
        private void btn_print_Click(object sender, EventArgs e)
        {
            // The system print dialog edits the same document the preview shows, so printer
            // choices made there carry into the print.
            using (PrintDialog printDialog = new PrintDialog())
            {
                printDialog.Document = ppc_preview.Document;
                if (DialogResult.OK == printDialog.ShowDialog())
                {
                    // StandardPrintController prints without the default progress dialog.
                    printDialog.Document.PrintController = new StandardPrintController();
                    printDialog.Document.DocumentName = DOC_DEFAULT_NAME;

                    // A paper size with no width or no height is replaced with the first size the
                    // printer lists before printing.
                    if (0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Width
                        || 0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Height)
                    {
                        ppc_preview.Document.DefaultPageSettings.PaperSize
                            = ppc_preview.Document.DefaultPageSettings.PrinterSettings.PaperSizes[0];
                    }
                    // A print failure is shown in a message box; the form closes after the attempt
                    // whether or not it succeeded.
                    try
                    {
                        printDialog.Document.Print();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    Close();
                }
            }
        }

        /// <summary>
        /// Changing PrinterName makes PrinterSettings report the new printer's paper sizes. The
        /// size list is rebuilt from them with the same positive-size filter as InitializeControls.
        /// UpdateControls then runs with update true, so it reselects entries and margins but keeps
        /// the user's current fit and unit choices.
        /// </summary>
        private void cmb_printer_SelectedValueChanged(object sender, EventArgs e)
        {
            var comboBox = cmb_printer.SelectedItem.ToString();
            if (this.ppc_preview.Document.DefaultPageSettings.PrinterSettings.PrinterName != comboBox)
            {
                var oldPaperSize = this.ppc_preview.Document.DefaultPageSettings.PaperSize;
                ppc_preview.Document.DefaultPageSettings.PrinterSettings.PrinterName = comboBox;
                cmb_size.Items.Clear();
                foreach (PaperSize p in this.ppc_preview.Document.DefaultPageSettings.PrinterSettings.PaperSizes)
                {
                    if (0 < p.Width && 0 < p.Height)
                        this.cmb_size.Items.Add(p);
                }

                UpdateControls(Document, update: true);
            }
        }

        /// <summary>
        /// Applies the chosen entry as the document's paper size. Because the list holds only sizes
        /// with positive width and height, the print button normally ends up enabled here.
        /// </summary>
        private void cmb_papersize_SelectedValueChanged(object sender, EventArgs e)
        {
            var comboBox = cmb_size.SelectedItem as PaperSize;

            if (this.ppc_preview.Document.DefaultPageSettings.PaperSize != comboBox)
            {
                this.ppc_preview.Document.DefaultPageSettings.PaperSize = comboBox;
                this.ppc_preview.InvalidatePreview();
                if (0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Width
                        && 0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Height)
                {
                    btn_print.Enabled = false;
                }
                else
                {
                    btn_print.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Rotates the margins so each one stays on the same physical edge of the paper. Going to
        /// landscape with L=10, R=20, T=30, B=40 gives L=40, R=30, T=10, B=20, and the portrait
        /// branch maps those back to the originals. The text handlers are detached during the swap
        /// so each assignment is not checked against a half-swapped opposite margin and written
        /// back. A new Margins object replaces the old one, whose values were captured first.
        /// </summary>
        private void rb_landscape_CheckedChanged(object sender, EventArgs e)
        {
            ppc_preview.Document.DefaultPageSettings.Landscape = rb_landscape.Checked;

            #region 페이지 방향 변경에따른 여백 변경
            tb_marginleft.TextChanged -= tb_marginleft_TextChanged;
            tb_marginright.TextChanged -= tb_marginright_TextChanged;
            tb_margintop.TextChanged -= tb_margintop_TextChanged;
            tb_marginbottom.TextChanged -= tb_marginbottom_TextChanged;
            string leftText = this.tb_marginleft.Text;
            string rightText = this.tb_marginright.Text;
            string topText = this.tb_margintop.Text;
            string bottomText = this.tb_marginbottom.Text;
            var margins = ppc_preview.Document.DefaultPageSettings.Margins;
            if (rb_landscape.Checked)
            {
                tb_marginleft.Text = bottomText;
                tb_marginright.Text = topText;
                tb_margintop.Text = leftText;
                tb_marginbottom.Text = rightText;
                ppc_preview.Document.DefaultPageSettings.Margins = new Margins(margins.Bottom, margins.Top, margins.Left, margins.Right);
            }
            else
            {

                tb_marginleft.Text = topText;
                tb_marginright.Text = bottomText;
                tb_margintop.Text = rightText;
                tb_marginbottom.Text = leftText;
                ppc_preview.Document.DefaultPageSettings.Margins = new Margins(margins.Top, margins.Bottom, margins.Right, margins.Left);
            }
            tb_marginleft.TextChanged += tb_marginleft_TextChanged;
            tb_marginright.TextChanged += tb_marginright_TextChanged;
            tb_margintop.TextChanged += tb_margintop_TextChanged;
            tb_marginbottom.TextChanged += tb_marginbottom_TextChanged;

            this.ppc_preview.InvalidatePreview();
            #endregion
        }

        /// <summary>
        /// The color flag goes straight to the document and the preview is redrawn to show it.
        /// </summary>
        private void rb_color_CheckedChanged(object sender, EventArgs e)
        {
            ppc_preview.Document.DefaultPageSettings.Color = rb_color.Checked;
            this.ppc_preview.InvalidatePreview();
        }

        /// <summary>
        /// Parses the box into hundredths and checks it against the opposite margin and the paper
        /// width. The document changes only when the check passes. Example: paper width 850, right
        /// margin 100; typing "8" in inch mode gives 800, and 800+100 ≥ 850, so the text is undone
        /// and the left margin is kept.
        /// </summary>
        private void tb_marginleft_TextChanged(object sender, EventArgs e)
        {
            var margin = ppc_preview.Document.DefaultPageSettings.Margins.Left;
            bool res = GetMargin(ref margin, tb_marginleft, Document.DefaultPageSettings.Margins.Right, Document.DefaultPageSettings.PaperSize.Width);
            if (res)
            {
                ppc_preview.Document.DefaultPageSettings.Margins.Left = margin;
                this.ppc_preview.InvalidatePreview();
            }
        }
        private void tb_marginright_TextChanged(object sender, EventArgs e)
        {
            var margin = ppc_preview.Document.DefaultPageSettings.Margins.Right;
            bool res = GetMargin(ref margin, tb_marginright, Document.DefaultPageSettings.Margins.Left, Document.DefaultPageSettings.PaperSize.Width);
            if (res)
            {
                ppc_preview.Document.DefaultPageSettings.Margins.Right = margin;
                this.ppc_preview.InvalidatePreview();
            }
        }
        /// <summary>
        /// Vertical margins are checked against the paper height rather than its width.
        /// </summary>
        private void tb_margintop_TextChanged(object sender, EventArgs e)
        {
            var margin = ppc_preview.Document.DefaultPageSettings.Margins.Top;
            bool res = GetMargin(ref margin, tb_margintop, Document.DefaultPageSettings.Margins.Bottom, Document.DefaultPageSettings.PaperSize.Height);
            if (res)
            {
                ppc_preview.Document.DefaultPageSettings.Margins.Top = margin;
                this.ppc_preview.InvalidatePreview();
            }
        }
        private void tb_marginbottom_TextChanged(object sender, EventArgs e)
        {
            var margin = ppc_preview.Document.DefaultPageSettings.Margins.Bottom;
            bool res = GetMargin(ref margin, tb_marginbottom, Document.DefaultPageSettings.Margins.Top, Document.DefaultPageSettings.PaperSize.Height);
            if (res)
            {
                ppc_preview.Document.DefaultPageSettings.Margins.Bottom = margin;
                this.ppc_preview.InvalidatePreview();
            }
        }

        /// <summary>
        /// Redisplays all four stored margins in the newly chosen unit. Toggling either radio in
        /// the panel changes rb_metric.Checked, so this fires in both directions. Each new text
        /// re-enters the margin handlers, which parse it back: 33 → "8.38" mm → 8.38/25.4×100+0.5 =
        /// 33.49 → 33, so the stored value survives.
        /// </summary>
        private void rb_marginMetric_CheckedChanged(object sender, EventArgs e)
        {
            tb_marginleft.Text = DisplayMarginInchOrMetric(Document.DefaultPageSettings.Margins.Left);
            tb_margintop.Text = DisplayMarginInchOrMetric(Document.DefaultPageSettings.Margins.Top);
            tb_marginright.Text = DisplayMarginInchOrMetric(Document.DefaultPageSettings.Margins.Right);
            tb_marginbottom.Text = DisplayMarginInchOrMetric(Document.DefaultPageSettings.Margins.Bottom);
        }

        /// <summary>
        /// Fit mode changes nothing in the document; it is exposed through AutoFit, and here only
        /// the preview is redrawn.
        /// </summary>
        private void cb_autoFit_CheckedChanged(object sender, EventArgs e)
        {
            this.ppc_preview.InvalidatePreview();
        }

        private void tb_lostfocus(object sender, EventArgs e)
        {
            if (sender is TextBox)
            {
                var tbox = sender as TextBox;
                // Empty text fails ConvertMarginText, so the document margin never changed; Undo
                // puts the previous text back when the box loses focus.
                if ("" == tbox.Text)
                    tbox.Undo();
            }
        }
        private bool InitializeControls(PrintDocument printDocument)
        {
            this.rb_fit.Text = Resources.PRINT_FIT;
            this.rb_none.Text = Resources.PRINT_NONE;

            if (null == printDocument)
                return (false);

            // Printer entries are the installed printer name strings, which UpdateControls later
            // compares with the document's PrinterName.
            foreach (var printer in PrinterSettings.InstalledPrinters)
            {
                this.cmb_printer.Items.Add(printer);
            }
            // Sizes with a non-positive width or height are left out of the list.
            foreach (PaperSize p in printDocument.PrinterSettings.PaperSizes)
            {
                if (0 < p.Width && 0 < p.Height)
                    this.cmb_size.Items.Add(p);
            }
            // Shows each PaperSize by its PaperName, using a property name taken from the lambda.
            this.cmb_size.DisplayMember = Designer.Utility.GetPropName(() => printDocument.DefaultPageSettings.PaperSize.PaperName);
            if (0 >= cmb_size.Items.Count)
                this.cmb_size.Enabled = false;
            // Assigned before UpdateControls because its paper fallback reads
            // ppc_preview.Document, and every handler works through it too.
            ppc_preview.Document = printDocument;

            UpdateControls(printDocument);

            // Handlers are attached only after the first UpdateControls, so its checking of radios
            // and filling of text boxes does not re-enter them.
            btn_print.Click += new EventHandler(btn_print_Click);
            cmb_printer.SelectedValueChanged += new EventHandler(cmb_printer_SelectedValueChanged);
            cmb_size.SelectedValueChanged += new EventHandler(cmb_papersize_SelectedValueChanged);
            rb_landscape.CheckedChanged += new EventHandler(rb_landscape_CheckedChanged);
            this.rb_color.CheckedChanged += new EventHandler(rb_color_CheckedChanged);
            this.rb_metric.CheckedChanged += new EventHandler(rb_marginMetric_CheckedChanged);
            tb_marginleft.TextChanged += new EventHandler(tb_marginleft_TextChanged);
            tb_marginright.TextChanged += new EventHandler(tb_marginright_TextChanged);
            tb_margintop.TextChanged += new EventHandler(tb_margintop_TextChanged);
            tb_marginbottom.TextChanged += new EventHandler(tb_marginbottom_TextChanged);
            tb_marginleft.LostFocus += new EventHandler(tb_lostfocus);
            tb_marginright.LostFocus += new EventHandler(tb_lostfocus);
            tb_margintop.LostFocus += new EventHandler(tb_lostfocus);
            tb_marginbottom.LostFocus += new EventHandler(tb_lostfocus);
            this.rb_fit.CheckedChanged += new EventHandler(cb_autoFit_CheckedChanged);
            return true;
        }
        /// <summary>
        /// Copies the document's settings into the controls: the printer entry whose name matches
        /// and the paper entry with the same PaperName. If no paper matches, it falls back to the
        /// name of the printer's own default paper. Fit and unit come from the global Sheet only on
        /// the first call (update false); later calls keep what the user picked. Then the margin
        /// boxes are refilled, the preview is redrawn and the print button is enabled.
        /// </summary>
        private bool UpdateControls(PrintDocument printDocument, bool update = false)
        {
            var gdb = GlobalDatabaseInstance.instance();
            foreach (var printer in this.cmb_printer.Items)
            {
                // A non-string item compares as null and never matches a printer name.
                if (printDocument.DefaultPageSettings.PrinterSettings.PrinterName == printer as String)
                {
                    cmb_printer.SelectedItem = printer;
                    break;
                }
            }

            foreach (var paperSize in this.cmb_size.Items)
            {
                if (paperSize is PaperSize)
                {
                    var papersize = paperSize as PaperSize;
                    if (printDocument.DefaultPageSettings.PaperSize.PaperName == papersize.PaperName)
                    {
                        cmb_size.SelectedItem = papersize;
                        break;
                    }
                }
            }
            //프린터 변경시 용지 사이즈 초기화 문제 발생
            if (null == cmb_size.SelectedItem)
            {
                var keepPapersize = ppc_preview.Document.DefaultPageSettings.PrinterSettings.DefaultPageSettings.PaperSize;
                foreach(PaperSize p in cmb_size.Items)
                {
                    if (p.PaperName == keepPapersize.PaperName)
                    {
                        cmb_size.SelectedItem = p;
                        break;
                    }
                }
            }
            // Checking one radio of a pair unchecks the other, so one assignment sets both.
            if (printDocument.DefaultPageSettings.Landscape)
                rb_landscape.Checked = true;
            else
                rb_portrait.Checked = true;


            if (printDocument.DefaultPageSettings.Color)
                rb_color.Checked = true;
            else
                rb_grayscale.Checked = true;

            if (false == update)
            {
                if (false == gdb.Sheet.PaperFit)
                    rb_none.Checked = true;
                else
                    rb_fit.Checked = true;
            }

            if (!update)
            {
                if (Sheet.PAPER_UNIT.Inch == gdb.Sheet.PaperMarginUnit)
                {
                    rb_inch.Checked = true;
                }
                else
                {
                    rb_metric.Checked = true;
                }
            }


            // Unit radios are already set above, so these texts come out in the restored unit.
            this.tb_marginleft.Text = this.DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Left);
            this.tb_margintop.Text = this.DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Top);
            this.tb_marginright.Text = this.DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Right);
            this.tb_marginbottom.Text = this.DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Bottom);
            this.ppc_preview.InvalidatePreview();

            if (0 >= printDocument.DefaultPageSettings.PaperSize.Width
                    && 0 >= printDocument.DefaultPageSettings.PaperSize.Height)
            {
                btn_print.Enabled = false;
            }
            else
            {
                btn_print.Enabled = true;
            }
            return true;
        }
        /// <summary>
        /// Formats a stored margin in hundredths of an inch for display. In inch mode 150 becomes
        /// "1.5". In millimeter mode 150 → 38.1 → "38.1", rounded to two decimals with midpoints
        /// away from zero. Unit only yields Inch or Millimeter, so one case always sets the result.
        /// </summary>
        private string DisplayMarginInchOrMetric(int marginInch)
        {
            string dispMargin = null;
            switch(this.Unit)
            {
                case Sheet.PAPER_UNIT.Inch:
                    dispMargin = (marginInch/MARGINS_PER_INCH).ToString();
                break;

                case Sheet.PAPER_UNIT.Millimeter:
                    dispMargin = Math.Round(InchToMetric(marginInch), 2, MidpointRounding.AwayFromZero).ToString();
                break;
            }
            return dispMargin;
        }

        /// <summary>
        /// Parses margin text in the current unit into hundredths of an inch, adding 0.5 before
        /// truncating to round to the nearest unit. Example: "10" mm → 10/25.4×100 = 39.37 → 39.87
        /// → 39, and "0.256" inch → 25.6 → 26.1 → 26. Non-numeric or negative text returns false
        /// and leaves ret unchanged.
        /// </summary>
        private bool ConvertMarginText(string val, ref int ret)
        {
            float margin = 0f;
            if(false == float.TryParse(val, out margin)) //양수/실수 체크
                return false;
            else if (0 > margin) //양수
                return false;
            
            switch(Unit)
            {
                case Sheet.PAPER_UNIT.Inch:
                    ret = (int)((margin * MARGINS_PER_INCH) + 0.5f);
                break;

                case Sheet.PAPER_UNIT.Millimeter:
                    ret = (int)(((margin / MM_PER_INCH) * MARGINS_PER_INCH) + 0.5f);
                break;

                default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hundredths of an inch to millimeters: 100 → 25.4.
        /// </summary>
        private float InchToMetric(int marginInch)
        {
            return (float)(marginInch * MM_PER_INCH / MARGINS_PER_INCH);
        }

        /// <summary>
        /// Millimeters to hundredths of an inch, with the same rounding as ConvertMarginText: 25.4
        /// → 100.
        /// </summary>
        private int MetricToInch(float marginMetric)
        {
            return (int)(((marginMetric / MM_PER_INCH) * MARGINS_PER_INCH) + 0.5f);
        }

        /// <summary>
        /// Returns true only when the text parses and, together with the opposite margin, stays
        /// strictly below the paper dimension. On an overlong value Undo reverts the text, which
        /// raises TextChanged again with the earlier text. Unparsable or empty text returns false
        /// without touching the box, so it can stay empty while the user types. margin may already
        /// hold the new value when false is returned, but callers discard it then.
        /// </summary>
        private bool GetMargin(ref int margin, TextBox edited, int pairMargin, int papersize)
        {
            if (null == edited)
                return false;
            bool res = true;
            if (ConvertMarginText(edited.Text, ref margin))
            {
                var marginSum = margin + pairMargin;
                if (marginSum >= papersize)
                {
                    edited.Undo();
                    res = false;
                }
            }else //공백이나 잘못된 문자 입렵시
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Disposes the designer components, detaches the handlers that InitializeControls
        /// attached, then runs the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();

            btn_print.Click -= new EventHandler(btn_print_Click);
            cmb_size.SelectedValueChanged -= new EventHandler(cmb_papersize_SelectedValueChanged);
            rb_landscape.CheckedChanged -= new EventHandler(rb_landscape_CheckedChanged);
            this.rb_color.CheckedChanged -= new EventHandler(rb_color_CheckedChanged);
            this.rb_metric.CheckedChanged -= new EventHandler(rb_marginMetric_CheckedChanged);
            tb_marginleft.TextChanged -= new EventHandler(tb_marginleft_TextChanged);
            tb_marginright.TextChanged -= new EventHandler(tb_marginright_TextChanged);
            tb_margintop.TextChanged -= new EventHandler(tb_margintop_TextChanged);
            tb_marginbottom.TextChanged -= new EventHandler(tb_marginbottom_TextChanged);
            tb_marginleft.LostFocus -= new EventHandler(tb_lostfocus);
            tb_marginright.LostFocus -= new EventHandler(tb_lostfocus);
            tb_margintop.LostFocus -= new EventHandler(tb_lostfocus);
            tb_marginbottom.LostFocus -= new EventHandler(tb_lostfocus);
            this.rb_fit.CheckedChanged -= new EventHandler(cb_autoFit_CheckedChanged);

            base.Dispose(disposing);
            return;
        }

        /// <summary>
        /// Builds the layout in a three-column table. The first two columns stack the print button,
        /// printer, paper, margin, color and zoom groups row by row. The third column holds the
        /// preview, spanning every row and filling the remaining width. Both combo boxes are
        /// drop-down lists sorted alphabetically, and the form scales by DPI.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintSetupDialog));
            this.tlp_main = new System.Windows.Forms.TableLayoutPanel();
            this.ppc_preview = new CustomPrintPreviewControl();
            this.pnl_print = new System.Windows.Forms.Panel();
            this.btn_print = new System.Windows.Forms.Button();
            this.gb_zoom = new System.Windows.Forms.GroupBox();
            this.tlp_zoom = new System.Windows.Forms.TableLayoutPanel();
            this.rb_fit = new System.Windows.Forms.RadioButton();
            this.rb_none = new System.Windows.Forms.RadioButton();
            this.gb_color = new System.Windows.Forms.GroupBox();
            this.tlp_color = new System.Windows.Forms.TableLayoutPanel();
            this.rb_grayscale = new System.Windows.Forms.RadioButton();
            this.rb_color = new System.Windows.Forms.RadioButton();
            this.gb_margins = new System.Windows.Forms.GroupBox();
            this.tlp_margin = new System.Windows.Forms.TableLayoutPanel();
            this.pnl_marginUnit = new System.Windows.Forms.Panel();
            this.rb_metric = new System.Windows.Forms.RadioButton();
            this.rb_inch = new System.Windows.Forms.RadioButton();
            this.tb_marginleft = new InputOnlyNumberTextBox();
            this.lbl_margintop = new System.Windows.Forms.Label();
            this.lbl_marginleft = new System.Windows.Forms.Label();
            this.tb_margintop = new InputOnlyNumberTextBox();
            this.lbl_marginbottom = new System.Windows.Forms.Label();
            this.tb_marginbottom = new InputOnlyNumberTextBox();
            this.lbl_marginright = new System.Windows.Forms.Label();
            this.tb_marginright = new InputOnlyNumberTextBox();
            this.gb_printer = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.cmb_printer = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.lbl_printer = new System.Windows.Forms.Label();
            this.gb_paper = new System.Windows.Forms.GroupBox();
            this.tlp_page = new System.Windows.Forms.TableLayoutPanel();
            this.tlp_papersize = new System.Windows.Forms.TableLayoutPanel();
            this.cmb_size = new System.Windows.Forms.ComboBox();
            this.lbl_size = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.rb_portrait = new System.Windows.Forms.RadioButton();
            this.rb_landscape = new System.Windows.Forms.RadioButton();
            this.tlp_main.SuspendLayout();
            this.pnl_print.SuspendLayout();
            this.gb_zoom.SuspendLayout();
            this.tlp_zoom.SuspendLayout();
            this.gb_color.SuspendLayout();
            this.tlp_color.SuspendLayout();
            this.gb_margins.SuspendLayout();
            this.tlp_margin.SuspendLayout();
            this.pnl_marginUnit.SuspendLayout();
            this.gb_printer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.gb_paper.SuspendLayout();
            this.tlp_page.SuspendLayout();
            this.tlp_papersize.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlp_main
            // 
            this.tlp_main.AutoSize = true;
            this.tlp_main.ColumnCount = 3;
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 151F));
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_main.Controls.Add(this.ppc_preview, 2, 0);
            this.tlp_main.Controls.Add(this.pnl_print, 0, 0);
            this.tlp_main.Controls.Add(this.gb_zoom, 0, 5);
            this.tlp_main.Controls.Add(this.gb_color, 0, 4);
            this.tlp_main.Controls.Add(this.gb_margins, 0, 3);
            this.tlp_main.Controls.Add(this.gb_printer, 0, 1);
            this.tlp_main.Controls.Add(this.gb_paper, 0, 2);
            this.tlp_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_main.Location = new System.Drawing.Point(0, 0);
            this.tlp_main.Name = "tlp_main";
            this.tlp_main.RowCount = 6;
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlp_main.Size = new System.Drawing.Size(744, 497);
            this.tlp_main.TabIndex = 0;
            // 
            // ppc_preview
            // 
            this.ppc_preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ppc_preview.Location = new System.Drawing.Point(304, 3);
            this.ppc_preview.Name = "ppc_preview";
            this.tlp_main.SetRowSpan(this.ppc_preview, 6);
            this.ppc_preview.Size = new System.Drawing.Size(437, 491);
            this.ppc_preview.TabIndex = 15;
            this.ppc_preview.TabStop = false;
            // 
            // pnl_print
            // 
            this.tlp_main.SetColumnSpan(this.pnl_print, 2);
            this.pnl_print.Controls.Add(this.btn_print);
            this.pnl_print.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_print.Location = new System.Drawing.Point(3, 3);
            this.pnl_print.Name = "pnl_print";
            this.pnl_print.Size = new System.Drawing.Size(295, 44);
            this.pnl_print.TabIndex = 0;
            // 
            // btn_print
            // 
            this.btn_print.Location = new System.Drawing.Point(15, 9);
            this.btn_print.Name = "btn_print";
            this.btn_print.Size = new System.Drawing.Size(75, 23);
            this.btn_print.TabIndex = 0;
            this.btn_print.Text = "&Print";
            this.btn_print.UseVisualStyleBackColor = true;
            // 
            // gb_zoom
            // 
            this.tlp_main.SetColumnSpan(this.gb_zoom, 2);
            this.gb_zoom.Controls.Add(this.tlp_zoom);
            this.gb_zoom.Location = new System.Drawing.Point(3, 403);
            this.gb_zoom.Name = "gb_zoom";
            this.gb_zoom.Size = new System.Drawing.Size(294, 74);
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
            this.tlp_zoom.Location = new System.Drawing.Point(3, 15);
            this.tlp_zoom.Name = "tlp_zoom";
            this.tlp_zoom.RowCount = 2;
            this.tlp_zoom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_zoom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_zoom.Size = new System.Drawing.Size(288, 56);
            this.tlp_zoom.TabIndex = 6;
            // 
            // rb_fit
            // 
            this.rb_fit.AutoSize = true;
            this.rb_fit.Location = new System.Drawing.Point(3, 31);
            this.rb_fit.Name = "rb_fit";
            this.rb_fit.Size = new System.Drawing.Size(134, 16);
            this.rb_fit.TabIndex = 14;
            this.rb_fit.TabStop = true;
            this.rb_fit.Text = "&Fit to exactly 1 sheet";
            this.rb_fit.UseVisualStyleBackColor = true;
            // 
            // rb_none
            // 
            this.rb_none.AutoSize = true;
            this.rb_none.Location = new System.Drawing.Point(3, 3);
            this.rb_none.Name = "rb_none";
            this.rb_none.Size = new System.Drawing.Size(49, 16);
            this.rb_none.TabIndex = 13;
            this.rb_none.TabStop = true;
            this.rb_none.Text = "&None";
            this.rb_none.UseVisualStyleBackColor = true;
            // 
            // gb_color
            // 
            this.gb_color.Controls.Add(this.tlp_color);
            this.gb_color.Location = new System.Drawing.Point(3, 323);
            this.gb_color.Name = "gb_color";
            this.gb_color.Size = new System.Drawing.Size(144, 74);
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
            this.tlp_color.Location = new System.Drawing.Point(3, 15);
            this.tlp_color.Name = "tlp_color";
            this.tlp_color.RowCount = 2;
            this.tlp_color.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_color.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_color.Size = new System.Drawing.Size(138, 56);
            this.tlp_color.TabIndex = 5;
            // 
            // rb_grayscale
            // 
            this.rb_grayscale.AutoSize = true;
            this.rb_grayscale.Location = new System.Drawing.Point(3, 31);
            this.rb_grayscale.Name = "rb_grayscale";
            this.rb_grayscale.Size = new System.Drawing.Size(79, 16);
            this.rb_grayscale.TabIndex = 12;
            this.rb_grayscale.TabStop = true;
            this.rb_grayscale.Text = "&Gray Scale";
            this.rb_grayscale.UseVisualStyleBackColor = true;
            // 
            // rb_color
            // 
            this.rb_color.AutoSize = true;
            this.rb_color.Location = new System.Drawing.Point(3, 3);
            this.rb_color.Name = "rb_color";
            this.rb_color.Size = new System.Drawing.Size(50, 16);
            this.rb_color.TabIndex = 11;
            this.rb_color.TabStop = true;
            this.rb_color.Text = "Col&or";
            this.rb_color.UseVisualStyleBackColor = true;
            // 
            // gb_margins
            // 
            this.tlp_main.SetColumnSpan(this.gb_margins, 2);
            this.gb_margins.Controls.Add(this.tlp_margin);
            this.gb_margins.Location = new System.Drawing.Point(3, 213);
            this.gb_margins.Name = "gb_margins";
            this.gb_margins.Size = new System.Drawing.Size(294, 104);
            this.gb_margins.TabIndex = 5;
            this.gb_margins.TabStop = false;
            this.gb_margins.Text = "Margins";
            // 
            // tlp_margin
            // 
            this.tlp_margin.ColumnCount = 4;
            this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlp_margin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tlp_margin.Controls.Add(this.pnl_marginUnit, 0, 0);
            this.tlp_margin.Controls.Add(this.tb_marginleft, 3, 1);
            this.tlp_margin.Controls.Add(this.lbl_margintop, 0, 1);
            this.tlp_margin.Controls.Add(this.lbl_marginleft, 2, 1);
            this.tlp_margin.Controls.Add(this.tb_margintop, 1, 1);
            this.tlp_margin.Controls.Add(this.lbl_marginbottom, 0, 2);
            this.tlp_margin.Controls.Add(this.tb_marginbottom, 1, 2);
            this.tlp_margin.Controls.Add(this.lbl_marginright, 2, 2);
            this.tlp_margin.Controls.Add(this.tb_marginright, 3, 2);
            this.tlp_margin.Location = new System.Drawing.Point(3, 15);
            this.tlp_margin.Name = "tlp_margin";
            this.tlp_margin.RowCount = 3;
            this.tlp_margin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlp_margin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_margin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_margin.Size = new System.Drawing.Size(288, 86);
            this.tlp_margin.TabIndex = 4;
            // 
            // pnl_marginUnit
            // 
            this.tlp_margin.SetColumnSpan(this.pnl_marginUnit, 4);
            this.pnl_marginUnit.Controls.Add(this.rb_metric);
            this.pnl_marginUnit.Controls.Add(this.rb_inch);
            this.pnl_marginUnit.Location = new System.Drawing.Point(3, 3);
            this.pnl_marginUnit.Name = "pnl_marginUnit";
            this.pnl_marginUnit.Size = new System.Drawing.Size(282, 24);
            this.pnl_marginUnit.TabIndex = 3;
            // 
            // rb_metric
            // 
            this.rb_metric.AutoSize = true;
            this.rb_metric.Location = new System.Drawing.Point(9, 5);
            this.rb_metric.Name = "rb_metric";
            this.rb_metric.Size = new System.Drawing.Size(41, 16);
            this.rb_metric.TabIndex = 5;
            this.rb_metric.TabStop = true;
            this.rb_metric.Text = "&mm";
            this.rb_metric.UseVisualStyleBackColor = true;
            // 
            // rb_inch
            // 
            this.rb_inch.AutoSize = true;
            this.rb_inch.Location = new System.Drawing.Point(90, 5);
            this.rb_inch.Name = "rb_inch";
            this.rb_inch.Size = new System.Drawing.Size(44, 16);
            this.rb_inch.TabIndex = 6;
            this.rb_inch.TabStop = true;
            this.rb_inch.Text = "&Inch";
            this.rb_inch.UseVisualStyleBackColor = true;
            // 
            // tb_marginleft
            // 
            this.tb_marginleft.Location = new System.Drawing.Point(203, 35);
            this.tb_marginleft.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.tb_marginleft.Name = "tb_marginleft";
            this.tb_marginleft.Size = new System.Drawing.Size(80, 19);
            this.tb_marginleft.TabIndex = 8;
            // 
            // lbl_margintop
            // 
            this.lbl_margintop.AutoSize = true;
            this.lbl_margintop.Location = new System.Drawing.Point(5, 35);
            this.lbl_margintop.Margin = new System.Windows.Forms.Padding(5);
            this.lbl_margintop.Name = "lbl_margintop";
            this.lbl_margintop.Size = new System.Drawing.Size(26, 12);
            this.lbl_margintop.TabIndex = 8;
            this.lbl_margintop.Text = "&Top:";
            this.lbl_margintop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_marginleft
            // 
            this.lbl_marginleft.AutoSize = true;
            this.lbl_marginleft.Location = new System.Drawing.Point(148, 35);
            this.lbl_marginleft.Margin = new System.Windows.Forms.Padding(5);
            this.lbl_marginleft.Name = "lbl_marginleft";
            this.lbl_marginleft.Size = new System.Drawing.Size(27, 12);
            this.lbl_marginleft.TabIndex = 10;
            this.lbl_marginleft.Text = "&Left:";
            this.lbl_marginleft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_margintop
            // 
            this.tb_margintop.Location = new System.Drawing.Point(60, 35);
            this.tb_margintop.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.tb_margintop.Name = "tb_margintop";
            this.tb_margintop.Size = new System.Drawing.Size(80, 19);
            this.tb_margintop.TabIndex = 7;
            // 
            // lbl_marginbottom
            // 
            this.lbl_marginbottom.AutoSize = true;
            this.lbl_marginbottom.Location = new System.Drawing.Point(5, 63);
            this.lbl_marginbottom.Margin = new System.Windows.Forms.Padding(5);
            this.lbl_marginbottom.Name = "lbl_marginbottom";
            this.lbl_marginbottom.Size = new System.Drawing.Size(44, 12);
            this.lbl_marginbottom.TabIndex = 12;
            this.lbl_marginbottom.Text = "&Bottom:";
            this.lbl_marginbottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_marginbottom
            // 
            this.tb_marginbottom.Location = new System.Drawing.Point(60, 63);
            this.tb_marginbottom.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.tb_marginbottom.Name = "tb_marginbottom";
            this.tb_marginbottom.Size = new System.Drawing.Size(80, 19);
            this.tb_marginbottom.TabIndex = 9;
            // 
            // lbl_marginright
            // 
            this.lbl_marginright.AutoSize = true;
            this.lbl_marginright.Location = new System.Drawing.Point(148, 63);
            this.lbl_marginright.Margin = new System.Windows.Forms.Padding(5);
            this.lbl_marginright.Name = "lbl_marginright";
            this.lbl_marginright.Size = new System.Drawing.Size(34, 12);
            this.lbl_marginright.TabIndex = 14;
            this.lbl_marginright.Text = "&Right:";
            this.lbl_marginright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_marginright
            // 
            this.tb_marginright.Location = new System.Drawing.Point(203, 63);
            this.tb_marginright.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.tb_marginright.Name = "tb_marginright";
            this.tb_marginright.Size = new System.Drawing.Size(82, 19);
            this.tb_marginright.TabIndex = 10;
            // 
            // gb_printer
            // 
            this.tlp_main.SetColumnSpan(this.gb_printer, 2);
            this.gb_printer.Controls.Add(this.tableLayoutPanel1);
            this.gb_printer.Location = new System.Drawing.Point(3, 53);
            this.gb_printer.Name = "gb_printer";
            this.gb_printer.Size = new System.Drawing.Size(294, 44);
            this.gb_printer.TabIndex = 1;
            this.gb_printer.TabStop = false;
            this.gb_printer.Text = "Printer";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 15);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(288, 26);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Controls.Add(this.cmb_printer, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(72, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(216, 26);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // cmb_printer
            // 
            this.cmb_printer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmb_printer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_printer.FormattingEnabled = true;
            this.cmb_printer.Location = new System.Drawing.Point(3, 3);
            this.cmb_printer.Name = "cmb_printer";
            this.cmb_printer.Size = new System.Drawing.Size(210, 20);
            this.cmb_printer.Sorted = true;
            this.cmb_printer.TabIndex = 1;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.lbl_printer, 0, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(72, 26);
            this.tableLayoutPanel4.TabIndex = 2;
            // 
            // lbl_printer
            // 
            this.lbl_printer.AutoSize = true;
            this.lbl_printer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_printer.Location = new System.Drawing.Point(3, 0);
            this.lbl_printer.Name = "lbl_printer";
            this.lbl_printer.Size = new System.Drawing.Size(66, 26);
            this.lbl_printer.TabIndex = 0;
            this.lbl_printer.Text = "Nam&e:";
            this.lbl_printer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gb_paper
            // 
            this.tlp_main.SetColumnSpan(this.gb_paper, 2);
            this.gb_paper.Controls.Add(this.tlp_page);
            this.gb_paper.Location = new System.Drawing.Point(3, 103);
            this.gb_paper.Name = "gb_paper";
            this.gb_paper.Size = new System.Drawing.Size(295, 104);
            this.gb_paper.TabIndex = 2;
            this.gb_paper.TabStop = false;
            this.gb_paper.Text = "Paper";
            // 
            // tlp_page
            // 
            this.tlp_page.ColumnCount = 1;
            this.tlp_page.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_page.Controls.Add(this.tlp_papersize, 0, 0);
            this.tlp_page.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tlp_page.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_page.Location = new System.Drawing.Point(3, 15);
            this.tlp_page.Name = "tlp_page";
            this.tlp_page.RowCount = 2;
            this.tlp_page.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlp_page.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlp_page.Size = new System.Drawing.Size(289, 86);
            this.tlp_page.TabIndex = 0;
            // 
            // tlp_papersize
            // 
            this.tlp_papersize.ColumnCount = 2;
            this.tlp_papersize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tlp_papersize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tlp_papersize.Controls.Add(this.cmb_size, 1, 0);
            this.tlp_papersize.Controls.Add(this.lbl_size, 0, 0);
            this.tlp_papersize.Location = new System.Drawing.Point(0, 0);
            this.tlp_papersize.Margin = new System.Windows.Forms.Padding(0);
            this.tlp_papersize.Name = "tlp_papersize";
            this.tlp_papersize.RowCount = 1;
            this.tlp_papersize.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_papersize.Size = new System.Drawing.Size(288, 26);
            this.tlp_papersize.TabIndex = 1;
            // 
            // cmb_size
            // 
            this.cmb_size.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmb_size.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_size.FormattingEnabled = true;
            this.cmb_size.Location = new System.Drawing.Point(75, 3);
            this.cmb_size.Name = "cmb_size";
            this.cmb_size.Size = new System.Drawing.Size(210, 20);
            this.cmb_size.Sorted = true;
            this.cmb_size.TabIndex = 2;
            // 
            // lbl_size
            // 
            this.lbl_size.AutoSize = true;
            this.lbl_size.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_size.Location = new System.Drawing.Point(3, 0);
            this.lbl_size.Name = "lbl_size";
            this.lbl_size.Size = new System.Drawing.Size(66, 26);
            this.lbl_size.TabIndex = 2;
            this.lbl_size.Text = "Si&ze:";
            this.lbl_size.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.rb_portrait, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.rb_landscape, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 28);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(289, 58);
            this.tableLayoutPanel3.TabIndex = 6;
            // 
            // rb_portrait
            // 
            this.rb_portrait.AutoSize = true;
            this.rb_portrait.Location = new System.Drawing.Point(3, 3);
            this.rb_portrait.Name = "rb_portrait";
            this.rb_portrait.Size = new System.Drawing.Size(61, 16);
            this.rb_portrait.TabIndex = 3;
            this.rb_portrait.TabStop = true;
            this.rb_portrait.Text = "Portr&ait";
            this.rb_portrait.UseVisualStyleBackColor = true;
            // 
            // rb_landscape
            // 
            this.rb_landscape.AutoSize = true;
            this.rb_landscape.Location = new System.Drawing.Point(3, 32);
            this.rb_landscape.Name = "rb_landscape";
            this.rb_landscape.Size = new System.Drawing.Size(77, 16);
            this.rb_landscape.TabIndex = 4;
            this.rb_landscape.TabStop = true;
            this.rb_landscape.Text = "Land&scape";
            this.rb_landscape.UseVisualStyleBackColor = true;
            // 
            // PrintSetupDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(744, 497);
            this.Controls.Add(this.tlp_main);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrintSetupDialog";
            this.Text = "Print";
            this.tlp_main.ResumeLayout(false);
            this.pnl_print.ResumeLayout(false);
            this.gb_zoom.ResumeLayout(false);
            this.tlp_zoom.ResumeLayout(false);
            this.tlp_zoom.PerformLayout();
            this.gb_color.ResumeLayout(false);
            this.tlp_color.ResumeLayout(false);
            this.tlp_color.PerformLayout();
            this.gb_margins.ResumeLayout(false);
            this.tlp_margin.ResumeLayout(false);
            this.tlp_margin.PerformLayout();
            this.pnl_marginUnit.ResumeLayout(false);
            this.pnl_marginUnit.PerformLayout();
            this.gb_printer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.gb_paper.ResumeLayout(false);
            this.tlp_page.ResumeLayout(false);
            this.tlp_papersize.ResumeLayout(false);
            this.tlp_papersize.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
