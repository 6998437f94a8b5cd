using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Core;
using Designer.Common;

namespace Designer.Widget {
	
	/// <summary>
	/// デザイナ - 部品ツールバーのパネルクラス
	/// </summary>
	public class DesignerToolBoxPanel : TableLayoutPanel {
		/// <summary>
		/// Row indices of the panel's table; Num is the row count, so a new row must go before it.
		/// </summary>
		private enum ROW {
			Button,
			Panel,
			Num
		}
		#region ---------- メンバ変数
		private DesignerToolBoxButton m_button;
		private UserControl m_panel;
		private UserControl m_linePanel;
		private DesignerToolBox m_toolBox;
		#endregion ---------- メンバ変数
		#region ---------- 初期化
		/// <summary>
		/// デザイナ - 部品ツールバーのパネルを構成するコンストラクタ
		/// </summary>
		/// <param name="toolBox">デザイナ - 部品ツールバーのインスタンスへのポインタ</param>
		/// <param name="text">部品ツールバーボタンウィジェットに表示するテキスト</param>
		/// <param name="onIcon">部品ツールボタンウィジェットに表示する選択時のアイコン</param>
		/// <param name="offIcon">部品ツールボタンウィジェットに表示する非選択時のアイコン</param>
		/// <param name="uc">パネルの内容となるウィジェット</param>
		public DesignerToolBoxPanel( DesignerToolBox toolBox, string text, Image onIcon, Image offIcon, UserControl uc ) {
			// The boolean result is not checked; it is always true here.
			InitilizeWidget( toolBox, text, onIcon, offIcon, uc );
		}
		
		/// <summary>
		/// パネルの背景を描画する
		/// </summary>
		/// <param name="e">PaintEventArgs へのポインタ</param>
		protected override void OnPaintBackground( PaintEventArgs e ) {
			base.OnPaintBackground( e );
		}
		#endregion ---------- 初期化
		
		#region ---------- Event Handler Method
		/// <summary>
		/// 通知のあったイベントを外部に伝播する
		/// </summary>
		/// <param name="sender">イベント送信元オブジェクト</param>
		/// <param name="e">イベント情報</param>
		private void button_SetNotify( object sender, InfoEventArgs e ) {
			// The panel re-raises the button's notification with itself as sender, while e.Info
			// still refers to the inner button.
			if ( SetNotify != null )
				SetNotify( this, e );
		}
		#endregion ---------- Event Handler Method
		
		#region ---------- ローカルメソッド
		/// <summary>
		/// 部品ツールバーのパネルウィジェットを構成する
		/// </summary>
		/// <param name="toolBox">デザイナ - 部品ツールバーのインスタンスへのポインタ</param>
		/// <param name="text">部品ツールバーボタンウィジェットに表示するテキスト</param>
		/// <param name="onIcon">部品ツールボタンウィジェットに表示する選択時のアイコン</param>
		/// <param name="offIcon">部品ツールボタンウィジェットに表示する非選択時のアイコン</param>
		/// <param name="uc">パネルの内容となるウィジェット</param>
		/// <return>処理結果 : true 成功, false 失敗</return>
		private bool InitilizeWidget( DesignerToolBox toolBox, string text, Image onIcon, Image offIcon, UserControl uc ) {
			bool ret = true;
			m_toolBox = toolBox;
			// 部品ツールバーボタンウィジェットを準備する
			m_button = new DesignerToolBoxButton();
			m_button.ButtonText = text;
			m_button.OnIcon = onIcon;
			m_button.OffIcon = offIcon;
			m_button.Checked = false;
			m_button.Dock = DockStyle.Fill;
			m_button.Margin = new Padding( 0 );
			m_button.SetNotify += new SetEventHandler( this.button_SetNotify );
			// 部品ツールバーのパネルを準備する
			m_panel = uc;
			m_panel.Dock = DockStyle.Fill;
			m_panel.Margin = new Padding( 5, 0, 5, 0);
			m_panel.Visible = false;
			
			// 行間の線を表示するウィジェットを準備する
			m_linePanel = new UserControl();
			m_linePanel.BackColor = Color.FromArgb( 204, 204, 204 );
			m_linePanel.Dock = DockStyle.Fill;
			m_linePanel.Margin = new Padding( 5, 0, 5, 0);			
			
			this.BackColor = Color.FromArgb( 53, 53, 53 );
			ColumnCount = 1;
			ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100 ) );
			// Row 0 holds the 34 px header, and row 1 holds either the content or the separator
			// line.
			RowCount = (int)ROW.Num;
			RowStyles.Add( new RowStyle( SizeType.Absolute, 34 ) );
			RowStyles.Add( new RowStyle( SizeType.Percent, 100 ) );
			Controls.Add( m_button, 0, (int)ROW.Button );
			Controls.Add( m_panel, 0, (int)ROW.Panel );
			
			// Without a tool box, neither branch runs, so the line panel is never added and row 1
			// stays at 100%.
			if( m_toolBox != null ){
				//　最後のツールバーの場合
				if( m_toolBox.GetLastBox() == m_button.ButtonText ){
					//　行線ウィジェットは非表示 / サイズ:0
					m_linePanel.Visible = false;
					// The last box gets a zero-height row and no line, so nothing is drawn below
					// the final header.
					RowStyles[ (int)ROW.Panel ] = new RowStyle( SizeType.Absolute, 0 );				
				}else{
					//　行線ウィジェットを支配下に置く / サイズ:1
					Controls.Add( m_linePanel, 0, (int)ROW.Panel );
					// Other boxes get a 1 px row holding the grey line that separates them from
					// the next box.
					RowStyles[ (int)ROW.Panel ] = new RowStyle( SizeType.Absolute, 1 );
				}
			}
			return ret;
		}
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				m_button.SetNotify -= new SetEventHandler( this.button_SetNotify );
			}
			if( disposing && m_linePanel != null ){
				// The line panel is disposed directly only while it is detached; when it is still
				// a child, base.Dispose disposes it with the other children.
				if( !Controls.Contains( m_linePanel ) ){
					m_linePanel.Dispose();
					m_linePanel = null;
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// 部品ツールバーボタンウィジェットのオン / オフ状態の変更を表示ウィジェットに反映する
		/// </summary>
		/// <param name="on">ボタンウィジェットのオン / オフ状態 : true 選択状態, false 非選択状態</param>
		/// <return>処理結果 : true 成功, : false 失敗</return>
		private bool BuildCheckedChanged( bool on ) {
			bool ret = true;
			// BeginUpdate and EndUpdate bracket every branch, so an early return added between
			// them would leave drawing suspended.
			ControllUpdater.BeginUpdate( this );
			if( on ){
				//　行線ウィジェットを保護し、非表示とする
				m_linePanel.Visible = false;
				// The line and the content share row 1, so the one not shown must be removed
				// before the other is added.
				if( Controls.Contains( m_linePanel ) )
					Controls.Remove( m_linePanel );
				//　パネルウィジェットを配下に置く
				// A panel that already has its window (moved in from the popup or from an earlier
				// box) was added while this box had none, and Mono leaves that window outside the
				// box; taken out and added again, it is shown inside.
				if( Controls.Contains( m_panel ) )
					Controls.Remove( m_panel );
				m_panel.Visible = true;
				// Controls.Add without a cell places the panel in the next free cell; this relies
				// on the line having just been removed from row 1.
				Controls.Add( m_panel );
				
				RowStyles[ (int)ROW.Panel ] = new RowStyle( SizeType.Percent, 100 );
				// Size(0, 0) clears the height limits set while closed, so an open box can grow
				// with its content.
				this.MinimumSize = new Size( 0, 0 );
				this.MaximumSize = new Size( 0, 0 );
				m_panel.Dock = DockStyle.Fill;
				
				//　最後のツールバーの場合 : 下部にマージンを設ける
				if( m_toolBox != null ){
					if( m_toolBox.GetLastBox() == m_button.ButtonText ){
							// Only the last open box gets a 5 px bottom margin, so its content
							// does not touch the bottom edge.
							m_panel.Margin = new Padding( 5, 0, 5, 5 );
					}else{
						m_panel.Margin = new Padding( 5, 0, 5, 0);
					}
				}
			}else{
				//　パネルウィジェットを保護し、非表示とする
				m_panel.Visible = false;
				if( Controls.Contains( m_panel ) )
					Controls.Remove( m_panel ); 
				
				//　行線ウィジェットを配下に置く
				if( m_toolBox != null ){
					//　最後のツールバーの場合
					if( m_toolBox.GetLastBox() == m_button.ButtonText ){
						m_linePanel.Visible = false;
						RowStyles[ (int)ROW.Panel ] = new RowStyle( SizeType.Absolute, 0 );				
						// A closed last box is pinned to exactly the header height of 34 px.
						this.MinimumSize = new Size( 0, (int)DesignerToolBoxButton.BUTTON_HEIGHT );
						this.MaximumSize = new Size( 0, (int)DesignerToolBoxButton.BUTTON_HEIGHT );
					}else{
						//　行線ウィジェットを支配下に置く / サイズ:1
						m_linePanel.Visible = true;
						Controls.Add( m_linePanel );
						RowStyles[ (int)ROW.Panel ] = new RowStyle( SizeType.Absolute, 1 );						
						// A closed box is 34 + 1 = 35 px high: the header plus the 1 px line row.
						this.MinimumSize = new Size( 0, (int)DesignerToolBoxButton.BUTTON_HEIGHT + 1 );
						this.MaximumSize = new Size( 0, (int)DesignerToolBoxButton.BUTTON_HEIGHT + 1 );
					}
				}
			}
			ControllUpdater.EndUpdate( this );
			return ret;
		}
		#endregion ---------- ローカルメソッド
		#region ---------- LS向けのメソッド
		/// <summary>
		/// checked プロパティを外部に公開する
		/// </summary>
		public bool Checked {
			get {
				// The button holds the open state, so the panel keeps no separate copy.
				return m_button.Checked;
			}
			set {
				m_button.Checked = value;
				// Setting the same value again still rebuilds the layout.
				BuildCheckedChanged( m_button.Checked );
			}
		}
		/// <summary>
		/// ボタンのテキスト情報を公開する
		/// </summary>
		public string ButtonText {
			get {
				return m_button.ButtonText;
			}
		}
		/// <summary>
		/// 外部からボタンの setNotify イベントをハンドリングするイベント
		/// </summary>
		public event SetEventHandler SetNotify;
		//　isu end
		#endregion ---------- LS向けのメソッド
	}
	/// <summary>
	/// These keys are the Key values the header button puts in its SetNotify arguments.
	/// </summary>
	public class DesignerToolBoxDefine {
		public const string EVENT_KEY_CHECKED = "checked";
		public const string EVENT_KEY_PIN_CLICKED = "pin_clicked";
		public const string EVENT_KEY_CLOSE_CLICKED = "close_clicked";
	}
}
