/*
 * A fixed-height, single-row toolbox header button with four cells: icon, label, pin button and
 * close button. A click on the icon, the label or the row raises SetNotify with the checked key,
 * but only while the button is unchecked. It never checks itself; the owner must set Checked.
 * Setting Checked or either icon repaints the text colour and icon, and shows the pin and close
 * buttons only while checked. SetNotify from the pin and close buttons is passed on under their
 * own keys, and hover colouring applies only while unchecked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Core;
using Designer.Common;

namespace Designer.Widget {
	/// <summary>
	/// デザイナ - 部品ToolBoxのボタンクラス
	/// </summary>
	public class DesignerToolBoxButton : TableLayoutPanel {
		/// <summary>
		/// These are the cell indexes for Controls.Add. Num is the column count, so it must stay
		/// last.
		/// </summary>
		private enum COLUMN {
			Icon,
			Text,
			PinBtn,
			CloseBtn,
			Num
		}
		#region ---------- 定数定義
		/// <summary>
		/// The panel class below also uses BUTTON_HEIGHT to size its collapsed row, so the two must
		/// agree.
		/// </summary>
		public const int BUTTON_HEIGHT = 34;
		public const int IMAGE_WIDTH = 23;
		/// <summary>
		/// These are instance fields rather than const because Color is not a compile-time constant
		/// type.
		/// </summary>
		private Color BACK_COLOR_LEAVE = Color.FromArgb( 53, 53, 53 );
		private Color BACK_COLOR_ENTER = Color.FromArgb( 102, 102, 102 );
		private Color BACK_COLOR_PRESS = Color.FromArgb( 25, 25, 25 );
		private Color TEXT_COLOR_ON = Color.FromArgb( 51, 184, 184 );
		private Color TEXT_COLOR_OFF = Color.FromArgb( 153, 153, 153 );
		#endregion ---------- 定数定義
		#region ---------- メンバ変数
		/// <summary>
		/// The checked state. It changes only through the Checked setter; clicks do not change it.
		/// </summary>
		private bool m_on;
		private PictureBox m_pic;
		/// <summary>
		/// This control owns both icons and disposes them in Dispose. The picture box only ever
		/// shows clones of them.
		/// </summary>
		private Image m_onIcon;
		private Image m_offIcon;
		private Label m_label;
		private DesignerButton m_pinBtn;
		private DesignerButton m_closeBtn;
		#endregion ---------- メンバ変数
		#region ---------- 基本インタフェースの公開メソッド
		/// <summary>
		/// checked プロパティを外部に公開する
		/// </summary>
		public bool Checked {
			get {
				return m_on;
			}
			set {
				// The setter repaints even when the value is unchanged. This is how an owner
				// refreshes the visuals.
				m_on = value;
				BuildCheckedChanged( m_on );
			}
		}
		/// <summary>
		/// テキストを引き当てるプロパティ
		/// </summary>
		public string ButtonText {
			get {
				return m_label.Text;
			}
			set {
				m_label.Text = value;
			}
		}
		/// <summary>
		/// ONアイコンを引き当てるプロパティ
		/// </summary>
		public Image OnIcon {
			get {
				return m_onIcon;
			}
			set {
				// The picture updates at once only if the new icon matches the current state.
				// Assigning OnIcon while unchecked leaves the off icon shown.
				m_onIcon = value;
				BuildCheckedChanged( m_on );
			}
		}
		/// <summary>
		/// OFFアイコンを引き当てるプロパティ
		/// </summary>
		public Image OffIcon {
			get {
				return m_offIcon;
			}
			set {
				m_offIcon = value;
				BuildCheckedChanged( m_on );
			}
		}
		/// <summary>
		/// 外部からボタンの setNotify イベントをハンドリングするイベント
		/// </summary>
		public event SetEventHandler SetNotify;
		#endregion ---------- 基本インタフェースの公開メソッド
		/// <summary>
		/// デザイナ - 部品ツールバーのボタンを構成するコンストラクタ
		/// </summary>
		public DesignerToolBoxButton() {
			InitilizeWidget();
		}
		/// <summary>
		/// ツールバーボタンを構成する
		/// </summary>
		/// <return>処理結果 : true 成功, false 失敗</return>
		private bool InitilizeWidget() {
			bool ret = true;
			m_pic = new PictureBox();
			m_pic.SizeMode = PictureBoxSizeMode.CenterImage;
			m_pic.Dock = DockStyle.Fill;
			// The icon, the label and the row itself share one click handler, so clicking anywhere
			// outside the pin and close buttons selects the row.
			m_pic.Click += new System.EventHandler( this.button_Click );
			m_pic.MouseEnter += new System.EventHandler( this.button_MouseEnter );
			m_pic.MouseLeave += new System.EventHandler( this.button_MouseLeave );
			m_label = new Label();
			m_label.Text = "Text";
			m_label.TextAlign = ContentAlignment.MiddleLeft;
			m_label.Font = new Font( "MS UI Gothic", 9, FontStyle.Bold );
			m_label.ForeColor = TEXT_COLOR_OFF;
			m_label.Dock = DockStyle.Fill;
			m_label.Click += new System.EventHandler( this.button_Click );
			m_label.MouseEnter += new System.EventHandler( this.button_MouseEnter );
			m_label.MouseLeave += new System.EventHandler( this.button_MouseLeave );
			m_pinBtn = new DesignerButton();
			// Equal minimum and maximum sizes pin the button to the image's size.
			m_pinBtn.MinimumSize = new Size( Designer.Properties.Resources.PIN_FIX_ON.Width, Designer.Properties.Resources.PIN_FIX_ON.Height );
			m_pinBtn.MaximumSize = new Size( Designer.Properties.Resources.PIN_FIX_ON.Width, Designer.Properties.Resources.PIN_FIX_ON.Height );
			m_pinBtn.OnMouseLeaveBackColor = BACK_COLOR_LEAVE;
			m_pinBtn.OnMouseEnterBackColor = BACK_COLOR_ENTER;
			m_pinBtn.OnPressBackColor = BACK_COLOR_PRESS;
			m_pinBtn.FlatImage = Designer.Properties.Resources.PIN_FIX_OFF;
			m_pinBtn.PressImage = Designer.Properties.Resources.PIN_FIX_ON;
			m_pinBtn.Anchor = AnchorStyles.None;
			// The pin and close buttons stay hidden until BuildCheckedChanged runs with on set to
			// true.
			m_pinBtn.Visible = false;
			m_pinBtn.SetNotify += new SetEventHandler( this.pibBtn_SetNotify );
			m_pinBtn.MouseEnter += new System.EventHandler( this.button_MouseEnter );
			m_pinBtn.MouseLeave += new System.EventHandler( this.button_MouseLeave );
			m_closeBtn = new DesignerButton();
			m_closeBtn.MinimumSize = new Size( Designer.Properties.Resources.CLOSE_ON.Width, Designer.Properties.Resources.CLOSE_ON.Height );
			m_closeBtn.MaximumSize = new Size( Designer.Properties.Resources.CLOSE_ON.Width, Designer.Properties.Resources.CLOSE_ON.Height );
			m_closeBtn.OnMouseLeaveBackColor = BACK_COLOR_LEAVE;
			m_closeBtn.OnMouseEnterBackColor = BACK_COLOR_ENTER;
			m_closeBtn.OnPressBackColor = BACK_COLOR_PRESS;
			m_closeBtn.FlatImage = Designer.Properties.Resources.CLOSE_OFF;
			m_closeBtn.PressImage = Designer.Properties.Resources.CLOSE_ON;
			m_closeBtn.Anchor = AnchorStyles.None;
			m_closeBtn.Visible = false;
			m_closeBtn.SetNotify += new SetEventHandler( this.closeBtn_SetNotify );
			m_closeBtn.MouseEnter += new System.EventHandler( this.button_MouseEnter );
			m_closeBtn.MouseLeave += new System.EventHandler( this.button_MouseLeave );
			this.Click += new System.EventHandler( this.button_Click );
			this.BackColor = BACK_COLOR_LEAVE;
			// A width of 0 means no width limit in WinForms, so only the height is fixed at 34.
			this.MinimumSize = new Size( 0, (int)BUTTON_HEIGHT );
			this.MaximumSize = new Size( 0, (int)BUTTON_HEIGHT );
			ColumnCount = (int)COLUMN.Num;
			ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, IMAGE_WIDTH ) );
			ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100 ) );
			// The Min/Max settings above have already clamped the pin button's Size to its image.
			// This column is therefore the image width plus 5 px, and the close column is its
			// image width plus 7 px.
			ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, m_pinBtn.Size.Width + 5 ) );
			ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, m_closeBtn.Size.Width + 7 ) );
			RowCount = 1;
			RowStyles.Add( new RowStyle( SizeType.Percent, 100 ) );
			Controls.Add( m_pic, (int)COLUMN.Icon, 0 );
			Controls.Add( m_label, (int)COLUMN.Text, 0 );
			Controls.Add( m_pinBtn, (int)COLUMN.PinBtn, 0 );
			Controls.Add( m_closeBtn, (int)COLUMN.CloseBtn, 0 );
			return ret;
		}
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose( bool disposing ) {
			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			if ( disposing ) {
				m_pic.MouseEnter -= new System.EventHandler( this.button_MouseEnter );
				m_pic.MouseLeave -= new System.EventHandler( this.button_MouseLeave );
				m_label.MouseEnter -= new System.EventHandler( this.button_MouseEnter );
				m_label.MouseLeave -= new System.EventHandler( this.button_MouseLeave );
				m_pinBtn.SetNotify -= new SetEventHandler( this.pibBtn_SetNotify );
				m_pinBtn.MouseEnter -= new System.EventHandler( this.button_MouseEnter );
				m_pinBtn.MouseLeave -= new System.EventHandler( this.button_MouseLeave );
				m_closeBtn.SetNotify -= new SetEventHandler( this.closeBtn_SetNotify );
				m_closeBtn.MouseEnter -= new System.EventHandler( this.button_MouseEnter );
				m_closeBtn.MouseLeave -= new System.EventHandler( this.button_MouseLeave );
			}
			if( disposing ){
				// A caller that assigns OnIcon or OffIcon hands ownership over, since the image is
				// disposed here with the control.
				if( m_onIcon != null ){
					m_onIcon.Dispose();
					m_onIcon = null;
				}
				if( m_offIcon != null ){
					m_offIcon.Dispose();
					m_offIcon = null;
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// ボタンにマウスが入ってきた
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント情報</param>
		private void button_MouseEnter( object sender, System.EventArgs e) {
			// While checked, hover does nothing, so the selected row keeps the leave colour set by
			// BuildCheckedChanged.
			if( !m_on )
				BuildBackColor( true );
		}
		/// <summary>
		/// ボタンからマウスが出ていった
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント情報</param>
		private void button_MouseLeave( object sender, System.EventArgs e) {
			if( !m_on )
				BuildBackColor( false );
		}
		/// <summary>
		/// ボタンをクリックした
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント情報</param>
		private void button_Click( object sender, System.EventArgs e ) {
			// Clicking an already selected row raises nothing. Selection happens only when a
			// listener sets Checked in response.
			if( !Checked )
				CallSetNotify( DesignerToolBoxDefine.EVENT_KEY_CHECKED );
		}
		/// <summary>
		/// ピンボタンからの通知をハンドリングする
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント情報</param>
		private void pibBtn_SetNotify( object sender, InfoEventArgs e ) {
			// The pin button's notification is re-raised with this toolbox button as sender and
			// Info, so listeners can tell which row it came from.
			CallSetNotify( DesignerToolBoxDefine.EVENT_KEY_PIN_CLICKED );
		}
		/// <summary>
		/// 閉じるボタンからの通知をハンドリングする
		/// </summary>
		/// <param name="sender">イベント送信元</param>
		/// <param name="e">イベント情報</param>
		private void closeBtn_SetNotify( object sender, InfoEventArgs e ) {
			CallSetNotify( DesignerToolBoxDefine.EVENT_KEY_CLOSE_CLICKED );
		}
		/// <summary>
		/// ボタンウィジェットのオン / オフ状態の変更を表示ウィジェットに反映する
		/// </summary>
		/// <param name="on">ボタンウィジェットのオン / オフ状態 : true 選択状態, false 非選択状態</param>
		/// <return>処理結果 : true 成功, : false 失敗</return>
		private bool BuildCheckedChanged( bool on ) {
			bool ret = true;
			// BeginUpdate is paired with the EndUpdate call at the end, and every change in
			// between is applied inside that bracket.
			ControllUpdater.BeginUpdate( this );
			object icon = null;
			if( on ){
				m_label.ForeColor = TEXT_COLOR_ON;
				// A clone is shown so that disposing the picture box's old image on the next
				// toggle leaves the stored icon intact.
				if( m_onIcon != null )
					icon = m_onIcon.Clone();
				// Hover handlers are inactive while checked. Resetting to the leave colour here
				// stops an ENTER colour from the click's hover sticking on the selected row.
				BuildBackColor( false );
			}else{
				m_label.ForeColor = TEXT_COLOR_OFF;
				if( m_offIcon != null )
					icon = m_offIcon.Clone();
			}
			// If the icon for the new state is null, the previous picture stays as it is.
			if( icon != null ){
				if( m_pic.Image != null ){
					m_pic.Image.Dispose();
					m_pic.Image = null;
				}
				// Image.Clone returns object, hence the type test and cast.
				m_pic.Image = ( icon is Image ? (Image)icon : null );
			}
			// The pin and close buttons appear only on the checked row.
			m_pinBtn.Visible = on;
			m_closeBtn.Visible = on;
			ControllUpdater.EndUpdate( this );
			return ret;
		}
		/// <summary>
		/// ボタンのバックカラーを設定する
		/// </summary>
		/// <param name="on">状態 : true mouse enter状態, false 選択解除状態</param>
		/// <return>処理結果 : true 成功, : false 失敗</return>
		private bool BuildBackColor( bool on ) {
			bool ret = true;
			if( on ){
				m_pic.BackColor = BACK_COLOR_ENTER;
				m_label.BackColor = BACK_COLOR_ENTER;
				m_pinBtn.BackColor = BACK_COLOR_ENTER;
				m_closeBtn.BackColor = BACK_COLOR_ENTER;
				this.BackColor = BACK_COLOR_ENTER;
			}else{
				m_pic.BackColor = BACK_COLOR_LEAVE;
				m_label.BackColor = BACK_COLOR_LEAVE;
				m_pinBtn.BackColor = BACK_COLOR_LEAVE;
				m_closeBtn.BackColor = BACK_COLOR_LEAVE;
				this.BackColor = BACK_COLOR_LEAVE;
			}
			return ret;
		}
		/// <summary>
		/// 通知のあったイベントを外部に伝播する
		/// </summary>
		/// <param name="key">イベントキー</param>
		/// <return>処理結果 : true 成功, false 失敗</return>
		protected bool CallSetNotify( string key ) {
			bool ret = true;
			// Info carries this button, and Key is one of the DesignerToolBoxDefine event keys.
			InfoEventArgs e = new InfoEventArgs();
			e.Info = this;
			e.Key = key;
			// With no subscribers the event is null, and the notification is silently dropped.
			if( SetNotify != null )
				SetNotify( this, e );
			return ret;
		}
	}
}
