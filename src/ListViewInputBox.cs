/*
 * Shows a one-line text box over one cell of a ListView row so the cell can be edited in place,
 * and reports the result once through FinishInput. The constructor places the box over the cell
 * and hooks Return, Escape and focus loss. Each of these leads into Finish, which hides the box
 * and raises the event with the chosen text in InputEventArgs.Label.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Designer.Widget;

public class ListViewInputBox : ContextMenuFilteredTextBox
{
	//CustomizedEventArgsクラス
	public class InputEventArgs : System.EventArgs
	{
		private ListViewItem m_item = null;
		public ListViewItem Item
		{
			get
			{
				return m_item;
			}
			set
			{
				m_item = value;
			}
		}
		private string m_label = string.Empty;
		public string Label
		{
			get
			{
				return m_label;
			}
			set
			{
				m_label = value;
			}
		}
	}

	//CustomizedEventHandler
	public delegate void InputEventHandler( object sender, InputEventArgs e );

	//CustomizedEvent
	public event	InputEventHandler FinishInput;

	/// <summary>
	/// Created in the constructor. Its Label first holds the row's sub-item 1 text, which Escape
	/// hands back as the result; Finish then overwrites it with the final text.
	/// </summary>
	private InputEventArgs m_args = null;

	//編集終了したかのフラグ
	//KeyDown周りで編集終了させるとコールバック伝搬してしまって処理順序が保証されないので
	//強制的にフラグを立てる
	private bool m_finished = false;

	//Dispose済み判定用
	private bool m_disposed = false;

	//コンストラクタ
	public ListViewInputBox( ListView parent, ListViewItem item, int subitem_index )
	{
		//アーギュメント生成
		m_args = new InputEventArgs();
		m_args.Item = item;
		m_args.Label = item.SubItems[ 1 ].Text;

		//どこに貼り付けるか決定していく
		int x = 0;
		// The box's left edge is the sum of the widths of the columns before the edited one; for
		// index 1 with a 30-pixel first column, x is 30.
		for( int i = 0; i < subitem_index; i++ )
		{
			x += parent.Columns[ i ].Width;
		}
        int subItemWidth = item.SubItems[subitem_index].Bounds.Width;
        // The box is 4 pixels shorter than the cell and sits 1 pixel above the item's top.
        int subItemHeight = item.SubItems[subitem_index].Bounds.Height - 4;
		//Listに貼り付け＆移動＆リサイズ
		this.Parent = parent;
		this.Size = new Size( subItemWidth, subItemHeight );
		this.Left = x;
		this.Top = item.Position.Y - 1;
		this.Text = item.SubItems[subitem_index].Text;

		//アクション
		LostFocus += new EventHandler( textbox_LostFocus );
		ImeMode = ImeMode.NoControl;
		Multiline = false;
		KeyDown += new KeyEventHandler( textbox_KeyDown ); 
		Focus();
	}

	//廃棄
	protected override void Dispose( bool disposing )
	{
		if( m_disposed )
		{
			return;
		}
		if( disposing )
		{
			//イベントハンドラ(Hook)からの解除
			LostFocus -= new EventHandler( textbox_LostFocus );
			KeyDown -= new KeyEventHandler( textbox_KeyDown ); 
		}
		
		//TextBoxの破棄
		base.Dispose( disposing );

		m_disposed = true;
    }

	//キー押下イベント
	private void textbox_KeyDown( object sender, KeyEventArgs e )
	{
		if( e.KeyCode == Keys.Return )
		{
			//確定
			Finish( this.Text );
		}
		else if( e.KeyCode == Keys.Escape )
		{
			//キャンセル(入力前を出せば強制的に終了するので)
			Finish( m_args.Label );
		}
	}

	//フォーカス消失イベントハンドラ
	private void textbox_LostFocus(object sender, EventArgs e)
	{
		//確定(失った時点で現在の値をそのまま出せば強制的に終了するので)
		Finish( this.Text );
	}

	//終了処理
	private void Finish( string new_name )
	{
		// Return, Escape and focus loss can each reach here, so the flag lets only the first call
		// raise FinishInput.
		if( ! m_finished )
		{
			m_finished = true;
			this.Hide();

			m_args.Label = new_name;
			if( this.FinishInput != null )
			{
				this.FinishInput( this, m_args );
			}
		}
	}
}
