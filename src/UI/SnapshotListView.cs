/*
 * Lists the presets of the selected parameter group as rows of number, label and fade time, and
 * turns edits of them into connector requests. Setup registers the view among the database's
 * controllers and subscribes to the parameter-set tree view. When that view reports another group,
 * buildListView rebuilds the rows, a row-to-preset map and a SetNotify hook on each preset, so
 * later preset changes redraw their own row. Selections and rebuilds are passed on through this
 * view's SetNotify. Double-clicks open an in-place label editor or a fade-time dialog, sent as
 * cmdSeq_SSEdit. SnapshotHeader paints titles aligned to the columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using Designer.Memory;
using Designer.Core;
using Designer.Widget;
using Designer.Properties;

namespace Designer.UI
{
	//item 管理用(Handle付いてない時にBeginInvoke呼ぶと止まる・・・)
	public class SnapshotListView : ListView
	{
		/// <summary>
		/// Raised with the shown or selected preset in InfoEventArgs.Info, or with null when
		/// buildListView gets a null group.
		/// </summary>
		public event SetEventHandler SetNotify;
		//領域変更通知用のイベント
		public event EventHandler CustomClientSizeChanged;

		public const int COL_NO_WIDTH = 30;
		public const int COL_FADE_WIDTH = 75;

		//CONST
		private enum LISTVIEW_COL : int
		{
			NO,
			LABEL,
			FADE,
			/// <summary>
			/// Column count, 3; AdjustColumnSize and SnapshotHeader.OnPaint do nothing until the
			/// view has that many columns.
			/// </summary>
			NUM
		}

		//関連参照
		private LocalDatabase m_localDB;

		//選択中のParameterGroup
		private SumParameterGroup m_selectedPrmGroup;
		public SumParameterGroup SelectParameterGroup
		{
			get { return m_selectedPrmGroup; }
		}

		//Snapshot行格納・リバース参照
		private Dictionary<ListViewItem, SumParameterGroupPreset> m_snapshotListViewItems;
        /// <summary>
        /// The handler hooked on each listed preset, kept so that buildListView and Dispose can
        /// unhook exactly the delegate that was added.
        /// </summary>
        private Dictionary<SumParameterGroupPreset, SetEventHandler> m_snapshotSetEvents;

		//編集参照
		private ParameterSetsTreeView m_prmSetsTreeView;

		private System.ComponentModel.IContainer components;

        public SnapshotListView()
		{
			InitializeComponent();
			this.InitializeWidget();
		}
        public SnapshotListView(IContainer container) 
		{
			container.Add(this);
			InitializeComponent();
			this.InitializeWidget();
		}

        #region Snapshot
        /// <summary>
        /// Adds the three columns and sizes the label column to fill what the fixed number and fade
        /// columns leave of the client width; a 300-pixel client area gives it 300 - 30 - 75 = 195.
        /// </summary>
        private bool InitializeWidget()
		{
            bool result = true;

			//ColumnHeaderセットアップ
			ColumnHeader noHeader = new System.Windows.Forms.ColumnHeader();
			ColumnHeader labelHeader = new System.Windows.Forms.ColumnHeader();
			ColumnHeader fadeHeader = new System.Windows.Forms.ColumnHeader();
			ColumnHeader[] colHeaderRegValue = { noHeader, labelHeader, fadeHeader };
			this.Columns.AddRange( colHeaderRegValue );

            noHeader.Width = COL_NO_WIDTH;
            fadeHeader.Width = COL_FADE_WIDTH;

            int tempWidth = this.ClientRectangle.Width;
            //カラム幅調整
            for (int i = 0; i < this.Columns.Count; i++)
            {
                if (i != (int)LISTVIEW_COL.LABEL)
                {
                    tempWidth -= this.Columns[i].Width;
                }
            }
            labelHeader.Width = tempWidth;
            this.AutoResizeColumns(ColumnHeaderAutoResizeStyle.None);

			//パラメータセットのスナップショットリスト
			this.m_snapshotListViewItems = new Dictionary<ListViewItem, SumParameterGroupPreset>();
			this.m_snapshotSetEvents = new Dictionary<SumParameterGroupPreset, SetEventHandler>();

            return result;
        }

		//使用前にコールすること
        //初期化脱落の場合は、falseで返してtabControl側で破棄する予定です
		public bool Setup( LocalDatabase localDB)
		{
            // listView_FinishInput, EditFadeTime and the drag code all read m_localDB, which is
            // assigned only here, so this has to run before those paths are used.
            bool bReturn = true;

			//DataSource紐付け＆イベント登録
			this.m_localDB = localDB;

            this.m_localDB.Controllers.AddInfo(this);
            ParameterSetsTreeView prmSetsTreeView;
            // Every ParameterSetsTreeView found in the controller list gets the handler; the field
            // keeps the last one found, which Dispose later unhooks.
            foreach (object control in this.m_localDB.Controllers)
            {
                prmSetsTreeView = control as ParameterSetsTreeView;
                if (prmSetsTreeView != null)
                {
                    this.m_prmSetsTreeView = prmSetsTreeView;
                    this.m_prmSetsTreeView.SetNotify += new SetEventHandler(this.notifySetPrmSetsTreeView);
                }
            }
            // Owner drawing makes OnDrawSubItem paint every cell, including the selection colours.
            this.OwnerDraw = true;

			return bReturn;
		}

		//選択したSnapshotを返す
		//NULLが返ったら未選択
		public SumParameterGroupPreset GetSelectSnapshot()
		{
			SumParameterGroupPreset snapShot = null;

			// Only the first selected row is considered, and a row missing from the map also
			// yields null.
			if( 0 < this.SelectedItems.Count )
			{
				snapShot = this.getSnapshot( this.SelectedItems[ 0 ] );
			}

			return snapShot;
		}

		//Label編集モード
		protected override void OnDoubleClick(EventArgs e)
		{
			// With nothing selected the item is null and the check below returns.
			ListViewItem item = ( 0 < this.SelectedItems.Count ) ? this.SelectedItems[ 0 ] : null;

			//ラベルとフェイドタイムが選択されている時のみ編集開始
			if( null == item )
			{
				return;
			}
			// Rows with an empty label cell cannot be edited. buildListView also leaves the fade
			// cell blank for such presets.
			if( item.SubItems[ (int)LISTVIEW_COL.LABEL ].Text == string.Empty )
			{
				return;
			}

            //PS/VC/SS操作時の情報編集ロック
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                // While the setup check reports true, editing is refused with a warning.
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

			//もしFadeの領域だったらダイアログ呼び出し
			Point ptClient = this.PointToClient( Cursor.Position );
			// The cursor position, not the selected row, decides which cell was hit. Only the fade
			// and label cells start an edit; the number cell does nothing.
			ListViewHitTestInfo info = this.HitTest( ptClient );
			if( (info.Item != null) && (info.SubItem != null) )
			{
				if( info.Item.SubItems[ (int)LISTVIEW_COL.FADE ] == info.SubItem )
				{
					this.EditFadeTime();
				}
				else if ( info.Item.SubItems[ (int)LISTVIEW_COL.LABEL ] == info.SubItem )
				{
					//Labelの部分
					ListViewInputBox inputBox = new ListViewInputBox( this, info.Item, (int)LISTVIEW_COL.LABEL );
					// The result arrives in listView_FinishInput, which only sends a request. The
					// row text changes in notifyPrmGroupPresetSeted when the preset raises
					// SetNotify.
					inputBox.FinishInput += 	new ListViewInputBox.InputEventHandler( this.listView_FinishInput );
					inputBox.Show();
				}
			}

			base.OnDoubleClick( e );
		}

        //ドラッグ＆ドロップ
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);

            // Any exception is written to debug output, and the drag is simply not started.
            try
            {
                // ListViewアイテムをドラッグする場合
                ListViewItem item = e.Item as ListViewItem;
                if(item != null)
                {
                    string dragString = this.createDragString(item);

                    // ListViewItemにdragStringが設定されていたら、DragDropイベントを開始する
                    if(0 < dragString.Length)
                    {
                        // The drag starts only when createDragString produced text; an empty
                        // string means the row could not be converted.
                        this.DoDragDrop(dragString, DragDropEffects.All);
                    }
                }
            }
            catch(Exception ex)
            {
            	System.Diagnostics.Debug.WriteLine( "SnapshotListView.OnItemDrag: " + ex.ToString() );
            }
        }

        private string createDragString(ListViewItem item)
        {
            string dragString = string.Empty;

            try
            {
                // DragDataConverter builds the text from the preset's parent group, the current
                // diagram view's device and the preset number. A row not in the map, a missing tab
                // control or a missing view throws here; the catch turns that into an empty
                // string.
                SumParameterGroupPreset snapshot = this.getSnapshot(item);
                SumParameterGroup prmGroup = snapshot.Parent as SumParameterGroup;
                DeviceTabControl tabControl = this.m_localDB.GetControllerObject(typeof(DeviceTabControl)) as DeviceTabControl;
                DiagramView diagramView = tabControl.GetCurrentView() as DiagramView;
                DragDataConverter.cnv(ref dragString, prmGroup, diagramView.Device, snapshot.No);
            }
            catch(Exception ex)
            {
                dragString = string.Empty;
            	System.Diagnostics.Debug.WriteLine( "SnapshotListView.createDragString: " + ex.ToString() );
            }

            return dragString;
        }
        #endregion Snapshot

        #region Column調整

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged( e );

			//自分でいじったのではAutoResizeで調整されないのでBeginInvokeで即実行キューに入る
			//但し、ハンドルが生成されていないとBeginInvokeで止まってしまうので(Howto的には禁止)
			//生成しているかで直接イベントハンドラを呼び出すかBeginInvokeで呼び出すか調整する
			if( this.IsHandleCreated )
			{
				// With a handle, the column update is queued through BeginInvoke so it runs after
				// the current size change finishes. Without a handle it runs directly, as the
				// comment above explains.
				this.BeginInvoke( new MethodInvoker( this.AdjustColumnSize ),null );
			}
			else
			{
				this.AdjustColumnSize();
			}
		}

		//上でも下でも調整値に入るので分けたほうがいい感じ
		private void AdjustColumnSize()
		{
			// Before InitializeWidget has added all three columns there is nothing to size.
			if( this.Columns.Count < (int)LISTVIEW_COL.NUM )
			{
				return;
			}
            
			int tempWidth = this.ClientRectangle.Width;
            //カラム幅調整
			for( int i = 0; i < this.Columns.Count; i++ )
			{
				if( i != (int)LISTVIEW_COL.LABEL )
				{
					tempWidth -= this.Columns[ i ].Width;
				}
			}
			// The label column takes the rest, clamped at 0; a 90-pixel area gives 90 - 30 - 75 =
			// -15, so the width becomes 0.
			this.Columns[ (int)LISTVIEW_COL.LABEL ].Width = Math.Max( tempWidth, 0 );

			//リサイズイベント発行
			if (this.CustomClientSizeChanged != null)
			{
				// SnapshotHeader listens to this event to repaint its titles at the new column
				// widths.
				this.CustomClientSizeChanged(this, new EventArgs());
			}
		}

        #endregion Column調整

        #region スナップショットイベント関係
		//スナップショットテーブル切り替え時
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			//スナップショットが渡されたら通知
			//渡されなかった場合はDesignerのモニターと不一致起こすのでなにもしない
			SumParameterGroupPreset snapshot = this.getSnapshot( e.Item );
			// Rows outside the map give null, so nothing is sent for them.
			if( snapshot != null )
			{
				this.sendNotifySnapshot( snapshot );
			}
		}

		//スナップショットリストView変更通知
		private void listView_FinishInput(object sender, ListViewInputBox.InputEventArgs e)
		{
			//ラベルが空欄の時
			if( e.Label == string.Empty )
			{
				// An empty label ends the edit without sending a request.
				return;
			}

			//スナップショットが取得できなかったら終わり
			SumParameterGroupPreset snapshot = this.getSnapshot( e.Item );
			if( snapshot == null )
			{
				return;
			}

			//親パラメータグループが参照できなかったら抜ける
			SumParameterGroup parameterGroup = snapshot.Parent as SumParameterGroup;
			if( parameterGroup == null )
			{
				return;
			}

            //通信要求イベント
            Dictionary<string, object> body = new Dictionary<string, object>();
            // The rename request carries the group ID as a braced GUID ("B" format), the preset
            // number, the new name and the preset's current fade time unchanged.
            body.Add("_venueNo", m_localDB.SystemNo);
            body.Add("prmGroupID", parameterGroup.ID.ToString("B"));
            body.Add("prmGroupPresetNo", snapshot.No);
            body.Add("name",  e.Label);
            body.Add("prmGroupPresetFadeTime", snapshot.FadeTime);
            ConnecterInterface.set("cmdSeq_SSEdit", body);
		}

		//ParameterGroupが切り替わったとき
		private void notifySetPrmSetsTreeView(object sender, InfoEventArgs e)
		{
			SumParameterGroup prmGroup = e.Info as SumParameterGroup;
			// The rows are rebuilt only for a different group and only while the database is not
			// Busy; picking the same group again keeps the current rows and selection.
			if( ( prmGroup != this.m_selectedPrmGroup ) && ( ! this.m_localDB.Busy ) )
			{
				this.buildListView( prmGroup );
			}
		}
		
		//スナップショットが変化した場合
		private void notifyPrmGroupPresetSeted( object sender, InfoEventArgs e )
		{
			//渡されたParameterGroupPresetを保管しているので通常とは逆引き
			SumParameterGroupPreset snapshot = e.Info as SumParameterGroupPreset;
			if( snapshot != null )
			{
				// Maps from preset back to row with a reverse search, because the map is keyed by
				// row.
				ListViewItem item = this.getSnapshotListViewItem( snapshot );
				if( item != null )
				{
					item.SubItems[ (int)LISTVIEW_COL.LABEL ].Text = snapshot.Label;
                    // The fade cell is filled only for labelled presets, the same rule
                    // buildListView uses for new rows.
                    if (snapshot.Label != "")
                        item.SubItems[(int)LISTVIEW_COL.FADE].Text = this.FadeTimeString(snapshot.FadeTime);
                    else
                        item.SubItems[(int)LISTVIEW_COL.FADE].Text = "";

					//変更イベントを通知する
					this.sendNotifySnapshot( snapshot );
				}
			}
		}
        #endregion スナップショットイベント関係

        #region スナップショットリスト関係
		//ListViewItemを作成する
		//SumParameterGroupが既に保管されている場合は綺麗に削除する(参照の解除含む)
		//選択中パラメータグループとして保管してある
		private bool buildListView( SumParameterGroup prmGroup )
		{
			bool bReturn = true;

			//とりあえず表示しているスナップショット一覧を削除する
			this.Items.Clear();
			//Snapshot管理構造体削除(インスタンス参照の解除)
			this.m_snapshotListViewItems.Clear();
            //コンテナ内から参照を削除する
            foreach (KeyValuePair<SumParameterGroupPreset, SetEventHandler> pair in this.m_snapshotSetEvents)
            {
                // Handlers are unhooked before the table is cleared; otherwise presets of the
                // previous group would keep calling notifyPrmGroupPresetSeted for rows that no
                // longer exist.
                pair.Key.SetNotify -= pair.Value;
            }
            //Snapshot管理用テーブル削除(インスタンス参照の解除)
            this.m_snapshotSetEvents.Clear();

			//スナップショット更新
			if( ( prmGroup != null ) && ( prmGroup.Label != "All Parameters" ) )
			{
				//スナップショットは0はじまりの表示
				for( int i = 0; i < prmGroup.Presets.Count; i++ )
				{
					//SnapShotの表示
					SumParameterGroupPreset paramPreset = prmGroup.Presets[ i ];
					// Cells in LISTVIEW_COL order: display number, label, and a fade cell that
					// stays blank unless the preset has a label.
					string[] works = new string[]{ paramPreset.GetDisplayNo(), paramPreset.Label, "" };
					ListViewItem tmpItem = new ListViewItem( works );
					if( paramPreset.Label != "" )
						tmpItem.SubItems[ (int)LISTVIEW_COL.FADE ].Text = this.FadeTimeString( paramPreset.FadeTime );
                    Items.Add(tmpItem);
					// getSnapshot and the selection, drag and edit handlers use this map to get
					// from a row back to its preset.
					m_snapshotListViewItems.Add(tmpItem, paramPreset);

					//イベントをフックして変更をリアルタイムに表示できる用にしておく
					SetEventHandler tmpHandler = new SetEventHandler( this.notifyPrmGroupPresetSeted );
					m_snapshotSetEvents.Add( paramPreset, tmpHandler );
					paramPreset.SetNotify += tmpHandler;
				}
			}
			// The number and fade columns are reset to their constants, and the label column again
			// gets whatever remains of the client width.
			Columns[ (int)LISTVIEW_COL.NO ].Width = COL_NO_WIDTH;
            Columns[(int)LISTVIEW_COL.FADE].Width = COL_FADE_WIDTH;
            //カラム幅調整
            int tempWidth = this.ClientRectangle.Width;
            for( int i = 0; i < Columns.Count; i++)
            {
                if( i != (int)LISTVIEW_COL.LABEL )
                {
                    tempWidth -= Columns[ i ].Width;
                }
            }
            Columns[ (int)LISTVIEW_COL.LABEL ].Width = tempWidth;

			//パラメータグループ確定
			this.m_selectedPrmGroup = prmGroup;
			//スナップショットが存在していたら最初のスナップショットを表示する
			if( prmGroup != null )
			{
				// For the "All Parameters" group no rows are built, so nothing is selected or
				// sent; a null group sends null instead, through the else branch.
				if( ( 0 < this.Items.Count ) && ( 0 < prmGroup.Presets.Count ) )
				{
					this.Items[ 0 ].Selected = true;
					this.Items[ 0 ].Focused = true;
					//変更イベントを通知する
                    //※呼んでしまうとSNAPSHOT選択表記に置換えてしまう・・・
					this.sendNotifySnapshot( prmGroup.Presets[ 0 ] );
				}
			}
            else
            {
				//NULLで変更を投げてForceStopをかける
                sendNotifySnapshot(null);
            }

			return bReturn;
		}

		//スナップショットに合わせてViewを探す
		private ListViewItem getSnapshotListViewItem( SumParameterGroupPreset snapshot )
		{
			// A linear search of the row map. It returns null when the preset has no row, for
			// example after a rebuild for another group.
			ListViewItem item = null;
			foreach( KeyValuePair<ListViewItem, SumParameterGroupPreset> pair in this.m_snapshotListViewItems )
			{
				if( pair.Value == snapshot )
				{
					item = pair.Key;
					break;
				}
			}
			return item;
		}

		private SumParameterGroupPreset getSnapshot( ListViewItem item )
		{
			SumParameterGroupPreset snapShot = null;
			// A row that is not in the map gives null rather than an exception.
			if( this.m_snapshotListViewItems.ContainsKey( item ) )
			{
				snapShot = this.m_snapshotListViewItems[ item ];
			}
			return snapShot;
		}

		//スナップショット選択変更通知
		private bool sendNotifySnapshot( SumParameterGroupPreset snapshot )
		{
			// Always returns true; the result carries no information for callers.
			bool bReturn = true;

			InfoEventArgs info = new InfoEventArgs();
			info.Info = snapshot;
			if( this.SetNotify != null )
			{
				this.SetNotify( this, info );
			}

			return bReturn;
		}

        #endregion スナップショットリスト関係

        #region FadeTime
		//フェイドタイムの表示文字列に変換する
		private string FadeTimeString( float fade )
		{
			//時刻に変換(3600で割ると時間)
			float hour = (float)Math.Floor( fade / 3600.0f );
			// Splits seconds into hours, minutes and seconds; 3725.5 gives hour 1, remainder
			// 125.5, min 2 and sec 5.5, shown as "1:02:05.5".
			float LeftDataMin = ( fade - ( hour * 3600.0f ) );
			float min = (float)Math.Floor( LeftDataMin / 60.0f );
			float sec = ( LeftDataMin - ( min * 60.0f ) );

			// The seconds are passed as text already shaped by "00.0", so they show two integer
			// digits and one decimal.
			return string.Format( "{0}:{1:D2}:{2:D2}", int.Parse( Math.Floor( hour ).ToString() ), int.Parse( Math.Floor( min ).ToString() ), sec.ToString( "00.0" ) );
		}

		//フェイドタイムを編集する
		//図全損は本関数が呼ばれたときは関数先で抜ける想定とする
		public bool EditFadeTime()
		{
            //PS/VC/SS操作時の情報編集ロック
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                // Same edit lock as in OnDoubleClick; the call returns false without opening the
                // dialog.
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "Snapshot", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                return false;
            }

			//選択しているスナップショットを取得
			SumParameterGroupPreset snapshot = this.GetSelectSnapshot();
			if( snapshot == null )
			{
				return false;
			}

			//FadeTimeの設定
			using( FadeTimeDialog dialog = new FadeTimeDialog( snapshot.FadeTime ) )
			{
                // Places the dialog near the cursor, passing the distance from the cursor to the
                // view's right edge.
                Utility.SetDlgStartPositionCursorNear(dialog, Cursor.Position, false, this.DisplayRectangle.Width - this.PointToClient(Cursor.Position).X);

                DialogResult reply = dialog.ShowDialog();
				// On OK the new fade time goes out as cmdSeq_SSEdit with the existing label; the
				// row itself is not updated here.
				if( reply == DialogResult.OK )
				{
					SumParameterGroup prmGroup = this.SelectParameterGroup;
					if( prmGroup == null )
					{
						return false;
					}

                    //通信要求イベント
                    Dictionary<string, object> body = new Dictionary<string, object>();
                    body.Add("_venueNo", m_localDB.SystemNo);
                    body.Add("prmGroupID", prmGroup.ID.ToString("B"));
                    body.Add("prmGroupPresetNo", snapshot.No);
                    body.Add("name",  snapshot.Label);
                    body.Add("prmGroupPresetFadeTime", dialog.FadeTime);
                    ConnecterInterface.set("cmdSeq_SSEdit", body);
				}
			}

			// Returns false only for the lock, no selection or no group; a cancelled dialog still
			// returns true.
			return true;
		}

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            Graphics g = e.Graphics;
            ListViewItem item = e.Item;
            Rectangle rectangle = e.Bounds;
            ListViewItem.ListViewSubItem subItem = e.SubItem;

            // Only the first selected row gets the selection look: system highlight colours while
            // the view has focus, a fixed grey with normal text otherwise.
            ListViewItem selected = ( 0 < SelectedItems.Count ) ? SelectedItems[0] : null;
            if (item == selected)
            {
                Color backColor = Color.Empty;
                Color foreColor = Color.Empty;
                if (this.Focused)
                {
                    backColor = System.Drawing.SystemColors.Highlight;
                    foreColor = SystemColors.HighlightText;
                }
                else
                {
                    backColor = Color.FromArgb(180, 180, 180);
                    foreColor = this.ForeColor;
                }
                    
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    g.FillRectangle(backBrush, rectangle);
                }
    
                // In both branches the text is drawn 2 pixels right of and below the cell's
                // corner.
                rectangle.Y += 2;
                rectangle.X += 2;
                using (SolidBrush foreBrush = new SolidBrush(foreColor))
                {
                    g.DrawString(subItem.Text, this.Font, foreBrush, rectangle.Location);
                }
            }
            else
            {
                using (SolidBrush backBrush = new SolidBrush(this.BackColor))
                {
                    // Unselected cells are cleared from 1 pixel further left than the cell bounds.
                    g.FillRectangle(backBrush, new Rectangle(rectangle.X - 1, rectangle.Y, rectangle.Width, rectangle.Height));
                }
    
                rectangle.Y += 2;
                rectangle.X += 2;
                using (SolidBrush foreBrush = new SolidBrush(subItem.ForeColor))
                {
                    g.DrawString(subItem.Text, this.Font, foreBrush, rectangle.Location);
                }
            }
        }
        #endregion FadeTime

        #region Dispose&Initialize
		//廃棄
		protected override void Dispose(bool disposing)
		{
			if(disposing && (this.m_localDB != null))
			{
                // m_localDB is set only by Setup, so a view that was never set up skips this.
                this.m_localDB.Controllers.Remove(this);
			}
			// Unhooks the tree view handler and every preset handler, so neither source keeps
			// calling this disposed view.
			if( disposing )
			{
           		//Designer CDB
				if( m_prmSetsTreeView != null )
				{
            		m_prmSetsTreeView.SetNotify -= new SetEventHandler( notifySetPrmSetsTreeView );
				}
                
                //コンテナ内から参照を削除する
                foreach (KeyValuePair<SumParameterGroupPreset, SetEventHandler> pair in this.m_snapshotSetEvents)
                {
                    pair.Key.SetNotify -= pair.Value;
                }
			}
			if( disposing && (components != null) )
			{
				this.components.Dispose();
                this.components = null;
			}

			base.Dispose( disposing );
		}

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Dispose&Initialize
	}

	//ヘッダー描画用
    public class SnapshotHeader : Control
    {
        /// <summary>
        /// Titles matched by index to the list view's columns; OnPaint needs at least this many
        /// columns to draw.
        /// </summary>
        private readonly String[] HEADER_NAME = { "No", "Name", "Fade Time" };
        private readonly Color LINE_COLOR = Color.FromArgb( 153, 153, 153 );
        private readonly Color STR_COLOR = Color.FromArgb( 51, 51, 51 );

        /// <summary>
        /// Left offset of the first title and its underline.
        /// </summary>
        private const int PADDING = 4;
        private const int X_MARGIN = 1;
        private const int Y_MARGIN = 3;
        /// <summary>
        /// Each underline stops this many pixels short of its column's right edge, which leaves a
        /// gap between columns.
        /// </summary>
        private const int INTERVAL = 5;
        private const int STR_PEN_WIDTH = 1;

		private SnapshotListView m_listView;
		private bool m_disposed;

		public SnapshotHeader()
		{
        }

		//仮想メソッドを記述する
		protected override void Dispose( bool disposing )
		{
			// Repeated Dispose calls return here, so the handler is not removed twice.
			if( m_disposed )
			{
				return;
			}
			if( disposing )
			{
				//イベントフック解放
				if( m_listView != null )
				{
					this.m_listView.CustomClientSizeChanged -= new EventHandler( this.m_listView_ClientSizeChanged );
					//イベントフック解放したのでリストビュー解放
					m_listView = null;
				}

				//SnapShotHeaderの、アンマネージ リソースを解放はBaseで
				//マネージ リソースを解放を実施
				GC.SuppressFinalize( this );
			}
			base.Dispose( disposing );
			m_disposed = true;
		}

		//リストビューのイベントをフックする
		public bool SetListview( SnapshotListView listView )
		{
			bool bReturn = true;

			try
			{
				// Hooking needs a live list view with a created handle; otherwise false is
				// returned and nothing is hooked.
				if( ( listView == null ) || ( listView.IsDisposed ) || ( ! listView.IsHandleCreated ) )
				{
					bReturn = false;
				}
				else
				{
					m_listView = listView;
					this.m_listView.CustomClientSizeChanged += new EventHandler( m_listView_ClientSizeChanged );
				}
			}
			catch(Exception ex)
			{
				m_listView = null;
				bReturn = false;

            	System.Diagnostics.Debug.WriteLine( "SnapshotListView.SetListview: " + ex.ToString() );
			}

			return bReturn;
		}

		//リサイズイベントが来たら、描画を再度呼んで強制的に再描画する事でListViewのカラム幅とあわせる
		private void m_listView_ClientSizeChanged( object sender, EventArgs e )
		{
            using (Graphics g = this.CreateGraphics())
            {
                // Paints straight away on a new Graphics instead of waiting for a repaint, so the
                // titles follow the column widths as soon as they change.
                this.OnPaint(new PaintEventArgs(g, this.Bounds));
            }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if( m_listView == null )
			{
				return;
			}
			// Without all three columns the titles cannot be placed, so nothing is painted.
			if( m_listView.Columns.Count < HEADER_NAME.Length )
			{
				return;
			}

            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
            using (SolidBrush lineBrush = new SolidBrush(LINE_COLOR))
            using (SolidBrush strBrush = new SolidBrush(STR_COLOR))
			using (Pen pen = new Pen(lineBrush, STR_PEN_WIDTH))
			{
				try
				{
					//Graphics変数
					Graphics dest = e.Graphics;
					dest.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

					//バック塗りつぶし
					dest.FillRectangle( backBrush, this.DisplayRectangle );

					//Format的に文字間が空くので左のポジション調整用(描画開始位置調整用)にカウントする
					int x = PADDING;
					// x walks across the columns: with widths 30, 195 and 75, titles start at 5,
					// 35 and 230, and underlines run 4–29, 34–224 and 229–299 along the bottom
					// row.
					for( int i = 0; i < m_listView.Columns.Count; i++ )
					{
						ColumnHeader colHead = m_listView.Columns[ i ];
						//線で横線引く
						dest.DrawLine( pen, new Point( x, this.Height - 1 ), new Point( x + colHead.Width - INTERVAL, this.Height - 1 ) );

						//文字列を描画
						Font font;
						// Uses a point-to-pixel converted font when the conversion succeeds,
						// otherwise the control's own font.
						if (!Utility.ConvertFontUnitPt2Pix(this.Font, out font))
						{
							font = this.Font;
						}
						dest.DrawString( HEADER_NAME[ i ], font, strBrush, new Point( x + X_MARGIN, Y_MARGIN ) );

						x += colHead.Width;
					}
				}
				catch(Exception ex)
				{
            		System.Diagnostics.Debug.WriteLine( "SnapshotListView.OnPaint: " + ex.ToString() );
				}
			}

			//ベース側のOnPaint呼び出し(ユーザーイベント引っかける)
			base.OnPaint(e);
		}
    }
}
