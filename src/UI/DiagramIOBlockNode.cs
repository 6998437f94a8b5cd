/*
 * Represents an I/O block as a node inside a user block: a rectangle icon with numbered channel
 * ports on its left and right sides, one top text label, and a saved DiagramIOBlockNodeInfo held
 * in UserObject. The constructor runs InitializeWidget, which builds the icon and label through
 * the CreateIcon and CreateLabel overrides and adds ports labelled from the channel range that
 * GetChannelIndex parses out of Type; only after that is the info object attached. LayoutChildren
 * grows the icon to fit its visible ports and labels, clamps and grid-rounds the size, and lays
 * out the right ports again, while RelocationOffset, ResizeOffset and GetSizeOffset snap location
 * and size to the grid. The same channel arithmetic maps this node's ports to the parent user
 * block's ports for the SoundFlow label commands, ID matching and port lookups. A context menu is
 * built lazily, cached, and has its enabled states refreshed from the DiagramView each time it is
 * requested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

using Northwoods.Go;

using Designer.Memory;
using Designer.Core;

namespace Designer.UI
{
    [Serializable]
    public class DiagramIOBlockNode : GoGeneralNode, IDiagramNode, IDisposable
    {
        #region メンバ変数
        /// <summary>
        /// Identifier of this node. It is kept when a copy is made during a complete copy, and is
        /// otherwise reset to Guid.Empty on the copy.
        /// </summary>
        Guid m_uid = Guid.Empty;
        /// <summary>
        /// After InitializeWidget this holds a clone of the block that was passed in, so styling
        /// reads and changes never touch the caller's object.
        /// </summary>
        IOBlock m_ioblock;
        /// <summary>
        /// Display name given to InitializeWidget. It becomes the top label text and is also copied
        /// into Type.
        /// </summary>
        string m_defLbl = string.Empty;
        /// <summary>
        /// Range text such as "IN 3-6", "OUT 1-2" or "5". GetChannelIndex parses it to map port
        /// positions to channel numbers.
        /// </summary>
        string m_type;
        DiagramIOBlockNodeCopyInfo m_copyInfo;
        /// <summary>
        /// Grid cell size used by LayoutChildren to round the icon size up when snapping is on.
        /// </summary>
        SizeF m_gridSize = SizeF.Empty;

        // メニュー
        DesignerContextMenu m_menu;
        #endregion

        #region プロパティ
        /// <summary>
        /// Read and written directly, with no side effects; CopyObject sets the copy's value to
        /// Guid.Empty.
        /// </summary>
        public Guid UID
        {
            get { return m_uid; }
            set { m_uid = value; }
        }

        public IOBlock IOBlock
        {
            get { return m_ioblock; }
            set { m_ioblock = value; }
        }

        /// <summary>
        /// Must hold a numeric range that GetChannelIndex can parse, optionally prefixed with "IN "
        /// or "OUT ". int.Parse throws on any other text.
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        // 保存するノード情報
        public DiagramIOBlockNodeInfo Info
        {
            // Returns null while UserObject is unset, which is the case during the constructor's
            // call to InitializeWidget. LayoutChildren depends on that null to skip its clamping
            // step.
            get { return (DiagramIOBlockNodeInfo)UserObject; }
            set { UserObject = value; }
        }

        // 保存するノード情報
        public IDiagramNodeInfo IDiagramNodeInfo
        {
            // Returns null when UserObject is not an IDiagramNodeInfo, instead of throwing as the
            // Info getter's cast does.
            get { return UserObject as IDiagramNodeInfo; }
        }

        // 一時的にノードが親に依存しないようにコピーするため用
        public DiagramIOBlockNodeCopyInfo CopyInfo
        {
            get { return m_copyInfo; }
            set { m_copyInfo = value; }
        }

        public override PointF Location
        {
            // The node's location is the icon's location, so moving the node moves the rectangle,
            // and the ports follow it in LayoutLeftPorts and LayoutRightPorts.
            get { return Icon.Location; }
            set { Icon.Location = value; }
        }
        #endregion

        #region コンストラクタ
        // 初期化メソッドコール
        public DiagramIOBlockNode(Guid uid, IOBlock ioblock,
                                        int input, int output,
                                        String name, SizeF gridSize)
        {
            // Runs before UserObject is assigned, so any layout triggered while ports are added
            // sees a null Info.
            InitializeWidget(uid, ioblock, input, output, name, gridSize);

            // ノード情報を生成
            UserObject = new DiagramIOBlockNodeInfo(this);
        }
        #endregion

        #region 外部公開メソッド
        // ノード情報初期化
        public bool InitializeWidget(Guid uid, IOBlock ioblock,
                                        int input, int output,
                                        String name, SizeF gridSize, bool load = false)
        {
            // Only ResizeOffset can change this value, and it always returns true, so this method
            // always reports success.
            bool ret = true;

            // m_ioblock and m_defLbl are assigned before Initialize because the CreateIcon and
            // CreateLabel overrides read them.
            m_uid = uid;
            m_ioblock = ioblock;
            m_gridSize = gridSize;
            m_defLbl = name;
            
            // Initialize is given no resource manager, empty label texts and zero ports. Ports are
            // added below, based on the block's data.
            Initialize(null, "", "", "", 0 ,0);

            // IOブロックの時はデータをベースに配置する
            if (m_ioblock != null)
            {
                // Cloneしないと、同じオブジェクトを参照してしまう
                m_ioblock = ioblock.Clone<IOBlock>() as IOBlock;

                // Type must be set before the loops, because GetChannelIndex reads it to compute
                // each port label.
                Type = m_defLbl;
                
                // When loading, no ports are created here.
                if (!load)
                {
                    // 入力ポート数ポート
                    for (int i = 0; i < input; i++)
                    {
                        // idを設定
                        int no = GetChannelIndex(i) + 1;
                        // Example: Type "IN 3-6" with i = 0 gives channel index 2, so the label is
                        // "3". The Channel number stays i = 0.
                        string label = no.ToString();
                        Channel channel = new Channel(null, i, label,
                            true, (int)SFSDef.SFS_PORT_USE_FLAG.LEFT_OK | (int)SFSDef.SFS_PORT_USE_FLAG.RIGHT_OK,
                            (int)SFSDef.SFS_PORT_IO_TYPE.OUTPUT,
                            i);
                        
                        // 入力ポート生成 ※左側につける
                        DiagramPort it = new DiagramPort(channel);
                        // Left ports get the OUTPUT IO type and right ports get INPUT, and both
                        // sides allow use from left and right.
                        AddLeftPort(it);
                    }
                    
                    // 出力ポート数ポート
                    for (int o = 0; o < output; o++)
                    {
                        // idを設定
                        string label = (GetChannelIndex(o) + 1).ToString();
                        Channel channel = new Channel(null, o, label,
                            true, (int)SFSDef.SFS_PORT_USE_FLAG.LEFT_OK | (int)SFSDef.SFS_PORT_USE_FLAG.RIGHT_OK, 
                            (int)SFSDef.SFS_PORT_IO_TYPE.INPUT,
                            o);
                        
                        // 出力ポート生成 ※右側につける
                        DiagramPort op = new DiagramPort(channel);
                        AddRightPort(op);
                    }
                }

                // These are copied from the block, and the two lines that follow then set both
                // values to 0 regardless.
                FromEndSegmentLengthStep = m_ioblock.FromEndSegmentLengthStep;
                ToEndSegmentLengthStep = m_ioblock.ToEndSegmentLengthStep;
            }

            FromEndSegmentLengthStep = 0;
            ToEndSegmentLengthStep = 0;

            // ラベル表示場所
            LeftPortLabelsInside = true;
            RightPortLabelsInside = true;

            // The icon is always a DiagramRectangle from CreateIcon, but the cast is still
            // guarded.
            DiagramRectangle rect = (Icon as DiagramRectangle);

            if (rect != null)
            {
                // This changes the icon size only when the sheet snaps to the grid.
                ret = ResizeOffset(gridSize);

                //大きさを求める
                var size = GetSizeOffset(Icon.Size, gridSize);
                // The minimum width is pinned to 10, while the minimum height keeps the
                // grid-rounded icon height.
                size.Width = 10;
                rect.MinimumSize = size;
            }

            return ret;
        }

        // 後始末（メニュー破棄）
        public void Dispose()
        {
            if (m_menu != null &&
                !m_menu.IsDisposed)
            {
                m_menu.Dispose();
                m_menu = null;
            }
        }

        /// <summary>
        /// Accepts only a non-null font measured in points. The label keeps the point font for
        /// saving and displays the pixel conversion of it. On any failure the method returns false
        /// and leaves the label unchanged.
        /// </summary>
        public bool SetPointFont(Font font)
        {
            bool ret = true;
            if (font == null) { ret = false; }
            else if (font.Unit != GraphicsUnit.Point) { ret = false; }

            if (ret)
            {
                var label = TopLabel as DiagramTextBase;
                if (label != null)
                {
                    Font pixFont;
                    if (Utility.ConvertFontUnitPt2Pix(font, out pixFont))
                    {
                        label.PointFont = font;
                        label.Font = pixFont;
                    }
                    else { ret = false; }
                }
                else { ret = false; }
            }
            return ret;
        }

        /// <summary>
        /// font is null exactly when the method returns false, that is, when the top label is not a
        /// DiagramTextBase or has no PointFont stored.
        /// </summary>
        public bool GetPointFont(out Font font)
        {
            bool ret = true;
            font = null;

            var item = TopLabel as DiagramTextBase;
            if (!(item is DiagramTextBase)) { ret = false; }

            var label = TopLabel as DiagramTextBase;
            if (label != null)
            {
                font = label.PointFont;
                if (font == null) { ret = false; }
            }
            else { ret = false; }

            return ret;
        }

        // チャンネル⇔ポートインデックス変換
        public int GetChannelIndex(int no)
        {
            // Uses this node's Type. Example: Type "3-6" with no 1 returns 3.
            return GetChannelIndex(Type, no);
        }

        /// <summary>
        /// Strips "IN " or "OUT ", splits on '-', and lists the zero-based channel indices from the
        /// first number to the last. Example: "OUT 3-6" gives [2,3,4,5], so no 1 maps to 3 and no 4
        /// maps to -1. "5" gives [4], so no 0 maps to 4.
        /// </summary>
        public static int GetChannelIndex(string type, int no)
        {
            int ret = -1;

            if (type.Contains("IN "))
            {
                type = type.Replace("IN ", "");
            }
            else if (type.Contains("OUT "))
            {
                type = type.Replace("OUT ", "");
            }

            string[] splits = type.Split('-');
             
            int a_tmp = int.Parse(splits[0]) - 1;

            int b_tmp = a_tmp;

            // With no '-', the range is a single channel, and b_tmp keeps the value of a_tmp.
            if (1 < splits.Count())
            {
                b_tmp = int.Parse(splits[1]) - 1;
            }

            List<int> no_nos = new List<int>();
            for (int i = a_tmp; i <= b_tmp; i++)
            {
                no_nos.Add(i);
            }

            // A position past the end of the range returns -1. A first number larger than the
            // second leaves the list empty, so every position then returns -1.
            if (no < no_nos.Count)
            {
                ret = no_nos[no];
            }

            return ret;
        }

        /// <summary>
        /// Checks the channel index against the range covered by the ports actually present.
        /// Example: Type "3-6" with 4 left ports gives a = 2 and b = 5, so 2 through 5 are
        /// contained.
        /// </summary>
        public bool ContainsChannelIndex(int no)
        {
            int a = GetChannelIndex(0);
            // Uses the larger of the two port counts, so a side with fewer ports does not narrow
            // the range.
            int b = GetChannelIndex(Math.Max(LeftPortsCount - 1, RightPortsCount - 1));

            return no >= a && no <= b;
        }

        // 表示情報初期化
        public bool UpdateCptInfo(int inputCount,
                                  int outputCount)
        {
            // The method always returns true.
            bool ret = true;

            // 入力ポート数指定
            if (LeftPortsCount > inputCount)
            {
                // Ports are removed from the end, so the surviving ports keep their index, Channel
                // and label.
                while (LeftPortsCount > inputCount)
                {
                    RemoveLeftPort(LeftPortsCount - 1);
                }
            }
            else if (LeftPortsCount < inputCount)
            {
                for (int i = LeftPortsCount; i < inputCount; i++)
                {
                    // New ports are labelled by position (i + 1), not from the range in Type.
                    // Example: growing from 2 to 4 ports adds labels "3" and "4".
                    string no = (i + 1).ToString();
                    Channel channel = new Channel(null, i, no,
                            true, (int)SFSDef.SFS_PORT_USE_FLAG.LEFT_OK | (int)SFSDef.SFS_PORT_USE_FLAG.RIGHT_OK,
                            (int)SFSDef.SFS_PORT_IO_TYPE.OUTPUT,
                            i);
                    // Added ports follow InitializeWidget's convention: left ports get OUTPUT,
                    // with both use flags set.
                    AddLeftPort(new DiagramPort(channel));
                }
            }

            // 出力ポート数指定
            if (RightPortsCount > outputCount)
            {
                while (RightPortsCount > outputCount)
                {
                    RemoveRightPort(RightPortsCount - 1);
                }
            }
            else if (RightPortsCount < outputCount)
            {
                for (int i = RightPortsCount; i < outputCount; i++)
                {
                    string no = (i + 1).ToString();
                    Channel channel = new Channel(null, i, no,
                            true, (int)SFSDef.SFS_PORT_USE_FLAG.LEFT_OK | (int)SFSDef.SFS_PORT_USE_FLAG.RIGHT_OK,
                            (int)SFSDef.SFS_PORT_IO_TYPE.INPUT,
                            i);
                    // Right ports get INPUT, matching InitializeWidget.
                    AddRightPort(new DiagramPort(channel));
                }
            }

            // レイアウト更新
            LayoutChildren(Icon);

            return ret;
        }

        // アイコン表示の方法を変更
        protected override GoText CreateLabel(bool top, string text)
        {
            // Only the top label is created. For the bottom label the method returns null, so the
            // node shows no bottom label.
            DiagramTextBase label = null;

            if (top)
            {
                label = new DiagramTextBase();

                label.TextColor = Color.White;
                label.FontSize = 7;
                label.Editable = true;
                label.Selectable = false;

                // The default white size-7 styling applies only when there is no block. Otherwise
                // the block's font and color replace it.
                label.Text = m_defLbl;
                if (m_ioblock != null)
                {
                    label.Font = m_ioblock.Font;
                    label.TextColor = m_ioblock.FontColor;
                }
                // The point-sized font is kept in PointFont before Font is replaced by its pixel
                // conversion. SetPointFont and GetPointFont rely on that split.
                label.PointFont = label.Font;

                Font pixFont;
                // If the conversion fails, Font stays equal to the point-sized font.
                if (Utility.ConvertFontUnitPt2Pix(label.Font, out pixFont))
                {
                    label.Font = pixFont;
                }
            }

            return label;
        }

        // アイコン表示の方法を変更
        protected override GoObject CreateIcon(ResourceManager res, String iconname)
        {
            // The rectangle keeps its default size and style when there is no block. With a block,
            // its width becomes 30 and its colors and brush come from the block.
            DiagramRectangle ret = new DiagramRectangle();

            if (m_ioblock != null)
            {
                // 大きさ
                ret.Size = new SizeF(30, ret.Size.Height);

                // 表示
                ret.FillSimpleGradient(m_ioblock.ForegroundColor, m_ioblock.BackgroundColor, 32);
                ret.PenColor = m_ioblock.BorderColor;
                ret.BrushStyle = m_ioblock.BrushStyle;
            }

            ret.Selectable = false;

            return ret;
        }

        // 貼り付け（ノードの場合、IOブロックは親に属するため新規作成する必要がない）
        public override GoObject CopyObject(GoCopyDictionary env)
        {
            // The base copy produces the node; the steps below give it its own info object and
            // bind that info back to the copy.
            DiagramIOBlockNode newNode = base.CopyObject(env) as DiagramIOBlockNode;

            newNode.Info = this.Info.Clone() as DiagramIOBlockNodeInfo;
            // Without this, the cloned info's Node would still have to be set, and the steps below
            // read newNode.Info.
            newNode.Info.Node = newNode;

            // プロパティグリッド用のクラスを作り直す
            newNode.Info.DisplayTextColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName<Color>(() => newNode.Info.TextColor));
            // Each PropertyColor is built from the copy's info and the property name, so
            // property-grid edits act on the copy.
            newNode.Info.DisplayBackColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName<Color>(() => newNode.Info.BackColor));
            newNode.Info.DisplayForegroundColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName<Color>(() => newNode.Info.ForegroundColor));
            newNode.Info.DisplayBorderColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName<Color>(() => newNode.Info.BorderColor));

            // In a complete copy the UID and the cached menu are kept, and the copy is returned
            // unchanged from here.
            if (Document is DiagramDoc)
            {
                var doc = Document as DiagramDoc;
                if (doc.CompleteCopy)
                {
                    return newNode;
                }
            }
            
            // UIDを再生成する
            if (newNode.m_uid != Guid.Empty)
            {
                // Clearing the menu makes GetContextMenuStrip build a new menu whose Tag is the
                // copy, not the source node.
                newNode.m_uid = Guid.Empty;
                newNode.m_menu = null;    // メニューを作り直す
            }

            return newNode;
        }

        // グリッドに合わせて位置を補正
        public bool RelocationOffset(PointF location, GoView view, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
        {
            // The method always returns true. The icon is only moved when the computed position
            // differs from its current location.
            bool ret = true;

            GlobalDatabase db = GlobalDatabaseInstance.instance();

            PointF pos = System.Drawing.PointF.Empty;

            // With snapping off, the location is applied as given.
            if (db.Sheet.SnapToGrid)
            {
                if (view != null)
                {
                    bool chk = true;

                    if (view.Sheet != null)
                    {
                        // シートの外ならば、スキップ
                        if (!view.Sheet.Bounds.Contains(location))
                        {
                            // A point outside the sheet bounds is used unsnapped.
                            pos = location;
                            chk = false;
                        }
                    }

                    // シートの外じゃない場合
                    if (chk)
                    {
                        if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
                        {
                            pos = view.FindNearestGridPoint(location);
                        }
                        else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT)
                        {
                            // TOP_LEFT drops the remainder. Example: with a 10 by 10 cell, (23,47)
                            // becomes (20,40).
                            var height = location.X % view.GridCellSize.Height;
                            var width = location.Y % view.GridCellSize.Width;

                            var x = location.X - height;
                            var y = location.Y - width;

                            pos = new PointF(x, y);

                        }
                        else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.BOTTOM_RIGHT)
                        {
                            // BOTTOM_RIGHT adds the rest of the cell. Example: with a 10 by 10
                            // cell, (23,47) becomes (30,50), and a point already on the grid such
                            // as (20,40) moves a full cell to (30,50).
                            var height2 = view.GridCellSize.Height - location.X % view.GridCellSize.Height;
                            var width2 = view.GridCellSize.Width - location.Y % view.GridCellSize.Width;

                            var x2 = location.X + height2;
                            var y2 = location.Y + width2;

                            pos = new PointF(x2, y2);
                        }
                    }
                }
            }
            else
            {
                pos = location;
            }
            
            // 適応
            if (pos.X != Icon.Location.X || 
                pos.Y != Icon.Location.Y)
            {
                Icon.Location = pos;
            }
            
            return ret;
        }

        // 大きさをグリッドサイズにあわせて切り上げ（調整）
        public bool ResizeOffset(SizeF gridSize)
        {
            // The method always returns true and changes nothing when snapping is off.
            bool ret = true;

            GlobalDatabase db = GlobalDatabaseInstance.instance();

            if (db.Sheet.SnapToGrid)
            {
                // Rounds up only. Example: a 45x23 icon on a 10x10 grid becomes 50x30.
                var size = GetSizeOffset(Icon.Size, gridSize);

                if (size.Width != Icon.Size.Width ||
                    size.Height != Icon.Size.Height)
                {
                    Icon.Size = size;
                }
            }

            return ret;
        }

        // 大きさを取得
        public SizeF GetSizeOffset(SizeF objSize, SizeF gridSize)
        {
            // Rounds each dimension up to the next multiple of the grid cell and then applies
            // Math.Ceiling. Example: 45x23 on 10x10 gives a width padding of 5 and a height
            // padding of 7, so the result is 50x30, while 40x30 is returned as it is. Each grid
            // dimension must be non-zero: a float remainder by zero gives NaN, which carries into
            // the result.
            float hpadding, wpadding;

            hpadding = objSize.Height % gridSize.Height;
            wpadding = objSize.Width % gridSize.Width;

            if (hpadding != 0)
            {
                hpadding = gridSize.Height - hpadding;
            }
            if (wpadding != 0)
            {
                wpadding = gridSize.Width - wpadding;
            }

            float height = objSize.Height + hpadding;
            float width = objSize.Width + wpadding;

            return new SizeF((float)Math.Ceiling(width), (float)Math.Ceiling(height));
        }
        #endregion

        #region 内部メソッド
        // ポジション変更時処理・通信路
        protected override void LayoutLeftPorts()
        {
            // Left ports hang outside the icon's left edge: X is the icon's X minus the port
            // width.
            PointF p = this.Icon.Position;
            // Stacking starts 5 below the icon top, and each port adds 1 before and 1 after its
            // height. Example: with ports 8 high, the tops land at 6 and 16.
            float y = 5;
            
            for (int i = 0; i < this.LeftPortsCount; i++)
            {
                DiagramPort it = this.GetLeftPort(i) as DiagramPort;
                
                y++;
                float w2 = 0;

                y += w2;

                // LayoutLabel is called after Position is set, so the label follows the port's new
                // place.
                it.Position = new PointF(p.X - it.Width, p.Y + y);

                it.LayoutLabel();
                y += it.Height;

                y++;
            }
        }

        // ポジション変更時処理・通信路
        protected override void LayoutRightPorts()
        {
            // Right ports start at the icon's right edge, so they must be laid out again whenever
            // the icon width changes.
            PointF p = new PointF(this.Icon.Right, this.Icon.Top);
            // Same stacking as the left side, so ports with matching indices line up horizontally.
            float y = 5;
            
            for (int o = 0; o < this.RightPortsCount; o++)
            {
                DiagramPort op = this.GetRightPort(o) as DiagramPort;

                y++;
                float w2 = 0;

                y += w2;

                op.Position = new PointF(p.X, p.Y + y);
                op.LayoutLabel();
                y += op.Height;

                y++;
            }
        }
        #endregion

        // ポジション変更時処理・通信路
        protected override void LayoutIcon()
        {
        }

        // オーバーライド
        public override void LayoutChildren(GoObject childchanged)
        {
            // The base layout runs first. After that, the icon is resized here and the right ports
            // are positioned again.
            base.LayoutChildren(childchanged);

            // 可能なら、サイズを自動調整
            DiagramRectangle rect = (Icon as DiagramRectangle);
            if (rect != null)
            {
                // 全範囲の検索
                bool isLeftNodeFirst = false;
                bool isRightNodeFirst = false;

                float _leftMaxW = 0;
                float _rightMaxW = 0;

                var lCount = this.LeftPortsCount;
                float leftDepth = 0;
                for (int i = 0; i < lCount; i++)
                {
                    var port = GetLeftPort(i);
                    if (port != null && port.Visible)
                    {
                        // Each visible port adds 10 to its side's required height. Hidden ports
                        // take no space and do not count toward the label widths.
                        leftDepth += 10;
                        if (port.Label != null)
                        {
                            _leftMaxW = Math.Max(port.Label.Width, _leftMaxW);
							// Only a non-empty label text marks the side as labelled. An empty
							// label still counts toward the maximum width.
							if (port.Label.Text != "")
							{
                                isLeftNodeFirst = true;
							}
                        }
                    }
                }

                var rCount = this.RightPortsCount;
                float rightDepth = 0;
                for (int i = 0; i < rCount; i++)
                {
                    var port = GetRightPort(i);
                    if (port != null && port.Visible)
                    {
                        rightDepth += 10;
                        if (port.Label != null)
                        {
                            _rightMaxW = Math.Max(port.Label.Width, _rightMaxW);
							if (port.Label.Text != "")
							{
                                isRightNodeFirst = true;
							}
                        }
                    }
                }
                
                // 縦サイズ
                var height = Math.Max(leftDepth, rightDepth);
                // Example: 3 visible left ports and 2 visible right ports give a height of max(30,
                // 20) + 10 = 40. The final height is never below the current rectangle height.
                height += 10;

                // 横サイズ
                float width = 0;
                float mWidth = 0;
                // When both sides carry label text, the width must fit both label columns plus 10.
                // When only one side does, it must fit that side's widest label. When neither
                // does, the current width is kept and the minimum falls back to DEFAULT_MIN_SIZE.
                if (isLeftNodeFirst && isRightNodeFirst != false)
                {
                    // Example: label widths of 20 and 25 give a minimum of 55, and the width
                    // becomes the larger of 55 and the current width.
                    width = Math.Max(rect.Width, _leftMaxW + _rightMaxW+10);    // イベント文字
                    mWidth = _leftMaxW + _rightMaxW + 10;   // イベント文字
                }
                else if (!isLeftNodeFirst && isRightNodeFirst != false)
                {
                    width = Math.Max(rect.Width, _rightMaxW);
                    mWidth = _rightMaxW;
                }
                else if (isLeftNodeFirst && !isRightNodeFirst)
                {
                    width = Math.Max(rect.Width, _leftMaxW);
                    mWidth = _leftMaxW;
                }
				else
                {
                    width = rect.Width;
                    mWidth = DiagramRectangle.DEFAULT_MIN_SIZE.Width;
                }

                SizeF size = new SizeF(width, Math.Max(rect.Height, height));
                SizeF msize = new SizeF(mWidth, height);

                // Thumb制限
                // コンストラクタ込みでレイアウトが組まれた時の場合（内部メソッド）
                if (Info != null)
                {
                    // 大きさ
                    var max = new SizeF(1000, 1000);
                    // The minimum size is capped at 1000 in each dimension before AdjustSize
                    // applies it along with the maximum of 1000.
                    if (msize.Width > max.Width) { msize.Width = max.Width; }
                    if (msize.Height > max.Height) { msize.Height = max.Height; }
                    size = Utility.AdjustSize(Point.Truncate(rect.Location), size, DesignerDefVal.VIEW_MAX_LOCATION, msize, max, Parent);

                    // 場所補正（大きさの修正から.Net Frameworkがユーザブロックサイズを適応する場合があって親子の位置ずれを起こしてしまう時の修正）
                    var location = Utility.AdjustPosition(Info.Location, size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, Parent);
                    // The adjusted location is written into Info as whole numbers, keeping the
                    // saved position in line with the resized rectangle.
                    Info.Location = Point.Truncate(location);
                }

                // グリッドサイズに合わせて切り上げ
                if (GlobalDatabaseInstance.instance().Sheet.SnapToGrid)
                {
                    // Both the size and the minimum are rounded up to m_gridSize, so snapping can
                    // make the minimum larger than the clamped value.
                    size = GetSizeOffset(size, m_gridSize);
                    msize = GetSizeOffset(msize, m_gridSize);
                }

                // The new Size is applied before MinimumSize, and the right ports are laid out
                // again because Icon.Right may have moved.
                rect.Size = size;
                rect.MinimumSize = msize;

                // レイアウト調整
                LayoutRightPorts();
            }
        }

        // 移動
        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            // The base move is not called here; only Info.Location is updated, truncated toward
            // zero. Example: (12.7, 8.2) becomes (12, 8).
            Info.Location = Point.Truncate(newLoc); 
        }

        // 外部公開メソッド
        public bool SetPortsEnableUndoSkip(bool direction, Dictionary<int, bool> enables)
        {
            // direction true selects left ports. Keys are port indices, and an index with no
            // DiagramPort is skipped. The method always returns true.
            bool ret = true;

            foreach (var enable in enables)
            {
                DiagramPort port = (direction) ? GetLeftPort(enable.Key) as DiagramPort : GetRightPort(enable.Key) as DiagramPort;
                if (port != null)
                {
                    // The flag is set before SetEnable and cleared after it, so the enable change
                    // is not recorded as an undoable edit.
                    port.SkipsUndoManager = true;   //ユーザ操作でないことを明示

                    port.SetEnable(enable.Value);

                    port.SkipsUndoManager = false;
                }
            }

            return ret;
        }

        // 外部公開メソッド
        public bool SetLabelUndoSkip(string label)
        {
            bool ret = true;

            // The same guard as for ports: setting the text with SkipsUndoManager on keeps it out
            // of the undo history.
            this.Label.SkipsUndoManager = true; //ユーザ操作でないことを明示

            this.Label.Text = label;

            this.Label.SkipsUndoManager = false;

            return ret;
        }

        // 右クリックメニュー
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // view is expected to be a DiagramView, because every Judgement call below is made on
            // this cast result.
            var diagramView = view as DiagramView;

            // メニュー生成
            if (m_menu == null ||
                m_menu.IsDisposed)
            {
                m_menu = new DesignerContextMenu(view);
                // The Tag links the menu to this node, which is why CopyObject clears the cached
                // menu on copies.
                m_menu.Tag = this;

                var bringMenu = new ToolStripMenuItem("Bring to Front", null, this.EvtBringToFrontObj);    // 最前面
                bringMenu.Enabled = diagramView.JudgementEnableBringToFront();
                m_menu.Items.Add(bringMenu);
                var backMenu = new ToolStripMenuItem("Send to Back", null, this.EvtSendToBackObj);          // 最背面
                backMenu.Enabled = diagramView.JudgementEnableSendToBack();
                m_menu.Items.Add(backMenu);
                m_menu.Items.Add(new ToolStripSeparator());
                var bundleWire = new ToolStripMenuItem("Unbundle Wires", null, this.UnbundleWires);    // ワイヤの束ねた状態を解除
                bundleWire.Enabled = diagramView.JudgementEnableUnbundleWires();
                m_menu.Items.Add(bundleWire);
                var nosubundle = new ToolStripMenuItem("Bundle Wires", null, this.BundleWires);    // ワイヤを束ね直す
                nosubundle.Enabled = diagramView.JudgementEnableBundleWires();
                m_menu.Items.Add(nosubundle);
                m_menu.Items.Add(new ToolStripSeparator());
                var labelDown = new ToolStripMenuItem("Duplicate Port Label - to the right", null, this.LabelDownPorts);            // ノード先まで名称表示
                labelDown.Enabled = diagramView.JudgementEnableLabelDownPorts(this);
                m_menu.Items.Add(labelDown);
                var labelUp = new ToolStripMenuItem("Duplicate Port Label - to the left", null, this.LabelUpPorts);                 // ソース先まで名称表示
                labelUp.Enabled = diagramView.JudgementEnableLabelUpPorts(this);
                m_menu.Items.Add(labelUp);
            }
            else
            {
                // On reuse only the enabled states are refreshed. Items are matched by text, so
                // these cases must match the captions used when the menu is built.
                foreach (var item in m_menu.Items)
                {
                    if (item is ToolStripMenuItem)
                    {
                        var tsItem = item as ToolStripMenuItem;
                        switch (tsItem.Text)
                        {
                        case "Bring to Front":
                            tsItem.Enabled = diagramView.JudgementEnableBringToFront();
                            break;
                        case "Send to Back":
                            tsItem.Enabled = diagramView.JudgementEnableSendToBack();
                            break;
                        case "Unbundle Wires":
                            tsItem.Enabled = diagramView.JudgementEnableUnbundleWires();
                            break;
                        case "Bundle Wires":
                            tsItem.Enabled = diagramView.JudgementEnableBundleWires();
                            break;
                        case "Duplicate Port Label - to the right":
                            tsItem.Enabled = diagramView.JudgementEnableLabelDownPorts(this);
                            break;
                        case "Duplicate Port Label - to the left":
                            tsItem.Enabled = diagramView.JudgementEnableLabelUpPorts(this);
                            break;
                        }
                    }
                }
            }
            return m_menu;
        }

        // 最前面メソッド
        private void EvtBringToFrontObj(object sender, EventArgs e)
        {
            // The handlers reach the view through the clicked item and do nothing unless it is a
            // DiagramView.
            var view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null) { return; }
            var doc = view as DiagramView;
            if (doc == null) { return; }

            doc.BringToFrontObj();
        }

        // 最背面メソッド
        private void EvtSendToBackObj(object sender, EventArgs e)
        {
            var view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null) { return; }
            var doc = view as DiagramView;
            if (doc == null) { return; }

            doc.SendToBackObj();
        }

        // ワイヤを束ねた状態を解除
        private void UnbundleWires(object sender, EventArgs e)
        {
            var view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null) { return; }
            var doc = view as DiagramView;
            if (doc == null) { return; }

            doc.UnbundleWires();
        }

        // ワイヤを束ね直す
        void BundleWires(object sender, EventArgs e)
        {
            var view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null) { return; }
            var doc = view as DiagramView;
            if (doc == null) { return; }

            doc.BundleWires();
        }

        // ポート先まで名称表示
        private void LabelDownPorts(object sender, EventArgs e)
        {
            // LabelDownPorts works only when this node sits inside a DiagramUserBlockNode.
            var view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null) { return; }
            var doc = view as DiagramView;
            if (doc == null) { return; }

            var block = this.Parent as DiagramUserBlockNode;
            if (block == null) { return; }

            // The SoundFlow file is saved and the simulator command is set before the simulation
            // starts.
            doc.DiagramDoc.SaveSoundFlowFile(true);
            doc.DiagramDoc.SetSoundFlowCommand(DiagramEnums.SOUND_FLOW_COMMAD.TO_SIMULATOR);

            // Without right ports, each left port's label is paired with the parent block's right
            // port at that port's channel index. Example: Type "3-6" with left port 1 pairs with
            // parent right port 3.
            if (RightPortsCount <= 0)
            {
                var objs = new Dictionary<GoObject, string>();
                for (int i = 0; i < LeftPortsCount; i++)
                {
                    objs.Add(block.GetRightPort(GetChannelIndex(i)), GetLeftPort(i).Label.Text);
                }

                if (objs.Count > 0)
                {
                    var flow = (ushort)SFSDef.SFS_DIRECTION.TO_EXPORT;
                    doc.StartSoundFlowSimulate(objs, flow);
                }
            }
            else
            {
                // With right ports present, this node's own right ports are the starting points,
                // and their own labels are used.
                var objs = new List<GoObject>();
                for (int i = 0; i < RightPortsCount; i++)
                {
                    objs.Add(GetRightPort(i));
                }

                if (objs.Count > 0)
                {
                    var flow = (ushort)SFSDef.SFS_DIRECTION.TO_EXPORT;
                    doc.StartSoundFlowSimulate(objs, flow);
                }
            }
        }

        // ポート名称遡りチェック
        private void LabelUpPorts(object sender, EventArgs e)
        {
            // LabelUpPorts mirrors LabelDownPorts: the sides are swapped and the flow is
            // FROM_EXPORT.
            var view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null) { return; }
            var doc = view as DiagramView;
            if (doc == null) { return; }

            var block = this.Parent as DiagramUserBlockNode;
            if (block == null) { return; }

            doc.DiagramDoc.SaveSoundFlowFile(true);
            doc.DiagramDoc.SetSoundFlowCommand(DiagramEnums.SOUND_FLOW_COMMAD.TO_SIMULATOR);

            if (LeftPortsCount <= 0)
            {
                var objs = new Dictionary<GoObject, string>();
                for (int i = 0; i < RightPortsCount; i++)
                {
                    // Each right port's label is paired with the parent block's left port at that
                    // port's channel index.
                    objs.Add(block.GetLeftPort(GetChannelIndex(i)), GetRightPort(i).Label.Text);
                }

                if (objs.Count > 0)
                {
                    var flow = (ushort)SFSDef.SFS_DIRECTION.FROM_EXPORT;
                    doc.StartSoundFlowSimulate(objs, flow);
                }
            }
            else
            {
                var objs = new List<GoObject>();
                for (int i = 0; i < LeftPortsCount; i++)
                {
                    objs.Add(GetLeftPort(i));
                }

                if (objs.Count > 0)
                {
                    var flow = (ushort)SFSDef.SFS_DIRECTION.FROM_EXPORT;
                    doc.StartSoundFlowSimulate(objs, flow);
                }
            }
        }

        // 変更通知
        public void Changed(int subhint, object oldval, object newval)
        {
            // Forwards the change to the full Changed overload with zero integers and empty
            // rectangles, so callers only pass the hint and the old and new values.
            Changed(subhint, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty);
        }

        // 保護状態か
        public bool IsProtect()
        {
            // A node outside a user block is never protected.
            bool ret = false;
            if (Parent is DiagramUserBlockNode)
            {
                var parent = Parent as DiagramUserBlockNode;
                ret = parent.Protect;
            }
            return ret;
        }

        // ユーザブロック生成が可能か
        public bool CanCreateUserBlock(bool isOnline,
                                        bool isSetup,
                                        bool isProtectedSelection)
        {
            // This node never allows user-block creation, whatever the arguments.
            return false;
        }

        // 切り取りが可能か
        public bool CanCut(bool isOnline,
                            bool isSetup,
                            bool isProtectedSelection)
        {
            // CanDelete always returns false, so CanCut always returns false as well.
            var flag = CanDelete(isOnline, isSetup, isProtectedSelection);
            if (flag)
            {
                flag = CanCopy(isOnline, isProtectedSelection);
            }
            return flag;
        }

        // コピーが可能か
        public bool CanCopy(bool isOnline,
                            bool isProtectedSelection)
        {
            // Only a protected selection blocks copying; isOnline plays no part.
            if (isProtectedSelection) { return false; }
            return base.CanCopy();
        }

        // 複製が可能か
        public bool CanDuplicate(bool isOnline,
                                bool isSetup,
                                bool isProtectedSelection)
        {
            return false;
        }

        // 削除が可能か
        public bool CanDelete(bool isOnline,
                            bool isSetup,
                            bool isProtectedSelection)
        {
            // This node never allows deletion, whatever the arguments.
            return false;
        }

        // SFSのID取得
        public string GetCptIDForSoundFlow(DiagramPort port)
        {
            // The ID has the form "parentUID/thisUID". The result is empty when the node is not
            // inside a user block.
            var parent = this.Parent as DiagramUserBlockNode;
            if (parent == null) { return string.Empty; }

            return Utility.ToString(parent.UID) + "/" + Utility.ToString(this.UID);
        }


        // SFSポートなのか
        public bool IsMatchForSoundFlow(IGoPort port, string uid, string portNo)
        {
            if (uid == string.Empty || uid == "") { return false; }

            // Only the second segment of the uid is compared with this node's UID; the parent part
            // is ignored.
            var uidParts = uid.Split('/');
            if (uidParts.Length < 2) { return false; }

            if (uidParts[1] != Utility.ToString(this.UID)) { return false; }

            int no = 0;
            var ret = int.TryParse(portNo, out no);
            if (!ret) { return false; }

            // portNo is a zero-based channel index that is turned into a port position. Example:
            // Type "3-6" with portNo "4" gives 4 - 2 = 2, which matches the port whose No is 2.
            no -= GetChannelIndex(0);
            if (!(port is DiagramPort)) { return false; }
            var myport = port as DiagramPort;
            if (no != myport.No) { return false; }

            return true;
        }

        // SFSポートを返す
        public DiagramPort GetPortForSoundFlow(string uid, string no, string chType)
        {
            if (uid == string.Empty || uid == "") { return null; }

            var uidParts = uid.Split('/');
            if (uidParts.Length < 2) { return null; }

            if (uidParts[1] != Utility.ToString(this.UID)) { return null; }

            int num = 0;
            var ret = int.TryParse(no, out num);
            if (!ret) { return null; }

            SFSDef.SFS_PORT_TYPE type = SFSDef.SFS_PORT_TYPE.IN;
            // Enum.TryParse here is case-sensitive and also accepts numeric strings. IN selects
            // left ports and OUT selects right ports.
            ret = Enum.TryParse(chType, out type);
            if (!ret) { return null; }

            num -= GetChannelIndex(0);

            DiagramPort port = null;
            switch (type)
            {
            case SFSDef.SFS_PORT_TYPE.IN:
                // A position past the port count on the chosen side returns null.
                if (num < LeftPortsCount)
                {
                    port = GetLeftPort(num) as DiagramPort;
                }
                break;
            case SFSDef.SFS_PORT_TYPE.OUT:
                if (num < RightPortsCount)
                {
                    port = GetRightPort(num) as DiagramPort;
                }
                break;
            }

            return port;
        }

        // SFSラベル表示向きを返す
        public int GetSfsLblDirection(bool left, int chNo)
        {
            var port = left ? GetLeftPort(chNo) as DiagramPort : GetRightPort(chNo) as DiagramPort;
            if (port != null &&
                port.Channel != null)
            {
                return port.Channel.SfsLblDirection;
            }

            // With no port or channel at that position, both the DOWN and UP directions are
            // reported.
            return (int)(SFSDef.SFS_PORT_SHOW_NAME_MODE.DOWN | SFSDef.SFS_PORT_SHOW_NAME_MODE.UP);
        }

        // SFSラベル使用を返す
        public int GetSfsLblUse(bool left, int chNo)
        {
            var port = left ? GetLeftPort(chNo) as DiagramPort : GetRightPort(chNo) as DiagramPort;
            if (port != null &&
                port.Channel != null)
            {
                return port.Channel.SfsLblUse;
            }

            // With no port or channel at that position, the use flag defaults to the side that was
            // asked about.
            if (!left)
            {
                return (int)SFSDef.DB_SFS_PORT_USE_FLAG.RIGHT_OK;
            }

            return (int)SFSDef.DB_SFS_PORT_USE_FLAG.LEFT_OK;
        }

        // SFSポートラベル（下向き）表示チェック
        public bool CanSfsLblDownPort(DiagramPort selectPort)
        {
            bool ret = false;
            if (selectPort == null ||
                selectPort.Channel == null)
            {
                return ret;
            }

            // The port's channel must allow the DOWN direction; each later step can only turn the
            // result false.
            ret = (selectPort.Channel.SfsLblDirection & (int)SFSDef.SFS_PORT_SHOW_NAME_MODE.DOWN) == (int)SFSDef.SFS_PORT_SHOW_NAME_MODE.DOWN;

            // 部品参照中のポートはだめ
            if (ret)
            {
                if (Utility.isProtectedObject(selectPort))
                {
                    ret = false;
                }
            }

            // ポートラベルがないならだめ
            if (ret)
            {
                // The result is rejected only when a label port with Info is found and its label
                // is empty.
                var labelPort = BaseLinkTool.GetPortLabelPorts(selectPort);
                if (labelPort != null && labelPort.Info != null)
                {
                    ret = labelPort.Info.Label != string.Empty;
                }
            }

            if (ret)
            {
                // 右ポートへのCommand実行なので、左ポートへのものものは、接続ポートの情報で
                if (!selectPort.LeftSide)
                {
                    if (ret)
                    {
                        ret = selectPort.LinksCount > 0;
                    }
                }
                else  // 左ポートは対応IOブロックのポートで
                {
                    // A left-side port is checked through the parent block's right port at its
                    // channel index. Example: Type "IN 3-6" with Channel.No 1 gives parent right
                    // port 3. A missing port rejects, and with no parent user block the result
                    // stays true.
                    int chNo = GetChannelIndex(selectPort.Channel.No);
                    var parent = this.Parent as DiagramUserBlockNode;
                    if (parent != null)
                    {
                        var port = parent.GetRightPort(chNo) as DiagramPort;
                        if (port != null)
                        {
                            // 部品参照中のポートはだめ
                            if (Utility.isProtectedObject(port))
                            {
                                ret = false;
                            }
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }

        // SFSポートラベル（上向き）表示チェック
        public bool CanSfsLblUpPort(DiagramPort selectPort)
        {
            bool ret = false;
            if (selectPort == null ||
                selectPort.Channel == null)
            {
                return ret;
            }

            // Mirror of CanSfsLblDownPort: UP direction, a link is required on left ports, and
            // right ports are checked through the parent's left port.
            ret = (selectPort.Channel.SfsLblDirection & (int)SFSDef.SFS_PORT_SHOW_NAME_MODE.UP) == (int)SFSDef.SFS_PORT_SHOW_NAME_MODE.UP;

            // 部品参照中のポートはだめ
            if (ret)
            {
                if (Utility.isProtectedObject(selectPort))
                {
                    ret = false;
                }
            }

            // ポートラベルがないならだめ
            if (ret)
            {
                var labelPort = BaseLinkTool.GetPortLabelPorts(selectPort);
                if (labelPort != null && labelPort.Info != null)
                {
                    ret = labelPort.Info.Label != string.Empty;
                }
            }

            if (ret)
            {
                // 左ポートへのCommand実行なので、右ポートへのものものは、接続ポートの情報で
                if (selectPort.LeftSide)
                {
                    if (ret)
                    {
                        ret = selectPort.LinksCount > 0;
                    }
                }
                else  // 右ポートは対応IOブロックのポートで
                {
                    int chNo = GetChannelIndex(selectPort.Channel.No);
                    var parent = this.Parent as DiagramUserBlockNode;
                    if (parent != null)
                    {
                        var port = parent.GetLeftPort(chNo) as DiagramPort;
                        if (port != null)
                        {
                            // 部品参照中のポートはだめ
                            if (Utility.isProtectedObject(port))
                            {
                                ret = false;
                            }
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                }
            }

            return ret;
        }

        // 親Group含めてサイズ更新する
        public void RefreshSizeParent()
        {
            // Does nothing unless the node is inside a user block within a DiagramDoc. The parent
            // is resized with the document's grid cell size and NEAR snapping.
            if (this.Parent is DiagramUserBlockNode && this.Document is DiagramDoc)
            {
                var block = this.Parent as DiagramUserBlockNode;
                var doc = this.Document as DiagramDoc;
                block.RefreshSize(doc.GridCellSize, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            }
        }
    }
}
