/*
 * Hosts a print setup form that edits the page settings of a PrintDocument and shows them live in
 * a preview control. The constructor fills the printer and paper lists, copies the document's
 * settings into the controls and only then attaches the change handlers, so that the initial
 * values do not trigger them. Each handler writes one setting back into
 * ppc_preview.Document.DefaultPageSettings and invalidates the preview. Margins are stored in
 * hundredths of an inch and shown in millimetres or inches, so text is converted both ways.
 * GetMargin rejects any margin that would not fit on the paper together with the opposite margin.
 */
using Designer.Widget;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace Designer.Dialog.Print
{
	public partial class PrintSetupDialog : Form
	{
		/// <summary>
		/// PageSettings margins and PaperSize dimensions are both in hundredths of an inch, so a
		/// stored value of 100 is one inch, which is 25.4 mm.
		/// </summary>
		private const float MM_PER_INCH = 25.4f;
		private const float MARGINS_PER_INCH = 100.0f;
		private const string DOC_DEFAULT_NAME = "Untitled";

		/// <summary>
		/// When printDocument is null the controls keep their designer defaults and no handlers are
		/// attached, so the dialog reacts to nothing but Print-less closing.
		/// </summary>
		public PrintSetupDialog(PrintDocument printDocument, bool fit, bool millimeter)
		{
			InitializeComponent();
			this.Font = DNVAL.DIALOG_DEFAULT_FONT;
			//
			//	PrintDocumentが指定されていなかったら初期化せずに終わる
			//
			if (printDocument == null)
			{
				return;
			}

			InitializeControls(printDocument, fit, millimeter);
		}

		/// <summary>
		/// Reads the live radio state, so the caller should read it after ShowDialog returns and
		/// before the form is disposed.
		/// </summary>
		public bool AutoFit
		{
			get
			{
				return rb_fit.Checked;
			}
		}

		public PrintDocument Document
		{
			get
			{
				return ppc_preview.Document;
			}
		}

		/// <summary>
		/// Also drives every margin conversion in both directions: the same stored value reads back
		/// as "25.4" when true and "1" when false.
		/// </summary>
		public bool Millimeter
		{
			get
			{
				return rb_metric.Checked;
			}
		}

		/// <summary>
		/// Escape closes the form without setting DialogResult, the same as the Close button;
		/// returning true stops the key from reaching child controls.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            //
            //	ESC押すと閉じるのじゃ
            //
            if (keyData == Keys.Escape)
			{
				base.Close();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
		private void btn_print_Click(object sender, EventArgs e)
		{
			using (PrintDialog printDialog = new PrintDialog())
			{
				printDialog.Document = ppc_preview.Document;
				if (printDialog.ShowDialog() == DialogResult.OK)
				{
					// StandardPrintController prints without the progress window that the default
					// controller shows.
					printDialog.Document.PrintController = new StandardPrintController();
					printDialog.Document.DocumentName = DOC_DEFAULT_NAME;
					// A paper size with a non-positive width or height cannot be printed, so the
					// printer's first listed paper size is used instead.
					if (0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Width ||
						0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Height)
					{
						ppc_preview.Document.DefaultPageSettings.PaperSize = ppc_preview.Document.DefaultPageSettings.PrinterSettings.PaperSizes[0];
					}
					try
					{
						// A failed print is shown to the user; the dialog closes either way.
						printDialog.Document.Print();
					}
					catch (Exception ex)
					{
						MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					// OK is set even after a failed print so the caller can read the chosen
					// settings.
					this.DialogResult = DialogResult.OK;
					base.Close();
				}
			}
		}

		/// <summary>
		/// Setting PrinterName makes PrinterSettings report that printer's paper sizes, so cmb_size
		/// is rebuilt from them and UpdateControls then reselects a matching paper by name, or the
		/// new printer's default paper.
		/// </summary>
		private void cmb_printer_SelectedValueChanged(object sender, EventArgs e)
		{
			string printer_name = cmb_printer.SelectedItem.ToString();
			if (ppc_preview.Document.DefaultPageSettings.PrinterSettings.PrinterName != printer_name)
			{
				var oldPapersize = ppc_preview.Document.DefaultPageSettings.PaperSize;
				ppc_preview.Document.DefaultPageSettings.PrinterSettings.PrinterName = printer_name;
				cmb_size.Items.Clear();
				foreach (PaperSize page in ppc_preview.Document.DefaultPageSettings.PrinterSettings.PaperSizes)
				{
					// Sizes with a zero or negative dimension are left out, matching the filter in
					// InitializeControls.
					if( 0 < page.Width && 0 < page.Height)
					{
						cmb_size.Items.Add(page);
					}
				}
				UpdateControls(ppc_preview.Document, true);
			}
		}

		private void cmb_papersize_SelectedValueChanged(object sender, EventArgs e)
		{
			PaperSize paperSize = cmb_size.SelectedItem as PaperSize;
			// Compares by reference, so re-selecting the same PaperSize object does nothing.
			if (ppc_preview.Document.DefaultPageSettings.PaperSize != paperSize)
			{
				ppc_preview.Document.DefaultPageSettings.PaperSize = paperSize;
				ppc_preview.InvalidatePreview();
				// Print is disabled only when both dimensions are non-positive; one valid
				// dimension is enough to keep it enabled.
				if( 0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Width &&
					0 >= ppc_preview.Document.DefaultPageSettings.PaperSize.Height)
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
		/// This handler is attached to rb_landscape only, but it runs when the button becomes
		/// unchecked too, so both directions go through it. Going to landscape, left takes the old
		/// bottom, right the old top, top the old left and bottom the old right; going back
		/// reverses this exactly. Example: top 10, bottom 20, left 30, right 40 become left 20,
		/// right 10, top 30, bottom 40.
		/// </summary>
		private void rb_landscape_CheckedChanged(object sender, EventArgs e)
		{
			ppc_preview.Document.DefaultPageSettings.Landscape = rb_landscape.Checked;
			// 値が変動することで余白現存量が再計算されるため、
			// paramのコントロールを変動時の処理を止める。
			this.tb_marginleft.TextChanged -= this.tb_marginleft_TextChanged;
			this.tb_marginright.TextChanged -= this.tb_marginright_TextChanged;
			this.tb_margintop.TextChanged -= this.tb_margintop_TextChanged;
			this.tb_marginbottom.TextChanged -= this.tb_marginbottom_TextChanged;
			// Landscape is already applied to the page settings above; the margin texts and the
			// stored margins are rotated here. The four TextChanged handlers are detached first so that the rewrites
			// below do not re-run GetMargin against a half-rotated set of margins, where an
			// intermediate text could fail the paper-size check and be undone.
			string top = this.tb_marginleft.Text;
			string bottom = this.tb_marginright.Text;
			string left = this.tb_margintop.Text;
			string right = this.tb_marginbottom.Text;
			Margins margins = ppc_preview.Document.DefaultPageSettings.Margins;
			int marginTop = margins.Left;
			int marginBottom = margins.Right;
			int marginLeft = margins.Top;
			int marginRight = margins.Bottom;

			if (rb_landscape.Checked == false)
			{
				this.tb_marginleft.Text = left;
				this.tb_marginright.Text = right;
				this.tb_margintop.Text = bottom;
				this.tb_marginbottom.Text = top;
				margins.Left = marginLeft;
				margins.Right = marginRight;
				margins.Top = marginBottom;
				margins.Bottom = marginTop;
			}
			else
			{
				this.tb_marginleft.Text = right;
				this.tb_marginright.Text = left;
				this.tb_margintop.Text = top;
				this.tb_marginbottom.Text = bottom;
				margins.Left = marginRight;
				margins.Right = marginLeft;
				margins.Top = marginTop;
				margins.Bottom = marginBottom;
			}
			//
			//	再び有効にする
			//
			this.tb_marginleft.TextChanged += this.tb_marginleft_TextChanged;
			this.tb_marginright.TextChanged += this.tb_marginright_TextChanged;
			this.tb_margintop.TextChanged += this.tb_margintop_TextChanged;
			this.tb_marginbottom.TextChanged += this.tb_marginbottom_TextChanged;
			ppc_preview.InvalidatePreview();
		}

		private void rb_color_CheckedChanged(object sender, EventArgs e)
		{
			ppc_preview.Document.DefaultPageSettings.Color = rb_color.Checked;
			ppc_preview.InvalidatePreview();
		}

		/// <summary>
		/// Left and right are checked against PaperSize.Width, top and bottom against
		/// PaperSize.Height; the stored margin changes only when GetMargin accepts the text.
		/// </summary>
		private void tb_marginleft_TextChanged(object sender, EventArgs e)
		{
			int marginInch = ppc_preview.Document.DefaultPageSettings.Margins.Left;
			if (GetMargin(out marginInch, (TextBox)sender, ppc_preview.Document.DefaultPageSettings.Margins.Right,
				ppc_preview.Document.DefaultPageSettings.PaperSize.Width))
			{
				ppc_preview.Document.DefaultPageSettings.Margins.Left = marginInch;
				ppc_preview.InvalidatePreview();
			}
		}
		private void tb_marginright_TextChanged(object sender, EventArgs e)
		{
			int marginInch = ppc_preview.Document.DefaultPageSettings.Margins.Right;
			if (GetMargin(out marginInch, (TextBox)sender, ppc_preview.Document.DefaultPageSettings.Margins.Left,
				ppc_preview.Document.DefaultPageSettings.PaperSize.Width))
			{
				ppc_preview.Document.DefaultPageSettings.Margins.Right = marginInch;
				ppc_preview.InvalidatePreview();
			}
		}

		private void tb_margintop_TextChanged(object sender, EventArgs e)
		{
			int marginInch = ppc_preview.Document.DefaultPageSettings.Margins.Top;
			if (GetMargin(out marginInch, (TextBox)sender, ppc_preview.Document.DefaultPageSettings.Margins.Bottom,
				ppc_preview.Document.DefaultPageSettings.PaperSize.Height))
			{
				ppc_preview.Document.DefaultPageSettings.Margins.Top = marginInch;
				ppc_preview.InvalidatePreview();
			}
		}

		private void tb_marginbottom_TextChanged(object sender, EventArgs e)
		{
			int marginInch = ppc_preview.Document.DefaultPageSettings.Margins.Bottom;
			if (GetMargin(out marginInch, (TextBox)sender, ppc_preview.Document.DefaultPageSettings.Margins.Top,
				ppc_preview.Document.DefaultPageSettings.PaperSize.Height))
			{
				ppc_preview.Document.DefaultPageSettings.Margins.Bottom = marginInch;
				ppc_preview.InvalidatePreview();
			}
		}

		/// <summary>
		/// Attached to rb_metric only, but it fires on both check and uncheck, and Millimeter
		/// already holds the new state, so each stored margin is redisplayed in the newly chosen
		/// unit. The TextChanged handlers then parse the new text back to the same hundredths, for
		/// example 39 becomes "9.91" and 9.91 mm gives 39 again.
		/// </summary>
		private void rb_marginMetric_CheckedChanged(object sender, EventArgs e)
		{
			tb_marginleft.Text = DisplayMarginInchOrMetric(ppc_preview.Document.DefaultPageSettings.Margins.Left);
			tb_margintop.Text = DisplayMarginInchOrMetric(ppc_preview.Document.DefaultPageSettings.Margins.Top);
			tb_marginright.Text = DisplayMarginInchOrMetric(ppc_preview.Document.DefaultPageSettings.Margins.Right);
			tb_marginbottom.Text = DisplayMarginInchOrMetric(ppc_preview.Document.DefaultPageSettings.Margins.Bottom);
		}
		/// <summary>
		/// Only redraws the preview; the fit choice is read through AutoFit.
		/// </summary>
		private void cb_autoFit_CheckedChanged(object sender, EventArgs e)
		{
			ppc_preview.InvalidatePreview();
		}
		/// <summary>
		/// テキストボックスから使用フォーカスが外れたら空文字を入力前に返す
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tb_lostfocus(object sender, EventArgs e)
		{
			// An empty box is rejected by GetMargin without touching the stored margin, so on
			// leaving the box the last edit is undone to show a value again.
			if (sender is TextBox)
			{
				var tb = sender as TextBox;
				if( tb.Text == "")
				{
					tb.Undo();
				}
			}
		}

		/// <summary>
		/// Radio buttons are set here before any handler is attached, so these assignments change
		/// only the controls, not the document.
		/// </summary>
		private bool InitializeControls(PrintDocument printDocument, bool fit, bool millimeter)
		{
            //
            //	ラジオボタン配置作成
            //
            if (fit)
			{
				rb_fit.Checked = true;
			}
			else
			{
				rb_none.Checked = true;
			}
			if (millimeter)
			{
				rb_metric.Checked = true;
			}
			else
			{
				rb_inch.Checked = true;
			}
            //
            //	ラジオボタンの表示文字列設定
            //
            rb_fit.Text = Designer.Common.localizer.GetMessage(Common.localizer.TR_KEY_PRINT_FIT, null);
			rb_none.Text    = Designer.Common.localizer.GetMessage(Common.localizer.TR_KEY_PRINT_NONE, null);
			//
            //	プリントドキュメントが無いなら終わり
            //
            if (printDocument == null)
			{
				return false;
			}
			//
            //	プリンタコントロールの設置
            //
			foreach (string printer in PrinterSettings.InstalledPrinters)
			{
				cmb_printer.Items.Add(printer);
			}
            //
            //	用紙サイズの設置
            //
            foreach ( PaperSize paper in printDocument.DefaultPageSettings.PrinterSettings.PaperSizes )
			{
				if( 0 < paper.Width && 0 < paper.Height)
				{
					cmb_size.Items.Add(paper);
				}
			}
			// cmb_size holds PaperSize objects; DisplayMember picks the property the list shows
			// for each.
			cmb_size.DisplayMember = Designer.Common.ExpresstionTree.GetPropertyName(() => printDocument.DefaultPageSettings.PaperSize.PaperName);
			if (cmb_size.Items.Count <= 0)
			{
				cmb_size.Enabled = false;
			}
			//
			//	プリントドキュメントの記録
			//
			ppc_preview.Document = printDocument;

			 // PapersSizesの生成あとに操作が必要なレイアウトの初期化
			UpdateControls(printDocument);

			//
			//	イベント設定
			//
			btn_print.Click += this.btn_print_Click;
			cmb_printer.SelectedValueChanged += this.cmb_printer_SelectedValueChanged;
			cmb_size.SelectedValueChanged += this.cmb_papersize_SelectedValueChanged;
			rb_landscape.CheckedChanged += this.rb_landscape_CheckedChanged;
			rb_color.CheckedChanged += this.rb_color_CheckedChanged;
			 rb_metric.CheckedChanged += this.rb_marginMetric_CheckedChanged;

			tb_marginleft.TextChanged += this.tb_marginleft_TextChanged;
			tb_marginright.TextChanged += this.tb_marginright_TextChanged;
			tb_margintop.TextChanged += this.tb_margintop_TextChanged;
			tb_marginbottom.TextChanged += this.tb_marginbottom_TextChanged;

			tb_marginleft.LostFocus += new EventHandler(this.tb_lostfocus);
			tb_marginright.LostFocus += new EventHandler(this.tb_lostfocus);
			tb_margintop.LostFocus += new EventHandler(this.tb_lostfocus);
			tb_marginbottom.LostFocus += new EventHandler(this.tb_lostfocus);

			rb_fit.CheckedChanged += new EventHandler(cb_autoFit_CheckedChanged);
			return true;
		}
		///  <summary>
		/// 値を上書きする
		/// </summary>
		/// <param name="printDocument"></param>
		private bool UpdateControls(PrintDocument printDocument, bool update = false)
		{
			foreach (string printer in cmb_printer.Items)
			{
				if (printDocument.DefaultPageSettings.PrinterSettings.PrinterName == printer)
				{
					cmb_printer.SelectedItem = printer;
					break;
				}
			}
			//
			//	用紙サイズの設置
			//
			foreach (var item in cmb_size.Items)
			{
				if (item is PaperSize)
				{
					var size = item as PaperSize;
					if (printDocument.DefaultPageSettings.PaperSize.PaperName == size.PaperName)
					{
						cmb_size.SelectedItem = size;
						break;
					}
				}
			}
			// No paper with the document's paper name was found, so the printer's own default
			// paper name is tried; if that is missing too, nothing stays selected.
			if (cmb_size.SelectedItem == null)
			{
				foreach (PaperSize paper in cmb_size.Items)
				{
					if (paper.PaperName == ppc_preview.Document.DefaultPageSettings.PrinterSettings.DefaultPageSettings.PaperSize.PaperName)
					{
						cmb_size.SelectedItem = paper;
						break;
					}
				}
			}
			//
			//  印刷設定値設定
			//
			if (printDocument.DefaultPageSettings.Landscape == true)
			{
				rb_landscape.Checked = true;
			}
			else
			{
				rb_portrait.Checked = true;
			}
			if (printDocument.DefaultPageSettings.Color == true)
			{
				rb_color.Checked = true;
			}
			else
			{
				rb_grayscale.Checked = true;
			}
			//
			//	余白を表示単位で設定
			//
			tb_marginleft.Text = DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Left);
			tb_margintop.Text = DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Top);
			tb_marginright.Text = DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Right);
			tb_marginbottom.Text = DisplayMarginInchOrMetric(printDocument.DefaultPageSettings.Margins.Bottom);
            //
            //	プレビュー画面の作成
            //
            ppc_preview.InvalidatePreview();
			//
			//	印刷可能かの判別
			//
			if (0 >= printDocument.DefaultPageSettings.PaperSize.Width &&
				0 >= printDocument.DefaultPageSettings.PaperSize.Height)
			{
				btn_print.Enabled = false;
			}
			else
			{
				btn_print.Enabled = true;
			}
			return true;
		}
		private string DisplayMarginInchOrMetric(int marginInch)
		{
			string text = null;

			// Millimetres are rounded to two decimals: 39 hundredths is 9.906 mm and shows "9.91".
			// Inches are not rounded: 75 shows "0.75". ToString uses the current culture's decimal
			// separator, which float.TryParse in ConvertMarginText reads back.
			if (this.Millimeter)
			{
				text = Math.Round(InchToMetric(marginInch), 2, MidpointRounding.AwayFromZero).ToString();
			}
			else
			{
				text = (marginInch / MARGINS_PER_INCH).ToString();
			}
			return text;
		}
		/// <summary>
		/// テキストボックスに入れられた mm or inchを1/100インチ単位に変更する
		/// </summary>
		/// <param name="val">float型に変更する文字</param>
		/// <param name="ret">返却の変数</param>
		/// <returns>渡された値が、0以上であり、floatに変換できたらtrueを返す。</returns>
		private bool ConvertMarginText(string val, out int? ret)
		{
			float retvalue = 0.0f;
			if (!float.TryParse(val, out retvalue))
			{
				ret = null;
				return false;
			}
			if (retvalue < 0.0f)
			{
				ret = null;
				return false;
			}
			if (this.Millimeter)
			{
				// Adding 0.5 before truncation rounds to the nearest hundredth of an inch for
				// non-negative input: 25.4 mm gives 100.5 and so 100.
				ret = (int)(retvalue / MM_PER_INCH * MARGINS_PER_INCH + 0.5f);
			}
			else
			{
				// Example: "0.75" inches gives 75.5, truncated to 75.
				ret = (int)(retvalue * MARGINS_PER_INCH + 0.5f);
			}
			return true;
		}

		private float InchToMetric(int marginInch)
		{
			return marginInch * MM_PER_INCH / MARGINS_PER_INCH;
		}

		/// <summary>
		/// Same rounding as the millimetre branch of ConvertMarginText: 9.91 mm gives 39.015 plus
		/// 0.5, truncated to 39.
		/// </summary>
		private int MetricToInch(float marginMetric)
		{
			return (int)(marginMetric / MM_PER_INCH * MARGINS_PER_INCH + 0.5f);
		}
		/// <summary>
		/// マージンを取得
		/// </summary>
		/// <param name="margin"> 受け渡し変数</param>
		/// <param name="edited">テキストボックス</param>
		/// <param name="pairMargin">対になるマージン</param>
		/// <param name="papersize">papersize</param>
		/// <returns>変換に成功したらvalueに対応した値を持ってくる、失敗したら0を返す</returns>
		private bool GetMargin(out int margin, TextBox edited, int pairMargin, int papersize)
		{
			//
			//	undoを入力した場合
			//
			if( edited == null)
			{
				margin = 0;
				return false;
			}
			bool retflag = false;
			int? convert = null;
			int retvalue = 0;
			// Text that is empty, not a number or negative fails here, returns false with margin
			// 0, and leaves the box as typed.
			if (ConvertMarginText(edited.Text, out convert))
			{
				if (convert != null)
					retvalue = (int)convert;
			

				// The margin plus its opposite margin must stay strictly below the paper
				// dimension. Example: width 850 with a right margin of 100 accepts a left margin
				// of 749 and rejects 750.
				if (retvalue + pairMargin < papersize)
				{
					margin = retvalue;
					retflag = true;
				}
				else
				{
					//
					//	紙の広さを超えようとしたときは元に戻す
					//
					edited.Undo();
					margin = 0;
				}
			}
			else
			{
				margin = 0;
			}
			return retflag;
		}

        #region Ineffectual Codes
        private void tlp_main_Paint(object sender, PaintEventArgs e)
        {

        }
		private void btn_close_click(object sender, EventArgs e)
		{
			base.Close();
		}
        #endregion
        #region DisposeSection
        /// <summary>
        /// Detaches the handlers that InitializeControls attached to the controls before the base
        /// class disposes them.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			//
			btn_print.Click -= this.btn_print_Click;
			cmb_size.SelectedValueChanged -= this.cmb_papersize_SelectedValueChanged;
			rb_landscape.CheckedChanged -= this.rb_landscape_CheckedChanged;
			rb_color.CheckedChanged -= this.rb_color_CheckedChanged;
			rb_metric.CheckedChanged -= this.rb_marginMetric_CheckedChanged;

			tb_marginleft.TextChanged -= this.tb_marginleft_TextChanged;
			tb_marginright.TextChanged -= this.tb_marginright_TextChanged;
			tb_margintop.TextChanged -= this.tb_margintop_TextChanged;
			tb_marginbottom.TextChanged -= this.tb_marginbottom_TextChanged;

			tb_marginleft.LostFocus -= this.tb_lostfocus;
			tb_marginright.LostFocus -= this.tb_lostfocus;
			tb_margintop.LostFocus -= this.tb_lostfocus;
			tb_marginbottom.LostFocus -= this.tb_lostfocus;

			rb_fit.CheckedChanged -= this.cb_autoFit_CheckedChanged;

			base.Dispose(disposing);
		}
		#endregion
	}
}
