/*
 * Implements a collapsible container node for the diagram: a rectangle icon with numbered input
 * ports on its left and output ports on its right, holding child nodes, text and links. The
 * children include IO group nodes that split the channels into groups of at most 16. The
 * constructor calls InitializeWidget, which creates the ports, the collapse handle and the IO
 * groups, expands the node and lays it out; Info is attached only after that. SetExpand shows or
 * hides the children and switches the icon between two stored sizes, and LayoutChildren writes
 * user resizes back into whichever size matches the current state. Moves reach the children
 * through ComputeMove and RelocationOffset, both of which use MoveChildObject. A context menu is
 * built once, cached, refreshed on later right-clicks, and its handlers turn the selection into
 * command dictionaries sent through ConnecterInterface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Designer.Core;
using Designer.Common;
using Designer.Memory;
using Designer.Sequence;
using Designer.Widget.PropertyGrid;
using Designer.Properties;

namespace Designer.UI
{
    /// <summary>
    /// Besides the UserBlock settings, the fields keep the identity used in sound-flow IDs (m_uid),
    /// the device ID sent in remote-control requests (m_devUid), the grid size chosen at creation,
    /// the expanded/collapsed state with one size per state, the right-click position, the protect
    /// flags and the cached context menu.
    /// </summary>
    [Serializable()]
    public class DiagramUserBlockNode
          : DiagramUserBlockNodeBase, IDiagramNode, IGoCollapsible, IDisposable
    {
        #region メンバ定数定義
        private const int EXPANDBTN_MARGIN = 5;
        #endregion

        #region メンバ変数定義
        /// <summary>
        /// 固有ID 
        /// </summary>
        private Guid m_uid = Guid.Empty;

        /// <summary>
        /// デバイスUID
        /// </summary>
        private Guid m_devUid = Guid.Empty;

        /// <summary>
        /// 初期ノード名
        /// </summary>
        private string m_defLbl = string.Empty;

        /// <summary>
        /// UserBlock
        /// </summary>
        private UserBlock m_userblock;

        /// <summary>
        /// タイプの文字列
        /// </summary>
        private string m_type = string.Empty;

        /// <summary>
        /// 現状のノードで使ったGrid値
        /// </summary>
        private SizeF m_gridSize = SizeF.Empty;

        /// <summary>
        /// 展開 or 縮小
        /// </summary>
        private bool m_expand = true;

        /// <summary>
        /// DiagramUserBlockNodeコピー時にユーザーブロック設定情報を保持
        /// </summary>
        private DiagramUserBlockNodeCopyInfo m_copyInfo;

        /// <summary>
        /// 展開時のサイズ
        /// </summary>
        private SizeF m_expandNodeSize = new SizeF(300, 300);

        /// <summary>
        /// 縮小時のサイズ
        /// </summary>
        private SizeF m_collapseNodeSize = new SizeF(30, 20);

        /// <summary>
        /// メニュー表示位置
        /// </summary>
        private Point m_contextLocation = Point.Empty;

        /// <summary>
        /// プロテクト
        /// </summary>
        private bool m_protect = false;

        /// <summary>
        /// ロックモード(オンラインのみ)
        /// </summary>
        private LOCK_MODE m_lockmode = LOCK_MODE.OFF;

        /// <summary>
        /// ロックモードの種類
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LOCK_MODE
        {
            /// <summary>
            /// LockMode works only together with Protect: the Protect setter, the double-click
            /// toggle and the Open menu item compare it with LOCK_MODE.Protect, and the other
            /// values are not tested anywhere in this class.
            /// </summary>
            [EnumDisplayName("Off")]
            OFF,
            [EnumDisplayName("View Only")]
            ViewOnly,
            [EnumDisplayName("Protect")]
            Protect
        }

        /// <summary>
        /// メニュー
        /// </summary>
        private DesignerContextMenu m_menu = null;

        #endregion

        #region プロパティ
        /// <summary>
        /// HoldUIDの公開プロパティ
        /// </summary>
        public Guid UID
        {
            // Becomes the first segment of the sound-flow ID built by GetCptIDForSoundFlow.
            // CopyObject resets it to Guid.Empty unless the document asks for a complete copy.
            get { return m_uid; }
            set { m_uid = value; }
        }

        /// <summary>
        /// UserBlock値の公開プロパティ
        /// </summary>
        public UserBlock UserBlock
        {
            // The setter stores the given instance as it is, while InitializeWidget stores the
            // result of Clone instead of the argument.
            get { return m_userblock; }
            set { m_userblock = value; }
        }

        /// <summary>
        /// デバイスUIDの公開プロパティ
        /// </summary>
        public Guid DevUID
        {
            // Copied into the "devUID" entry of remote-control and sound-level requests, formatted
            // with the "B" specifier.
            get { return m_devUid; }
            set { m_devUid = value; }
        }

        /// <summary>
        /// タイプ文字列の公開プロパティ
        /// </summary>
        public string Type
        {
            // Holds a string in the form produced by ConvertTypeToString, such as "3In / 20Out",
            // which ConvertTypeToChannel can parse back into counts.
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Info
        /// </summary>
        public DiagramUserBlockNodeInfo Info
        {
            get
            {
                // The cast yields null while UserObject holds something else. The constructor sets
                // UserObject only after InitializeWidget, so SetExpand and LayoutChildren check
                // for null when they run during construction.
                return UserObject as DiagramUserBlockNodeInfo;
            }
            set
            {
                UserObject = value;
            }
        }

        /// <summary>
        /// IDiagramInfo
        /// </summary>
        public IDiagramNodeInfo IDiagramNodeInfo
        {
            get
            {
                // Returns the same UserObject as Info, seen through the interface; it is null when
                // UserObject does not implement it.
                return UserObject as IDiagramNodeInfo;
            }
        }

        /// <summary>
        /// ノードCopy情報プロパティ
        /// </summary>
        public DiagramUserBlockNodeCopyInfo CopyInfo
        {
            // CopyObject fills this with the source node's UID when a copy loses its own identity,
            // so the copy can be related back to the node it came from.
            get { return m_copyInfo; }
            set { m_copyInfo = value; }
        }

        /// <summary>
        /// 位置のプロパティ
        /// </summary>
        public override PointF Location
        {
            // The node position is the icon's top-left corner, not the corner of the union with
            // the label and ports, so port columns outside the rectangle do not shift it.
            get { return Icon.Location; }
            set { Icon.Location = value; }
        }

        /// <summary>
        /// 展開時のサイズをプロパティ
        /// </summary>
        public SizeF ExpandSize
        {
            // A new expanded size is applied to the icon at once only while expanded; when
            // collapsed it is stored and used by the next SetExpand(true).
            set
            {
                m_expandNodeSize = value;
                if (m_expand)
                {
                    Icon.Size = m_expandNodeSize;
                }
            }
            get
            {
                return m_expandNodeSize;
            }
        }

        /// <summary>
        /// 縮小時のサイズをプロパティ
        /// </summary>
        public SizeF CollapseSize
        {
            // Mirror of ExpandSize: the stored collapsed size reaches the icon at once only while
            // the node is collapsed.
            set
            {
                m_collapseNodeSize = value;
                if (!m_expand)
                {
                    Icon.Size = m_collapseNodeSize;
                }
            }
            get
            {
                return m_collapseNodeSize;
            }
        }

        /// <summary>
        /// 折りたたみプロパティ
        /// </summary>
        /// <remarks>Collapsible</remarks>
        public new bool Collapsible
        {
            // Assignments are ignored and the getter returns true, so the node reports itself
            // collapsible whatever value callers set.
            set
            {
            }
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 展開状態かどうか
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                // m_expand is changed only by SetExpand, which also resizes the icon and updates
                // child visibility, so this value and the visible state agree.
                return m_expand;
            }
        }

        /// <summary>
        /// 展開 or 縮小
        /// </summary>
        public List<DiagramIOBlockNode> InputNodes
        {
            get
            {
                // Each read builds and sorts a fresh list, so changing the returned list does not
                // add or remove children.
                return GetInputBlockNode();
            }
        }

        /// <summary>
        /// 展開 or 縮小
        /// </summary>
        public List<DiagramIOBlockNode> OutputNodes
        {
            get
            {
                // Each read builds and sorts a fresh list of the output IO groups, the ones
                // holding left ports.
                return GetOutputBlockNode();
            }
        }

        /// <summary>
        /// 折りたたみ時のハンドルボタンを公開
        /// </summary>
        public GoCollapsibleHandle CollapsibleButton
        {
            get
            {
                // Returns the first collapsible handle among the children, or null when none was
                // added (InitializeWidget skips adding it when load is true).
                return GetCollapsibleHandle();
            }
        }

        /// <summary>
        /// プロテクトプロパティ
        /// </summary>
        public bool Protect
        {
            // Turning protect on sends a close request for the editor of each DiagramNode child,
            // but only if LockMode is already Protect. Setting LockMode after Protect closes
            // nothing, because the LockMode setter has no side effects.
            set
            {
                m_protect = value;
                // Turning protect off, or any LockMode other than Protect, only stores the flag.
                if (m_protect && (LockMode == LOCK_MODE.Protect))
                {
                    foreach (GoObject item in GetInObjects())
                    {
                        if (item is DiagramNode)
                        {
                            DiagramNode node = item as DiagramNode;
                            CloseComponentEditor(node.Info);
                        }
                    }
                }
            }
            get
            {
                return m_protect;
            }
        }

        /// <summary>
        /// ロックモードプロパティ
        /// </summary>
        public LOCK_MODE LockMode
        {
            set
            {
                // Stores the mode only; callers that need editors closed have to assign LockMode
                // before Protect.
                m_lockmode = value;
            }
            get
            {
                return m_lockmode;
            }
        }

        /// <summary>
        /// 掴んだまま動いているかどうか
        /// </summary>
        public bool IsMove
        {
            // The cast relies on CreateIcon, which creates a DiagramUserBlockRectangle.
            get { return ((DiagramUserBlockRectangle)Icon).IsMove; }
        }

        /// <summary>
        /// 他オブジェクトの干渉を避けたいオブジェクト外周の矩形
        /// </summary>
        public RectangleF AvoidableBounds
        {
            get
            {
                // The union starts from the icon and the top label, then adds the first port on
                // each side.
                RectangleF bounds = RectangleF.Union(Icon.Bounds, Label.Bounds);
                // Only port 0 per side is added. LayoutLeftPorts and LayoutRightPorts give every
                // port on a side the same X, so port 0 covers the horizontal overhang of the
                // column, but ports hanging below the icon bottom are not part of the result.
                if (LeftPortsCount > 0)
                {
                    bounds = RectangleF.Union(bounds, GetLeftPort(0).Bounds);
                }
                if (RightPortsCount > 0)
                {
                    bounds = RectangleF.Union(bounds, GetRightPort(0).Bounds);
                }
                return bounds;
            }
        }

        #endregion

        /// <summary>
        /// taypeプロパティ文字列に変換
        /// </summary>
        /// <param name="input">input数</param>
        /// <param name="output">output数</param>
        public static string ConvertTypeToString(int input, int output)
        {
            // For example (3, 20) gives "3In / 20Out"; ConvertTypeToChannel depends on this exact
            // layout with " / " between the two parts.
            return string.Format("{0}In / {1}Out", input.ToString(), output.ToString());
        }

        /// <summary>
        /// 変換
        /// </summary>
        public static KeyValuePair<int, int> ConvertTypeToChannel(string str)
        {
            // Splits on the exact " / " separator, so "3In / 20Out" becomes "3In" and "20Out",
            // then "3" and "20" after the suffixes are removed.
            string[] splitStrings = { " / " };
            string[] result = str.Split(splitStrings, StringSplitOptions.None);
            string Istr = result[0].Replace("In", "");
            string Ostr = result[1].Replace("Out", "");
            // A string without the separator makes result[1] throw IndexOutOfRangeException, and a
            // non-numeric part makes int.Parse throw FormatException.
            return new KeyValuePair<int, int>(int.Parse(Istr), int.Parse(Ostr));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="uid">ユニークID</param>
        /// <param name="userblock">ユーザーブロック</param>
        /// <param name="input">input数</param>
        /// <param name="output">output数</param>
        /// <param name="gridSize">生成時のグリッドサイズ</param>
        /// <param name="expandSize">展開時のサイズ</param>
        public DiagramUserBlockNode(Guid uid, UserBlock userblock, int input, int output, Guid devUid, string name, SizeF gridSize, SizeF expandSize)
        {
            // Passing SizeF.Empty keeps the 300 x 300 default. The expanded size must be set
            // before InitializeWidget, because SetExpand(true) and LayoutChildren read it there.
            m_expandNodeSize = (expandSize == SizeF.Empty) ? m_expandNodeSize : expandSize;
            // Info is still null during this call, so the Info-dependent steps in SetExpand and
            // LayoutChildren are skipped during construction.
            InitializeWidget(uid, userblock, input, output, devUid, name, gridSize);

            // UserObject生成
            UserObject = new DiagramUserBlockNodeInfo(this);
        }

        /// <summary>
        /// 作成処理
        /// </summary>
        /// <param name="uid">ユニークID</param>
        /// <param name="userblock">ユーザーブロック</param>
        /// <param name="input">input数</param>
        /// <param name="output">output数</param>
        /// <param name="gridSize">生成時のグリッドサイズ</param>
        /// <returns></returns>
        public bool InitializeWidget(Guid uid, UserBlock userblock, int input, int output, Guid devUid, string name, SizeF gridSize, bool load = false)
        {
            // The return value only reflects ResizeOffset; creating ports, the handle and IO
            // groups does not change it. With load set, those three kinds of children are not
            // created here.
            bool ret = true;
            // These fields are set first because CreateIcon reads m_userblock and CreateLabel
            // reads m_defLbl and m_userblock.
            m_uid = uid;
            m_userblock = userblock;
            m_devUid = devUid;
            m_gridSize = gridSize;
            m_defLbl = name;
            m_type = DiagramUserBlockNode.ConvertTypeToString(input, output);

            // 初期化
            Initialize(null, Designer.Properties.Resources.INIT_NAME_USERBLOCK, Designer.Properties.Resources.INIT_NAME_CPTRECT, "", 0, 0);

            if (m_userblock != null)
            {
                // From here on the node keeps the result of Clone rather than the caller's
                // reference.
                m_userblock = userblock.Clone<UserBlock>(null);

                // Ports are added only when not loading; the For/ToEndSegmentLengthStep values
                // below are applied in both cases.
                if (!load)
                {
                    // INPUTPORT生成
                    for (int no = 0; no < input; no++)
                    {
                        // Channel numbers start at 0 and display names at 1: the first input is
                        // channel 0 named "1". UpdateCptInfo follows the same scheme when it adds
                        // ports.
                        Channel ch = new Channel(null, no, (no + 1).ToString(), true, PinType.UserBlockPin, PinChannelType.InputPin, no);
                        DiagramPort port = new DiagramPort(ch);
                        AddLeftPort(port);
                    }
                    // OUTPUTPORT生成
                    for (int no = 0; no < output; no++)
                    {
                        Channel ch = new Channel(null, no, (no + 1).ToString(), true, PinType.UserBlockPin, PinChannelType.OutputPin, no);
                        DiagramPort port = new DiagramPort(ch);
                        AddRightPort(port);
                    }
                }
                FromEndSegmentLengthStep = m_userblock.FromEndSegmentLengthStep;
                ToEndSegmentLengthStep = m_userblock.ToEndSegmentLengthStep;
            }
            FromEndSegmentLengthStep = 0f;
            ToEndSegmentLengthStep = 0f;

            //全PORTのTEXT表示位置指定
            LeftPortLabelsInside = true;
            // Port labels are drawn inside the rectangle; LayoutChildren widens the icon by the
            // widest label on each side to keep room for them.
            RightPortLabelsInside = true;

            // 図形の大きさを設定
            DiagramRectangle r = Icon as DiagramRectangle;
            if (r != null)
            {
                // Snaps the icon size to the creation grid; the minimum size then keeps the
                // grid-rounded height but a fixed width of 10.
                ret = ResizeOffset(m_gridSize);

                SizeF size = GetSizeOffset(Icon.Size, m_gridSize);
                // For example, with a 10 x 10 grid and a 30 x 25 icon, GetSizeOffset gives 30 x
                // 30, so MinimumSize becomes 10 x 30.
                size.Width = 10;
                r.MinimumSize = size;
            }
            if (!load)
            {
                // 展開or縮小
                CollapsibleHandle handle = new CollapsibleHandle();
                Add(handle);
                // LayoutChildren finds the handle by this name and uses its width for the
                // port-label margin, so the name has to stay as it is.
                AddChildName("expandBtn", handle);
            }

            // UserBlock内の小節作成
            if (m_userblock != null && !load)
            {
                // IO groups here come from the IOBlock of the GlobalDatabase that owns the user
                // block, whereas UpdateCptInfo takes the IOBlock from GlobalDatabaseInstance.
                var db = userblock.Parent as Designer.Memory.GlobalDatabase;
                // INPUTブロック生成
                int blockMath = (input / 16) + ((input % 16 > 0) ? 1 : 0);
                for (int i = 0; i < blockMath; ++i)
                {
                    int portCount = 16;
                    int groupNo = i + 1;
                    // Only the last group can be short: 40 inputs gives 16, 16 and 8 ports, while
                    // 32 gives 16 and 16 because a zero remainder keeps 16.
                    if (groupNo == blockMath)
                    {
                        int remain = input % 16;
                        portCount = (remain == 0) ? portCount : remain;
                    }

                    // Names cover the 1-based channel range: the third group of 40 inputs is "IN
                    // 33-40", and a group holding a single channel, as the second group of 17
                    // inputs, is just "IN 17".
                    int fromNum = 0 + (16 * i) + 1;
                    int toNum = 0 + (16 * i) + portCount;
                    string ioName = "IN " + fromNum.ToString();
                    if (fromNum != toNum)
                    {
                        ioName += "-" + toNum.ToString();
                    }
                    // Input groups are built with outputs only (0 in, portCount out) because they feed the
                    // inside of the block. The output groups below are the mirror image.
                    // GetInputBlockNode and GetOutputBlockNode rely on this split to tell the two
                    // apart.
                    DiagramIOBlockNode inNode = new DiagramIOBlockNode(Guid.NewGuid(), db.IOBlock, 0, portCount, ioName, gridSize);
                    Add(inNode);
                }
                // OUTPUTブロック生成
                int outNodeCnt = (output / 16) + ((output % 16 > 0) ? 1 : 0);
                for (int j = 0; j < outNodeCnt; ++j)
                {
                    int portCount = 16;
                    int groupNo = j + 1;
                    if (groupNo == outNodeCnt)
                    {
                        int remain = output % 16;
                        portCount = (remain == 0) ? portCount : remain;
                    }

                    int fromNum = 0 + (16 * j) + 1;
                    int toNum = 0 + (16 * j) + portCount;
                    string ioName = "OUT " + fromNum.ToString();
                    if (fromNum != toNum)
                    {
                        ioName += "-" + toNum.ToString();
                    }
                    DiagramIOBlockNode outNode = new DiagramIOBlockNode(Guid.NewGuid(), db.IOBlock, portCount, 0, ioName, gridSize);
                    Add(outNode);
                }
            }

            // 展開
            SetExpand(true);

            // Called with the node itself, LayoutChildren stacks the IO groups from the icon's
            // top-left and grows m_expandNodeSize to cover them. SetExpand(true) just before has
            // already made the children visible and given the icon the expanded size.
            LayoutChildren(this);
            // Because Info is still null, the Info.Size update in SetExpand did not run; that size
            // is set when UserObject is created.
            return ret;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // Only the cached context menu is released; children and the UserBlock are left alone.
            // A second call does nothing because the field is cleared.
            if ((m_menu != null) && (!m_menu.IsDisposed))
            {
                // オブジェクトの破棄
                m_menu.Dispose();
                m_menu = null;
            }
        }

        #region ポイント指定でFONTを設定する
        /// <summary>
        /// ポイント指定でFONTを設定する
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        public bool SetPointFont(Font font)
        {
            // Accepts only a font measured in points. The label keeps that font in PointFont and
            // displays the pixel version made by Utility.ConvertFontUnitPt2Pix.
            bool ret = true;
            if (font == null)
            {
                ret = false;
            }
            else if (font.Unit != GraphicsUnit.Point)
            {
                ret = false;
            }
            if (ret)
            {
                DiagramTextBase textbase = TopLabel as DiagramTextBase;
                if (textbase != null)
                {
                    Font pixFot = null;
                    // If the conversion fails, both label fonts stay as they were and false is
                    // returned, as for a null font, a non-point unit or a top label that is not a
                    // DiagramTextBase.
                    if (Utility.ConvertFontUnitPt2Pix(font, out pixFot))
                    {
                        textbase.PointFont = font;
                        textbase.Font = pixFot;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }
        #endregion

        #region ユーザーブロックのPointFontを取得
        /// <summary>
        /// ユーザーブロックのPointFontを取得
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        public bool GetPointFont(out Font font)
        {
            // Returns the point-unit font stored by CreateLabel or SetPointFont, not the pixel
            // font the label draws with; false means there is no such font.
            bool ret = true;
            font = null;
            if (!(TopLabel is DiagramTextBase))
            {
                ret = false;
            }
            else
            {
                DiagramTextBase textbase = TopLabel as DiagramTextBase;
                if (textbase != null)
                {
                    // PointFont can be null when no font was stored, which is reported as false
                    // with font set to null.
                    font = textbase.PointFont;
                    if (font == null)
                    {
                        ret = false;
                    }
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }
        #endregion

        #region ブロックの中に小節ノードからチャネル位置に変換
        /// <summary>
        /// ブロックの中に小節ノードからチャネル位置に変換
        /// </summary>
        /// <param name="no"></param>
        /// <returns>小節ノードを含むチャネル配列</returns>
        public int GetChannelIndex(int no)
        {
            // Returns its argument unchanged: block channel positions are used as given.
            return no;
        }
        #endregion

        /// <summary>
        /// 展開or収縮を設定する
        /// </summary>
        public void Collapse()
        {
            // Goes through Info.SetExpand rather than this class's SetExpand, so whatever Info
            // does around the state change also takes part.
            Info.SetExpand(false);
        }

        /// <summary>
        /// Before expanding, moves the node so its expanded rectangle does not pass 10000 on either
        /// axis. For example, with X at 9800 and a width of 300 the right edge would be 10100, so
        /// the node moves left by 100 to X = 9700.
        /// </summary>
        public void Expand()
        {
            float correction_w = 0;
            float correction_h = 0;
            // 幅が10000を超える場合
            if ((10000 < (Icon.Location.X + m_expandNodeSize.Width)))
            {
                // Only the overshoot is subtracted, so a node already within the limit is not
                // moved on that axis.
                correction_w = Icon.Location.X + m_expandNodeSize.Width - 10000;
            }
            // 高さが10000を超える場合
            if ((10000 < (Icon.Location.Y + m_expandNodeSize.Height)))
            {
                correction_h = Icon.Location.Y + m_expandNodeSize.Height - 10000;
            }
            // The new location goes through Info and is cast to int, so fractional coordinates are
            // truncated.
            if (correction_w != 0 || correction_h != 0)
            {
                Info.Location = new Point((int)(Icon.Location.X - correction_w), (int)(Icon.Location.Y - correction_h));
            }
            // The state change also goes through Info, after the location correction above.
            Info.SetExpand(true);
        }

        /// <summary>
        /// 展開or収縮を設定する
        /// </summary>
        /// <param name="expand">展開状態</param>
        /// <returns>設定成功</returns>
        public bool SetExpand(bool expand)
        {
            // Always returns true. Besides the visibility change, this is the only place m_expand
            // is written, so IsExpanded and the visible state cannot differ.
            bool ret = true;
            m_expand = expand;

            // 小節ノード表示指定
            foreach (GoObject go in GetInObjects())
            {
                // GetInObjects returns only child nodes, text nodes and links, so ports, the
                // label, the icon and the collapse handle stay visible when the node collapses,
                // and hidden children are also left out of printing.
                go.Visible = m_expand;
                go.Printable = m_expand;
            }
            // The icon switches to the stored size for the new state. When LayoutChildren runs
            // again for the icon outside initialization, it writes the icon size back into the
            // same stored size.
            Icon.Size = m_expand ? m_expandNodeSize : m_collapseNodeSize;

            // Info情報側での更新
            if (Info != null)
            {
                // Keeps the integer size in Info equal to the icon size (fractions truncated by
                // ToSize); during construction Info is null and this is skipped.
                Info.Size = Icon.Size.ToSize();
            }
            ((DiagramUserBlockRectangle)Icon).ResetIsMove();

            // リンクの引き直し
            foreach (DiagramLink link in this.Links)
            {
                // Links owned by this node were hidden or shown with the other children; only
                // links owned elsewhere are re-routed to follow the resized icon.
                if (link.Parent != this)
                {
                    link.UpdateRoute();
                }
            }
            // Always true; callers cannot detect a failure from the return value.
            return ret;
        }

        /// <summary>
        /// 展開時に含んでいるオブジェクトを取得
        /// </summary>
        public GoCollection GetInObjects()
        {
            // Looks at direct children only: a nested user block is returned, but not its own
            // contents.
            GoCollection objs = new GoCollection();
            foreach (GoObject obj in this)
            {
                // Collapse, resize and menu code all depend on this filter; changing it changes
                // which objects are hidden, counted in the size union or moved with the block.
                if (obj is IDiagramNode || obj is DiagramTextNode || obj is DiagramLink)
                {
                    objs.Add(obj);
                }
            }
            return objs;
        }

        /// <summary>
        /// 展開時or収縮時用のハンドラをリストで取得
        /// </summary>
        /// <returns></returns>
        private GoCollapsibleHandle GetCollapsibleHandle()
        {
            // Takes the first handle in child order; null is returned when no handle exists.
            GoCollapsibleHandle handle = null;
            foreach (GoObject obj in this)
            {
                if (obj is GoCollapsibleHandle)
                {
                    handle = obj as GoCollapsibleHandle;
                    break;
                }
            }
            return handle;
        }

        /// <summary>
        /// 子要素のDiagramIOBlockNodeを名前順に取得
        /// </summary>
        private List<DiagramIOBlockNode> GetInputBlockNode()
        {
            // Input groups are recognized by having right ports, since they are built with 0
            // inputs and N outputs; a group with ports on both sides would appear in both lists.
            List<DiagramIOBlockNode> list = new List<DiagramIOBlockNode>();
            foreach (GoObject obj in this)
            {
                if (obj is DiagramIOBlockNode)
                {
                    DiagramIOBlockNode node = obj as DiagramIOBlockNode;
                    // Ports are counted, not names, so a renamed group keeps its role.
                    if (node.RightPortsCount != 0)
                    {
                        list.Add(node);
                    }
                }
            }
            //名前の順に並び替え
            list.Sort(new IOBlockSort());
            // The order comes from IOBlockSort; UpdateCptInfo and GetPortForSoundFlow use list
            // positions, so this order decides which existing group is reused for which channel
            // range.
            return list;
        }

        /// <summary>
        /// 子要素のDiagramIOBlockNodeを名前順に取得
        /// </summary>
        private List<DiagramIOBlockNode> GetOutputBlockNode()
        {
            // Output groups are recognized by having left ports, the mirror of GetInputBlockNode.
            List<DiagramIOBlockNode> list = new List<DiagramIOBlockNode>();
            foreach (GoObject obj in this)
            {
                if (obj is DiagramIOBlockNode)
                {
                    DiagramIOBlockNode node = obj as DiagramIOBlockNode;
                    // Output groups are built with portCount inputs and 0 outputs, so
                    // LeftPortsCount is non-zero only for them.
                    if (node.LeftPortsCount != 0)
                    {
                        list.Add(node);
                    }
                }
            }
            //名前の順に並び替え
            list.Sort(new IOBlockSort());
            return list;
        }

        /// <summary>
        /// 含んでいるオブジェクトを干渉しない位置へ配置する
        /// </summary>
        /// <param name="obj"></param>
        public bool AddDiagramObject(GoObject obj, GoView view)
        {
            // Always returns true.
            bool ret = true;
            GoCollection col = new GoCollection();
            col.Add(obj);
            // The object is added through AddCollection with a one-item collection.
            AddCollection(col, false);
            // Resizing afterwards uses the view's grid cell size (an empty size when view is null,
            // which skips grid snapping), so the block grows to cover the new child.
            RefreshSize(view, DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT);

            return ret;
        }

        public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
        {
            return base.OnSelectionDropped(evt, view);
        }

        /// <summary>
        /// ダブルクリック動作
        /// </summary>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            // レイヤーをクリックしたときのみ展開or収縮
            bool ret = base.OnDoubleClick(evt, view);
            // The block toggles only when it is itself selected and the point is not on the
            // collapse handle; the base double-click result is returned either way.
            if (view.Selection.Contains(this))
            {
                // 折りたたみハンドル以外をクリックした場合
                GoCollapsibleHandle handle = GetCollapsibleHandle();
                // Double-clicks on the handle are left out here, so the block is not toggled a
                // second time by this method.
                if (!handle.Bounds.Contains(evt.DocPoint))
                {
                    // Protect blocks the toggle only together with LOCK_MODE.Protect; a protected
                    // block in any other lock mode still toggles.
                    if (!Protect || LockMode != LOCK_MODE.Protect)
                    {
                        // Wrapping the change in a transaction lets it be undone as one step in
                        // the view.
                        view.StartTransaction();
                        Info.SetExpand(!IsExpanded);
                        view.FinishTransaction("");
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// リサイズ・小節の移動の干渉をしないようにする
        /// </summary>
        /// <param name="view"></param>
        public override void DoMove
            (GoView view, PointF origLoc, PointF newLoc)
        {
            // The base implementation is not called; the new position goes only to Info.Location,
            // with fractions truncated, so (12.7, 30.2) becomes (12, 30).
            Info.Location = Point.Truncate(newLoc);
        }

        /// <summary>
        /// 子の配置と最小サイズからリサイズ
        /// </summary>
        /// <param name="gridSize"></param>
        public bool RefreshSize(SizeF gridCellSize, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
        {
            // Walks from this node up through every ancestor. For each user block it grows the
            // icon to the union of its own bounds and every visible child's bounds padded by 10.
            // Always returns true, and the type argument is not used.
            bool ret = true;

            // The loop goes on past parents of other types, so user blocks higher up are still
            // resized.
            for (GoObject go = this; go != null; go = go.Parent)
            {
                if (go is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode parent = go as DiagramUserBlockNode;
                    RectangleF rectF = parent.Icon.Bounds;

                    // The union starts from the current icon bounds, so this can only grow the
                    // block, never shrink it.
                    foreach (GoObject item in parent.GetInObjects())
                    {
                        // Hidden children, such as the contents of a collapsed block, do not
                        // affect its size.
                        if (!item.Visible)
                        {
                            continue;
                        }

                        RectangleF ObjectBounre = item.Bounds;

                        if (item is IDiagramNode)
                        {
                            IDiagramNode node = item as IDiagramNode;
                            ObjectBounre = node.Icon.Bounds;
                        }
                        else if (true)
                        {
                            ObjectBounre = item.Bounds;
                        }

                        // Inflate adds 10 on each side. For example, a child icon at (280, 50, 40,
                        // 40) becomes (270, 40, 60, 60), and with a block at (0, 0, 300, 300) the
                        // union is (0, 0, 330, 300).
                        ObjectBounre.Inflate(10, 10);
                        rectF = RectangleF.Union(rectF, ObjectBounre);
                    }

                    // 座標
                    if (!parent.Icon.Location.Equals(rectF.Location)) {
                        // The top-left moves only while the union is at most 4000 in both width
                        // and height; the size below is applied in either case.
                        if (rectF.Width <= 4000 && rectF.Height <= 4000) {
                            parent.Icon.Location = rectF.Location;
                        }
                    }

                    // サイズ
                    SizeF size = parent.Icon.Size;
                    if (!size.Equals(rectF.Size))
                    {
                        parent.Icon.Size = rectF.Size;
                    }

                    // サイズオフセット
                    if (gridCellSize != SizeF.Empty)
                    {
                        // With an empty grid size, as from the GoView overload with a null view,
                        // no grid snapping takes place.
                        parent.ResizeOffset(gridCellSize);
                    }
                }
            }

            // 展開時
            if (!this.Info.Size.Equals(this.Icon.Size.ToSize()))
            {
                // When the integer size differs from Info.Size, the old and new sizes are reported
                // through Changed before Info.Size is updated.
                Changed(10408, 0, this.Info.Size, RectangleF.Empty, 0, this.Icon.Size.ToSize(), RectangleF.Empty);
                this.Info.Size = this.Icon.Size.ToSize();
            }
            return ret;
        }

        /// <summary>
        /// 子の配置と最小サイズからリサイズ
        /// OverLoad
        /// </summary>
        public bool RefreshSize(GoView view, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
        {
            // A null view becomes SizeF.Empty, which turns off grid snapping in the other
            // overload.
            return RefreshSize(view != null ? view.GridCellSize : SizeF.Empty, type);
        }

        /// <summary>
        /// サイズ指定に応じて最小サイズを返す
        /// </summary>
        public SizeF GetRefreshSize(SizeF size)
        {
            // 更新させるサイズが最小サイズを下回ったら変更させない
            SizeF resultSize = SizeF.Empty;
            // Clamps each axis on its own: with a minimum of 120 x 80, a request of 100 x 200
            // gives 120 x 200.
            SizeF minSize = GetMinimumSize();
            if (size.Width < minSize.Width)
            {
                resultSize.Width = minSize.Width;
            }
            else
            {
                resultSize.Width = size.Width;
            }
            if (size.Height < minSize.Height)
            {
                resultSize.Height = minSize.Height;
            }
            else
            {
                resultSize.Height = size.Height;
            }
            return resultSize;
        }

        /// <summary>
        /// 子供の配置から最小サイズ化を計算する
        /// </summary>
        private SizeF GetMinimumSize()
        {
            // Walks this node and each user-block ancestor, joining the padded bounds of their
            // visible children, then stretches the result back to the smallest top-left location
            // met on the way. Only the size is returned.
            RectangleF rectF = RectangleF.Empty;
            // Holds the running minimum of the user blocks' locations, and is null only if no user
            // block was met, which cannot happen since the walk starts at this node.
            PointF? chNodeAreaLocation = null;
            for (GoObject go = this; go != null; go = go.Parent)
            {
                if (go is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode parent = go as DiagramUserBlockNode;

                    // X and Y minimums are taken separately, so the point can combine the X of one
                    // block with the Y of another.
                    if (chNodeAreaLocation.HasValue)
                    {
                        chNodeAreaLocation = new PointF(Math.Min(chNodeAreaLocation.Value.X, parent.Location.X), Math.Min(chNodeAreaLocation.Value.Y, parent.Location.Y));
                    }
                    else
                    {
                        chNodeAreaLocation = parent.Location;
                    }

                    RectangleF objectBoundsRect = RectangleF.Empty;
                    foreach (GoObject item in parent.GetInObjects())
                    {
                        if (!item.Visible)
                        {
                            continue;
                        }
                        RectangleF ObjectBounre = item.Bounds;

                        if (item is IDiagramNode)
                        {
                            IDiagramNode node = item as IDiagramNode;
                            ObjectBounre = node.Icon.Bounds;
                        }
                        ObjectBounre.Inflate(10, 10);
                        if (objectBoundsRect.IsEmpty)
                        {
                            objectBoundsRect = ObjectBounre;
                        }
                        else
                        {
                            objectBoundsRect = RectangleF.Union(objectBoundsRect, ObjectBounre);
                        }
                    }
                    // If the first block has no visible children, a 30 x 20 rectangle at the
                    // running minimum location stands in for the content.
                    if (rectF.IsEmpty)
                    {
                        if (objectBoundsRect.IsEmpty)
                        {
                            // 外側オブジェクトが含まれていない場合はデフォルトサイズを設定
                            rectF = new RectangleF(chNodeAreaLocation.Value, new SizeF(30 /*MIN_DFLT_WIDTH*/, 20 /*MIN_DFLT_HEIGHT*/));
                        }
                        else
                        {
                            rectF = objectBoundsRect;
                        }
                    }
                    else
                    {
                        rectF = RectangleF.Union(rectF, objectBoundsRect);
                    }
                }
            }
            // Joining with a zero-size rectangle at the minimum location extends the result back
            // to that point. For example, a node at (100, 100) with one child (150, 150, 50, 50)
            // gives the padded (140, 140, 70, 70), then (100, 100, 110, 110), so the size is 110 x
            // 110.
            if (chNodeAreaLocation.HasValue)
            {
                // 子供のUSerBlockが含まれている場合
                RectangleF chNodeAreaSize = new RectangleF(chNodeAreaLocation.Value, SizeF.Empty);
                rectF = RectangleF.Union(rectF, chNodeAreaSize);
            }
            // The rectangle's location is dropped, so callers only get a size.
            return rectF.Size;
        }

        public bool IsLocalLayerContains(GoObject obj)
        {
            // Returns true if obj lies fully inside the bounds of this block or of a user block
            // reached through direct children, searched depth-first.
            bool ret = false;

            // 子をチェックする
            foreach (GoObject item in this)
            {
                // Only user-block children are followed; other containers are not searched.
                if (item is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = item as DiagramUserBlockNode;
                    ret = node.IsLocalLayerContains(obj);
                    if (ret)
                    {
                        break;
                    }
                }
            }

            // The node's own Bounds are tested only after no nested block matched.
            if (!ret)
            {
                if (Bounds.Contains(obj.Bounds))
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// ブロック内表示する小節を増やす
        /// </summary>
        /// <param name="inputCount"></param>
        /// <param name="outputCount"></param>
        public bool UpdateCptInfo(int inputCount, int outputCount)
        {
            // Brings ports and IO groups to the given counts while keeping existing objects where
            // possible. It then grows the block and, when collapsed, its stored expanded size.
            // Always returns true.
            bool ret = true;
            // ポート数の調節
            if (LeftPortsCount > inputCount)
            {
                // Ports are always removed from the end, so the remaining ports keep their channel
                // numbers; 20 inputs reduced to 12 removes ports 19 down to 12.
                while (LeftPortsCount > inputCount)
                {
                    // RemoveLeftPortだけだと子の表示位置も調整する
                    RemoveLeftPort(LeftPortsCount - 1);
                }
            }
            else if (LeftPortsCount < inputCount)
            {
                // New ports continue the numbering: going from 20 to 35 inputs adds channels 20 to
                // 34 named "21" to "35".
                for (int i = LeftPortsCount; i < inputCount; i++)
                {
                    string chName = (i + 1).ToString();
                    Channel ch = new Channel(null, i, chName, true, PinType.UserBlockPin, PinChannelType.InputPin, i);
                    AddLeftPort(new DiagramPort(ch));
                }
            }

            // Output ports follow the same remove-from-end and append rules.
            if (RightPortsCount > outputCount)
            {
                while (RightPortsCount > outputCount)
                {
                    // RemoveRightPortだけだと子の表示位置も調整する
                    RemoveRightPort(RightPortsCount - 1);
                }
            }
            else if (RightPortsCount < outputCount)
            {
                for (int i = RightPortsCount; i < outputCount; i++)
                {
                    string chName = (i + 1).ToString();
                    Channel ch = new Channel(null, i, chName, true, PinType.UserBlockPin, PinChannelType.OutputPin, i);
                    AddRightPort(new DiagramPort(ch));
                }
            }

            // ポートを再配置する
            LayoutChildren(Icon);

            // 現状のブロックに含んでいるInputIOブロック取得
            List<DiagramIOBlockNode> inputList = GetInputBlockNode();

            // The same 16-per-group split as InitializeWidget, so for 40 inputs groups 0 and 1
            // hold 16 and group 2 holds 8.
            int num = (inputCount / 16) + ((inputCount % 16 > 0) ? 1 : 0);
            DiagramIOBlockNode prev = null;
            List<DiagramIOBlockNode> remIOnode = new List<DiagramIOBlockNode>();
            // Each reused group is taken off this list, so only groups beyond the new count are
            // left to be removed afterwards.
            remIOnode.AddRange(inputList);
            for (int i = 0; i < num; ++i)
            {
                int portCount = 16;
                int groupNo = i + 1;
                if (groupNo == num)
                {
                    int remain = inputCount % 16;
                    portCount = (remain == 0) ? portCount : remain;
                }

                int fromNum = 0 + (16 * i) + 1;
                int toNum = 0 + (16 * i) + portCount;
                string name = "IN " + fromNum.ToString();
                if (fromNum != toNum)
                {
                    name += "-" + toNum.ToString();
                }
                // Existing groups are reused by position in sorted order; with two groups "IN
                // 1-16" and "IN 17-32" and 40 inputs, both are resized to 16 and a third, "IN
                // 33-40", is created.
                if (i < inputList.Count)
                {
                    DiagramIOBlockNode node = inputList[i];
                    node.UpdateCptInfo(0, portCount);
                    // The label is compared with the old Type before Type is updated below, so a
                    // label the user renamed is kept, while one still showing the generated range
                    // is replaced.
                    if (node.Info.Label == node.Type)
                    {
                        node.Info.SetLabel(name);
                    }
                    // Type always gets the new range name, whether or not the label was kept.
                    node.Info.Type = name;
                    prev = node;
                    remIOnode.Remove(node);
                }
                else
                {
                    // 新規にノード生成
                    GlobalDatabase db = GlobalDatabaseInstance.instance();
                    // New groups take IOBlock from GlobalDatabaseInstance and use the grid size
                    // stored at creation.
                    DiagramIOBlockNode node = new DiagramIOBlockNode(Guid.NewGuid(), db.IOBlock, 0, portCount, name, m_gridSize);
                    // A new group goes 20 below the previous one, or at the icon's top-left plus
                    // (20, 30) if it is the first.
                    if (prev != null)
                    {
                        float x = prev.Icon.Location.X;
                        float y = prev.Icon.Location.Y + prev.Icon.Height + 20;
                        node.Icon.Location = new PointF(x, y);
                    }
                    else
                    {
                        float x = Icon.Location.X + 20;
                        float y = Icon.Location.Y + 30;
                        node.Icon.Location = new PointF(x, y);
                    }

                    // New groups get the current expanded state, so a collapsed block does not
                    // show them.
                    node.Visible = m_expand;
                    node.Printable = m_expand;
                    Add(node);
                    prev = node;
                }
            }

            // 余分な数のINブロックを削除する
            foreach (DiagramIOBlockNode item in remIOnode)
            {
                // Leftover groups are removed only after all reuse and creation, so the lists read
                // above stay valid during the loop.
                Remove(item);
            }

            // 現状のブロックに含んでいるOutputIOブロック取得
            List<DiagramIOBlockNode> outputList = GetOutputBlockNode();

            // Output groups repeat the same steps on the right side.
            num = (outputCount / 16) + ((outputCount % 16 > 0) ? 1 : 0);
            prev = null;
            List<DiagramIOBlockNode> remIOnode2 = new List<DiagramIOBlockNode>();
            remIOnode2.AddRange(outputList);
            for (int i = 0; i < num; ++i)
            {
                int portCount = 16;
                int groupNo = i + 1;
                if (groupNo == num)
                {
                    int remain = outputCount % 16;
                    portCount = (remain == 0) ? portCount : remain;
                }

                int fromNum = 0 + (16 * i) + 1;
                int toNum = 0 + (16 * i) + portCount;
                string name = "OUT " + fromNum.ToString();
                if (fromNum != toNum)
                {
                    name += "-" + toNum.ToString();
                }
                if (i < outputList.Count)
                {
                    DiagramIOBlockNode node = outputList[i];
                    node.UpdateCptInfo(portCount, 0);
                    if (node.Info.Label == node.Type)
                    {
                        node.Info.SetLabel(name);
                    }
                    node.Info.Type = name;
                    prev = node;
                    remIOnode2.Remove(node);
                }
                else
                {
                    // 新規にノード生成
                    GlobalDatabase db = GlobalDatabaseInstance.instance();
                    DiagramIOBlockNode node = new DiagramIOBlockNode(Guid.NewGuid(), db.IOBlock, portCount, 0, name, m_gridSize);
                    if (prev != null)
                    {
                        float x = prev.Icon.Location.X;
                        float y = prev.Icon.Location.Y + prev.Icon.Height + 20;
                        node.Icon.Location = new PointF(x, y);
                    }
                    else
                    {
                        // The first new output group is right-aligned to the stored expanded
                        // width, 20 in from the edge, matching the placement in LayoutChildren.
                        float x = Icon.Location.X + m_expandNodeSize.Width - node.Icon.Width - 20;
                        float y = Icon.Location.Y + 30;
                        node.Icon.Location = new PointF(x, y);
                    }

                    node.Visible = m_expand;
                    node.Printable = m_expand;
                    Add(node);
                    prev = node;
                }
            }

            // 余分な数のOUTブロックを削除する
            foreach (DiagramIOBlockNode item in remIOnode2)
            {
                Remove(item);
            }

            // The null argument resolves to the GoView overload, so the block grows to fit its
            // visible children without grid snapping.
            RefreshSize(null, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            // While collapsed, the children are hidden and the code above does not change the
            // expanded size, so the union of the expanded rectangle and all children is checked
            // here.
            if (!m_expand)
            {
                // 縮小サイズより展開サイズの方が小さい場合はサイズ変更
                RectangleF sizeRectF = new RectangleF(this.Icon.Location, m_expandNodeSize);
                foreach (GoObject item in GetInObjects())
                {
                    RectangleF ObjectBounre = item.Bounds;

                    if (item is IDiagramNode)
                    {
                        IDiagramNode node = item as IDiagramNode;
                        ObjectBounre = node.Icon.Bounds;
                    }
                    else if (true)
                    {
                        ObjectBounre = item.Bounds;
                    }

                    ObjectBounre.Inflate(10, 10);
                    sizeRectF = RectangleF.Union(sizeRectF, ObjectBounre);
                }
                // The stored expanded size is only ever enlarged here, and the change goes through
                // Info.SetExpandSize.
                if (this.ExpandSize.Width < sizeRectF.Width || this.ExpandSize.Height < sizeRectF.Height)
                {
                    this.Info.SetExpandSize(sizeRectF.Size);
                }
            }
            return ret;
        }

        protected override GoText CreateLabel(bool top, string text)
        {
            // Only the top label is created; for any other label null is returned, so the node has
            // no other label.
            DiagramTextBase newLabel = null;
            // The white, size 7 defaults apply only when there is no UserBlock; a UserBlock
            // replaces both the font and the text color.
            if (top)
            {
                newLabel = new DiagramTextBase();
                newLabel.TextColor = Color.White;
                newLabel.FontSize = 7;
                newLabel.Editable = true;
                newLabel.Selectable = false;
                // The text comes from m_defLbl, so that field must be set before the label is
                // created.
                newLabel.Text = m_defLbl;
                // The font assigned from the UserBlock is taken as a point-unit font, stored in
                // PointFont as it is.
                if (m_userblock != null)
                {
                    newLabel.Font = m_userblock.Font;
                    newLabel.TextColor = m_userblock.FontColor;
                }

                // ポイントフォントを保持
                newLabel.PointFont = newLabel.Font;

                // ピクセルフォントに変換して保持
                Font base_font;
                // If the point-to-pixel conversion fails, the label keeps displaying the point
                // font.
                if (Utility.ConvertFontUnitPt2Pix(newLabel.Font, out base_font))
                {
                    newLabel.Font = base_font;
                }
            }
            // GetPointFont and SetPointFont cast this label to DiagramTextBase.
            return newLabel;
        }

        protected override GoObject CreateIcon(System.Resources.ResourceManager res, string iconname)
        {
            // IsMove and SetExpand cast Icon to DiagramUserBlockRectangle, so this must stay the
            // icon type.
            DiagramUserBlockRectangle icon = new DiagramUserBlockRectangle();
            if (m_userblock != null)
            {
                // With a UserBlock the width is set to 30 and the current height is kept, and the
                // colors, border and brush style come from the UserBlock.
                icon.Size = new SizeF(30 /*MIN_DFLT_WIDTH*/, icon.Size.Height);
                icon.FillSimpleGradient(m_userblock.ForegroundColor, m_userblock.BackgroundColor, 32);
                icon.PenColor = m_userblock.BorderColor;
                icon.BrushStyle = m_userblock.BrushStyle;
            }

            // 本体は選択不可
            icon.Selectable = false;
            return icon;
        }

        /// <summary>
        /// このノードと子孫のノードをコピーして返す
        /// </summary>
        /// <returns>コピーされたノード</returns>
        public override GoObject CopyObject(GoCopyDictionary env)
        {
            // 含まれているオブジェクトもコピーされる
            DiagramUserBlockNode newNode = base.CopyObject(env) as DiagramUserBlockNode;
            // The base copy brings the children along; the Info is cloned and pointed back at the
            // new node so the two nodes do not share it.
            newNode.Info = Info.Clone() as DiagramUserBlockNodeInfo;
            newNode.Info.Node = newNode;
            // The color wrappers are built again against the cloned Info, so property-grid edits
            // on the copy change the copy's Info.
            newNode.Info.DisplayTextColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName(() => newNode.Info.TextColor));
            newNode.Info.DisplayBackColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName(() => newNode.Info.BackColor));
            newNode.Info.DisplayForegroundColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName(() => newNode.Info.ForegroundColor));
            newNode.Info.DisplayBorderColor = new Widget.PropertyGrid.PropertyColor(newNode.Info, Utility.GetPropName(() => newNode.Info.BorderColor));

            // The device ID is copied explicitly here; in the branch below it is cleared together
            // with the UID.
            newNode.m_devUid = this.m_devUid;
            // 縮小ハンドルを最前面に移動
            newNode.InsertAfter(null, newNode.CollapsibleButton);

            // When the document asks for a complete copy, the copy keeps the UID, device ID and
            // everything else taken over so far.
            if (base.Document is DiagramDoc)
            {
                DiagramDoc doc = base.Document as DiagramDoc;
                if (doc.CompleteCopy)
                {
                    // 完全にIDを引き継いで複製
                    return newNode;
                }
            }

            // A copy of a node with an identity loses its UID and device ID and gets no cached
            // menu, so its first right-click builds a menu whose Tag refers to the copy rather
            // than to the source.
            if (newNode.m_uid != Guid.Empty)
            {
                // ライブラリ追加防止用
                newNode.m_uid = Guid.Empty;
                newNode.m_devUid = Guid.Empty;
                // メニューアクションを引き継がない
                newNode.m_menu = null;
                // An existing CopyInfo is kept, so copying a copy still points back to the first
                // node that had an identity.
                if (newNode.CopyInfo == null)
                {
                    // DiagramNodeの設定内容を保持させる
                    newNode.CopyInfo = new DiagramUserBlockNodeCopyInfo(this.UID);
                }
            }

            return newNode;
        }

        /// <summary>
        /// 引きずり中の位置更新処理
        /// </summary>
        /// <param name="origLoc"></param>
        /// <param name="newLoc"></param>
        /// <returns></returns>
        public override PointF ComputeMove(PointF origLoc, PointF newLoc)
        {
            // During a drag the children move by the raw offset, not snapped to the grid. For
            // example, from (100, 100) to (130, 90) every child moves by (30, -10).
            PointF ret = base.ComputeMove(origLoc, newLoc);

            // 移動オフセットを含んだ座標に更新
            float moveX = newLoc.X - origLoc.X;
            float moveY = newLoc.Y - origLoc.Y;
            // No view is passed, so children keep exact offsets; routing is not suspended, since
            // suspendsRouting is false.
            MoveChildObject(null, new PointF(moveX, moveY), false);
            return ret;
        }

        /// <summary>
        /// 子ID整理時の配置関数
        /// </summary>
        /// <param name="location">ロケーション座標移動量</param>
        /// <param name="view">実行画面</param>
        /// <param name="type">調整タイプ</param>
        public bool RelocationOffset(PointF location, GoView view, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
        {
            // Places the icon top-left at location, snapped according to type when the sheet snaps
            // to the grid. It then moves the children by the same offset, snapping each of them.
            // The result comes from MoveChildObject.
            bool ret = true;
            GlobalDatabase db = GlobalDatabaseInstance.instance();

            PointF newLoc = PointF.Empty;
            // With snapping off, location is used unchanged.
            if (db.Sheet.SnapToGrid)
            {
                if (view != null)
                {
                    // 座標計算
                    bool isInSheet = true;
                    // A point outside the sheet bounds is kept as given and not snapped.
                    if (view.Sheet != null)
                    {
                        // シートに含んでいるかどうか
                        if (!view.Sheet.Bounds.Contains(location))
                        {
                            // Clearing isInSheet skips every snapping mode below.
                            newLoc = location;
                            isInSheet = false;
                        }
                    }
                    if (isInSheet)
                    {
                        // NEAR asks the view for its nearest grid point.
                        if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
                        {
                            // 座標をグリッド単位のとなるよう計算
                            newLoc = view.FindNearestGridPoint(location);
                        }
                        else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT)
                        {
                            // グリッドの左上に座標を合わせる
                            float offsetX = location.X % view.GridCellSize.Height;
                            float offsetY = location.Y % view.GridCellSize.Width;
                            // TOP_LEFT subtracts the remainder: with a square 10-unit grid, 37
                            // becomes 30.
                            float resX = location.X - offsetX;
                            float resY = location.Y - offsetY;
                            newLoc = new PointF(resX, resY);
                        }
                        else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.BOTTOM_RIGHT)
                        {
                            // グリッドの右下に座標を合わせる
                            float offsetX = view.GridCellSize.Height - location.X % view.GridCellSize.Height;
                            float offsetY = view.GridCellSize.Width - location.Y % view.GridCellSize.Width;
                            // BOTTOM_RIGHT adds the rest of the cell: with a square 10-unit grid,
                            // 37 becomes 40.
                            float resX = location.X + offsetX;
                            float resY = location.Y + offsetY;
                            newLoc = new PointF(resX, resY);
                        }
                    }
                }
            }
            else
            {
                // 座標オフセットしない場合は指定座標を既定座標とする
                newLoc = location;
            }

            // The offset is taken before the icon moves, so children shift by the same distance as
            // the icon even when the icon is snapped.
            float moveX = newLoc.X - this.Icon.Location.X;
            float moveY = newLoc.Y - this.Icon.Location.Y;

            // The icon is assigned only when the point differs from where it already is.
            if (this.Icon.Location != newLoc)
            {
                this.Icon.Location = newLoc;
            }

            // node子葉の座標補正
            ret = MoveChildObject(view, new PointF(moveX, moveY), true);

            return ret;
        }

        /// <summary>
        /// 子供のオブジェクトを移動する
        /// </summary>
        /// <param name="view">実行画面</param>
        /// <param name="moveLocation">移動座標</param>
        /// <returns></returns>
        private bool MoveChildObject(GoView view, PointF moveLocation, bool suspendsRouting = true)
        {
            bool ret = true;
            // A zero offset leaves everything as is and returns true.
            if (moveLocation != PointF.Empty)
            {
                // For each child link the three maps keep the shifted location, the shifted points
                // and the original end ports, all keyed by the link.
                Dictionary<GoLabeledLink, PointF> locationDic = new Dictionary<GoLabeledLink, PointF>();
                Dictionary<GoLabeledLink, PointF[]> pointsDic = new Dictionary<GoLabeledLink, PointF[]>();
                Dictionary<GoLabeledLink, KeyValuePair<IGoPort, IGoPort>> portKey = new Dictionary<GoLabeledLink, KeyValuePair<IGoPort, IGoPort>>();


                // リンク分別
                List<GoObject> cptList = new List<GoObject>();
                // Links are separated from the other children so that their shape can be saved
                // before any node moves.
                foreach (GoObject item in GetInObjects())
                {
                    if (item is DiagramLink)
                    {
                        DiagramLink link = item as DiagramLink;

                        PointF[] points = new PointF[link.RealLink.PointsCount];
                        for (int i = 0; i < link.RealLink.PointsCount; i++)
                        {
                            PointF point = link.RealLink.GetPoint(i);
                            point = new PointF(point.X + moveLocation.X, point.Y + moveLocation.Y);
                            points[i] = point;
                        }

                        PointF location = new PointF(link.RealLink.Location.X + moveLocation.X, link.RealLink.Location.Y + moveLocation.Y);
                        locationDic.Add(link, location);
                        pointsDic.Add(link, points);
                        portKey.Add(link, new KeyValuePair<IGoPort, IGoPort>(link.FromPort, link.ToPort));
                        // Ports are detached so that moving the nodes below does not re-route the
                        // links; the saved shape is put back afterwards.
                        link.FromPort = null;
                        link.ToPort = null;
                    }
                    else
                    {
                        // Everything other than links, such as child nodes, nested user blocks and
                        // text nodes, is moved in the next loop.
                        cptList.Add(item);
                    }
                }

                // 子供の移動
                foreach (GoObject item in cptList)
                {
                    PointF loc = item.Location;
                    PointF location = new PointF(loc.X + moveLocation.X, item.Location.Y + moveLocation.Y);
                    if (item is IDiagramNode)
                    {
                        IDiagramNode cpt = item as IDiagramNode;
                        // With a view, each child node goes through its own RelocationOffset, so
                        // it is snapped and nested blocks move their own children; without one,
                        // only the icon is moved.
                        if (view != null)
                        {
                            cpt.RelocationOffset(location, view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                        }
                        else
                        {
                            cpt.Icon.Location = location;
                        }
                    }
                    else
                    if (item is DiagramTextNode)
                    {
                        DiagramTextNode node = item as DiagramTextNode;
                        // Text nodes follow the same rule: snapped through RelocationOffset with a
                        // view, moved directly without one.
                        if (view != null)
                        {
                            node.RelocationOffset(location, view);
                        }
                        else
                        {
                            node.Shape.Location = location;
                        }
                    }
                }

                // リンクの移動
                foreach (KeyValuePair<GoLabeledLink, PointF> item in locationDic)
                {
                    GoObject go = item.Key;
                    if (go is DiagramLink)
                    {

                        DiagramLink link = go as DiagramLink;
                        PointF location = item.Value;
                        PointF[] points = pointsDic[link];
                        KeyValuePair<IGoPort, IGoPort> key = portKey[link];
                        // When routing is suspended, reattaching the ports does not trigger a
                        // re-route, and the shifted points set below define the link path.
                        if (suspendsRouting)
                        {
                            Document.SuspendsRouting = true;
                        }
                        // Ports are restored before the location and points, so each link ends up
                        // attached with the saved, shifted shape.
                        link.FromPort = key.Key;
                        link.ToPort = key.Value;
                        link.RealLink.Location = location;
                        link.RealLink.SetPoints(points);
                        if (suspendsRouting)
                        {
                            Document.SuspendsRouting = false;
                        }
                    }
                }
            }
            // Always true.
            return ret;
        }

        /// <summary>
        /// サイズをグリッドサイズの整数倍するように切り上げのサイズに補正
        /// </summary>
        /// <param name="origSize">元のサイズ</param>
        public bool ResizeOffset(SizeF gridSize)
        {
            bool ret = true;
            GlobalDatabase db = GlobalDatabaseInstance.instance();

            // Does nothing unless the global sheet snaps to the grid. Always returns true.
            if (db.Sheet.SnapToGrid)
            {
                SizeF newSize = GetSizeOffset(Icon.Size, gridSize);
                // サイズ指定ができない時があるバグを回避。
                if (!this.Icon.Size.Equals(newSize)) {
                    this.Icon.Size = newSize;
                }
            }

            return ret;
        }

        /// <summary>
        /// 補正サイズの取得
        /// </summary>
        /// <param name="objSize"></param>
        /// <param name="gridSize"></param>
        /// <returns></returns>
        public SizeF GetSizeOffset(SizeF objSize, SizeF gridSize)
        {
            // Rounds each axis up to a whole number of grid cells. For example, 95 x 42 on a 10 x
            // 20 grid gives remainders 5 and 2, so 100 x 60; exact multiples stay unchanged.
            float offsetY = (objSize.Height % gridSize.Height);
            float offsetX = (objSize.Width % gridSize.Width);

            // Both grid dimensions need to be non-zero: float % 0 gives NaN, and NaN passes
            // through to the returned size.
            if (offsetY != 0)
            {
                offsetY = gridSize.Height - offsetY;
            }
            if (offsetX != 0)
            {
                offsetX = gridSize.Width - offsetX;
            }
            float resH = objSize.Height + offsetY;
            float resW = objSize.Width + offsetX;

            // Math.Ceiling also raises sizes left with a fractional part to the next whole unit.
            SizeF newSize = new SizeF((float)Math.Ceiling(resW), (float)Math.Ceiling(resH));

            //　四捨五入のため存在しないサイズを指定した時は100000に対して[0]=100のため100になることがあるので、余分はカットする
            if (newSize.Width > 4000)
            {
                // Each axis is capped at 4000 after rounding.
                newSize.Width = 4000;
            }
            if (newSize.Height > 4000)
            {
                newSize.Height = 4000;
            }
            return newSize;
        }

        public override void LayoutChildren(GoObject obj)
        {
            // The base layout runs first; the code below then resizes the icon and places labels
            // and right ports.
            base.LayoutChildren(obj);

            DiagramUserBlockRectangle iconImpl = Icon as DiagramUserBlockRectangle;

            // 長方形・左ポート・右ポートの配置
            if (iconImpl != null)
            {
                // These record whether any visible port on each side has non-empty label text;
                // that decides which label widths go into the icon width.
                bool isInPortText = false;
                bool isOutPortText = false;

                // Inコネクタのラベル幅および出線(右)側コネクタの最大Label幅を計算
                float inLabelWidthMax = 0;
                float outLabelWidthMax = 0;

                // Each visible port adds 10 to the column height; hidden ports are skipped.
                int leftNum = LeftPortsCount;
                float lefy = 0;
                for (int i = 0; i < leftNum; ++i)
                {
                    DiagramPort leftPort = GetLeftPort(i) as DiagramPort;
                    if (leftPort != null && leftPort.Visible)
                    {
                        // For example, 3 visible left ports and 5 visible right ports give 30 and
                        // 50, and so a needed height of 60 after the end margin.
                        lefy += 10;
                        if (leftPort.Label != null)
                        {
                            inLabelWidthMax = Math.Max(leftPort.Label.Width, inLabelWidthMax);
                            if (leftPort.Label.Text != "")
                            {
                                isInPortText = true;
                            }
                        }
                    }
                }
                // 出力線(右)側コネクタの処理
                int rightNum = RightPortsCount;
                float righty = 0;
                for (int i = 0; i < rightNum; ++i)
                {
                    DiagramPort rightPort = GetRightPort(i) as DiagramPort;
                    if (rightPort != null && rightPort.Visible)
                    {
                        righty += 10;
                        if (rightPort.Label != null)
                        {
                            outLabelWidthMax = Math.Max(rightPort.Label.Width, outLabelWidthMax);
                            if (rightPort.Label.Text != "")
                            {
                                isOutPortText = true;
                            }
                        }
                    }
                }

                // 高さの設定
                float maxPortHeight = Math.Max(lefy, righty);
                // The margin is added once, so a block with no visible ports still needs a height
                // of 10.
                maxPortHeight += 10;//端も開ける

                // 展開ボタン
                CollapsibleHandle expandBtn = FindChild("expandBtn") as CollapsibleHandle;
                // The handle width is counted so that labels next to the collapse handle still
                // fit; it is 0 when no handle was added.
                float expieldHeight = (expandBtn != null) ? expandBtn.Width : 0;

                    // 余白と幅の計算
                    float newWidth = 0;

                // ラベルの幅
                float portMarkMargin = 0;
                portMarkMargin += expieldHeight;
                // With labels on both sides, widths 40 and 30 and a 12-wide handle, the width
                // grows to at least 92 and the minimum width is 12 + 40 + 30 + 10 = 92.
                if (isInPortText && isOutPortText != false)
                {
                    newWidth = Math.Max(Icon.Width, inLabelWidthMax + outLabelWidthMax + 10 + expieldHeight);
                    portMarkMargin += inLabelWidthMax + outLabelWidthMax + 10;
                }
                else if (!isInPortText && isOutPortText != false)
                {
                    newWidth = Math.Max(Icon.Width, outLabelWidthMax + expieldHeight);
                    portMarkMargin += outLabelWidthMax;
                }
                else if (isInPortText && !isOutPortText)
                {
                    newWidth = Math.Max(Icon.Width, inLabelWidthMax + expieldHeight);
                    portMarkMargin += inLabelWidthMax;
                }
                else
                {
                    // Without any label text the width stays as it is, and the minimum width is
                    // the handle width plus DiagramRectangle.DEFAULT_MIN_SIZE.Width.
                    newWidth = Icon.Width;
                    portMarkMargin += DiagramRectangle.DEFAULT_MIN_SIZE.Width;
                }

                // 高さはポートの数、幅はラベルの長さに依存
                float newHeight = Math.Max(Icon.Height, maxPortHeight);
                // The height grows to fit the ports but is never reduced here.
                SizeF newSize = new SizeF(newWidth, newHeight);
                SizeF minSize = new SizeF(portMarkMargin, maxPortHeight);


                // 最大サイズを超える場合、超えないようにする
                if (Info != null)
                {
                    // The minimum size is capped at 1000 x 1000 only once Info exists, so not
                    // during construction.
                    SizeF maxSize = new SizeF(1000, 1000);
                    if (minSize.Width > maxSize.Width)
                    {
                        minSize.Width = maxSize.Width;
                    }
                    if (minSize.Height > maxSize.Height)
                    {
                        minSize.Height = maxSize.Height;
                    }
                }

                // グリッド配置の場合
                if (GlobalDatabaseInstance.instance().Sheet.SnapToGrid)
                {
                    // Both sizes are rounded up to the grid stored at creation, not the view's
                    // current grid.
                    newSize = GetSizeOffset(newSize, m_gridSize);
                    minSize = GetSizeOffset(minSize, m_gridSize);
                }

                // This size can be replaced at once in the Icon branch below, while initializing
                // or when the stored size is picked up.
                Icon.Size = newSize;
                iconImpl.MinimumSize = minSize;

                // Only the labels and right ports are laid out here.
                LayoutLabels();
                LayoutRightPorts();
            }

            // For the icon, the stored size for the current state is forced onto it while
            // Initializing. Otherwise the icon's current size is saved as the expanded or
            // collapsed size, so a user resize is remembered for that state.
            if (obj == Icon)
            {
                // 比較して変更を実行
                if (Initializing)
                {
                    // 初期化時
                    if (m_expand)
                    {
                        // While initializing, the stored size replaces the size computed above.
                        Icon.Size = m_expandNodeSize;
                    }
                    else
                    {
                        Icon.Size = m_collapseNodeSize;
                    }
                }
                else
                {
                    // 拡大 or 縮小の操作で変更が発生する時はサイズを保持
                    if (m_expand)
                        m_expandNodeSize = Icon.Size;
                    else
                        m_collapseNodeSize = Icon.Size;
                }

                // 展開縮小ボタンの位置修正
                GoCollapsibleHandle handle = GetCollapsibleHandle();
                if (handle != null)
                {
                    // The handle sits 5 units inside the icon's top-left corner, and
                    // LayoutLeftPorts moves the first left label past it.
                    handle.Location = new PointF(Icon.Location.X + 5/*MARGIN_SIZE*/, Icon.Location.Y + 5/*MARGIN_SIZE*/);
                                }
            }
            else if (obj == this)
            {
                // IO配置座標
                float inIntervalY = Icon.Location.Y + 30;
                // Input and output groups both start 30 below the icon top.
                float inPosY = inIntervalY;
                foreach (DiagramIOBlockNode ioblock in GetInputBlockNode())
                {
                    if (ioblock != null)
                    {
                        // Input groups are left-aligned 20 from the icon's left edge and stacked
                        // with a 20-unit gap.
                        float newX = Icon.Location.X + 20;
                        ioblock.Icon.Location = new PointF(newX, inPosY);
                        inPosY += ioblock.Icon.Height + 20;
                    }
                }
                float outPosY = inIntervalY;
                foreach (DiagramIOBlockNode ioblock in GetOutputBlockNode())
                {
                    if (ioblock != null)
                    {
                        // Output groups are right-aligned to the stored expanded width: with X =
                        // 100, width 300 and a 60-wide group, the group goes at X = 320.
                        float newX = Icon.Location.X + m_expandNodeSize.Width - ioblock.Icon.Width - 20;
                        ioblock.Icon.Location = new PointF(newX, outPosY);
                        outPosY += ioblock.Icon.Height + 20;
                    }
                }

                // ユーザーブロックの配置補正
                RectangleF sizeRectF = new RectangleF(Icon.Location, m_expandNodeSize);
                // Unlike RefreshSize, hidden children are included, so the stored expanded size
                // covers the contents even while collapsed.
                foreach (GoObject item in GetInObjects())
                {
                    RectangleF ObjectBounre = item.Bounds;

                    if (item is IDiagramNode)
                    {
                        IDiagramNode node = item as IDiagramNode;
                        ObjectBounre = node.Icon.Bounds;
                    }
                    else if (true)
                    {
                        ObjectBounre = item.Bounds;
                    }

                    ObjectBounre.Inflate(10, 10);
                    sizeRectF = RectangleF.Union(sizeRectF, ObjectBounre);
                }
                // The union starts from the current expanded rectangle at the icon location, so
                // this only grows the stored size and does not resize the icon itself.
                m_expandNodeSize = sizeRectF.Size;
            }
        }

        /// <summary>
        /// 左のポートを配置する
        /// </summary>
        protected override void LayoutLeftPorts()
        {
            // Ports stack down from 5 below the icon top, with a step of the port height plus 2:
            // with 8-high ports, port 0 is at 6 and port 1 at 16.
            PointF loc = Icon.Position;
            float top = 5/*MARGIN_SIZE*/;//端も開ける
            for (int i = 0; i < LeftPortsCount; i++)
            {
                DiagramPort port = GetLeftPort(i) as DiagramPort;
                // One unit of padding before and one after each port produce the 2-unit gap.
                top++;
                float inLabelHeight_m = 0;
                top += inLabelHeight_m;
                // Left ports sit just outside the icon's left edge, since their X is the icon X
                // minus the port width.
                port.Position = new PointF(loc.X - port.Width, loc.Y + top);
                port.LayoutLabel();
                top += port.Height;
                top++;
                if (i == 0)
                {
                    // ラベル位置の左端を展開ボタンの右端に合わせる
                    GoCollapsibleHandle handle = GetCollapsibleHandle();
                    float handleWidth = (handle != null) ? handle.Width : 0;
                    // Only the first label is moved right by 5 plus the handle width, so it does
                    // not overlap the collapse handle placed at the icon corner.
                    port.Label.Position = new PointF(port.Label.Position.X + 5/*MARGIN_SIZE*/ + handleWidth, port.Label.Position.Y);
                }
            }
        }

        /// <summary>
        /// 右のポートを配置する
        /// </summary>
        protected override void LayoutRightPorts()
        {
            // Right ports use the same vertical steps as the left ones, starting at the icon's
            // right edge.
            PointF loc = new PointF(Icon.Right, Icon.Top);
            float top = 5/*MARGIN_SIZE*/;//端も開ける
            for (int i = 0; i < RightPortsCount; i++)
            {
                DiagramPort port = GetRightPort(i) as DiagramPort;
                top++;
                float outLabelHeight_m = 0;
                top += outLabelHeight_m;
                port.Position = new PointF(loc.X, loc.Y + top);
                port.LayoutLabel();
                top += port.Height;
                top++;
            }
        }

        /// <summary>
        /// Empty override: the base icon layout is not run, so the icon keeps the position and size
        /// assigned by Location, SetExpand, RefreshSize and LayoutChildren.
        /// </summary>
        protected override void LayoutIcon()
        {
        }

        /// <summary>
        /// 右クリックメニュー
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // The view is used as a DiagramView without a null check. The cursor position, in view
            // client coordinates, is saved so that Paste to User Defined Block can place items
            // where the menu opened.
            DiagramView v = view as DiagramView;
            // 右クリックの座標の加工
            m_contextLocation = v.PointToClient(Cursor.Position);

            // A menu that exists and is not disposed is reused; only enabled states, check marks,
            // dynamic submenus and the two selection items are refreshed.
            if ((m_menu != null) && (!m_menu.IsDisposed))
            {
                foreach (var item in m_menu.Items)
                {
                    if (item is ToolStripMenuItem)
                    {
                        ToolStripMenuItem menu = item as ToolStripMenuItem;
                        // Items are matched by their visible text, so any text changed here must
                        // also change where the item is created below.
                        switch (menu.Text)
                        {
                            case "Open User Defined Block":
                                menu.Enabled = (LockMode == LOCK_MODE.Protect) ? !Protect : true;
                                menu.Checked = IsExpanded;
                                break;
                            case "Cut":
                                menu.Enabled = v.JudgementEnableCut();
                                break;
                            case "Copy":
                                menu.Enabled = v.JudgementEnableCopy();
                                break;
                            case "Paste":
                                menu.Enabled = v.JudgementEnablePaste();
                                break;
                            case "Paste to User Defined Block":
                                menu.Enabled = v.JudgementEnablePasteToUserBlock();
                                break;
                            case "Duplicate":
                                menu.Enabled = v.JudgementEnableDuplicate();
                                break;
                            case "Delete":
                                menu.Enabled = v.JudgementEnableDelete();
                                break;
                            case "Add to Gang Edit Group":
                                menu.Enabled = v.JudgementEnableAddComponentLink();
                                // The group, parameter set and remote submenus are cleared and
                                // filled again on every opening, so they reflect the current
                                // database.
                                menu.DropDownItems.Clear();
                                menu.DropDownItems.Add(new ToolStripMenuItem("Add New Group", null, EvtAddNewCptLink));
                                GetExistingCptLink(v, ref menu);
                                break;
                            case "Add to Parameter Set":
                                menu.Enabled = v.JudgementEnableAddParameterSet();
                                menu.DropDownItems.Clear();
                                menu.DropDownItems.Add(new ToolStripMenuItem("Add New Parameter Set", null, EvtAddNewPrmGroup));
                                GetExistingPrmGroup(v, ref menu);
                                break;
                            case "Add to Remote Control List":
                                menu.Enabled = v.JudgementEnableAddRemote();
                                menu.DropDownItems.Clear();
                                GetChildRemoteMenu(ref menu);
                                break;
                            case "Bring to Front":
                                menu.Enabled = v.JudgementEnableBringToFront();
                                break;
                            case "Send to Back":
                                menu.Enabled = v.JudgementEnableSendToBack();
                                break;
                            case "Unbundle Wires":
                                menu.Enabled = v.JudgementEnableUnbundleWires();
                                break;
                            case "Bundle Wires":
                                menu.Enabled = v.JudgementEnableBundleWires();
                                break;
                            case "Duplicate Port Label - to the right":
                                menu.Enabled = v.JudgementEnableLabelDownPorts(this);
                                break;
                            case "Duplicate Port Label - to the left":
                                menu.Enabled = v.JudgementEnableLabelUpPorts(this);
                                break;
                            case "Unpack User Defined Block":
                                menu.Enabled = v.JudgementEnableUnpackUserBlock();
                                break;
                            default:
                                break;
                        }
                    }
                }
                // The selection items exist only while expanded and are added or removed here to
                // match the current state.
                if (IsExpanded)
                {
                    // 展開の場合対象が無いなら追加・或いは追加する
                    int deleteIndex = -1;
                    // Find works by item Name; Delete, Select All and Select All Wires are created
                    // with names for this reason.
                    ToolStripItem[] items = m_menu.Items.Find("Delete", false);
                    if (items.Length > 0)
                    {
                        deleteIndex = m_menu.Items.IndexOf(items[0]);
                    }
                    if (0 <= deleteIndex)
                    {
                        // Together with the pre-increment in Insert, this puts Select All two
                        // places after Delete, past the separator: with Delete at 8 and a
                        // separator at 9, the items go to 10 and 11 and a new separator to 12.
                        ++deleteIndex;
                        items = m_menu.Items.Find("Select All", false);
                        if (items.Length == 0)
                        {
                            ToolStripMenuItem AllSelectMenu = new ToolStripMenuItem("Select All", null, EvtSelectAllObject, "Select All");
                            // If Select All is present but Select All Wires is not, only the wires
                            // item and its separator are inserted.
                            m_menu.Items.Insert(++deleteIndex, AllSelectMenu);
                        }
                        items = m_menu.Items.Find("Select All Wires", false);
                        if (items.Length == 0)
                        {
                            ToolStripMenuItem AllSelectWireMenu = new ToolStripMenuItem("Select All Wires", null, EvtSelectAllObjectWires, "Select All Wires");
                            m_menu.Items.Insert(++deleteIndex, AllSelectWireMenu);
                            m_menu.Items.Insert(++deleteIndex, new ToolStripSeparator());
                        }
                    }
                }
                else
                {
                    // 縮小の場合対象が有るなら削除
                    ToolStripItem[] items = m_menu.Items.Find("Select All", false);
                    // Collapsing removes every item named Select All.
                    foreach (ToolStripItem item in items)
                    {
                        m_menu.Items.Remove(item);
                    }
                    items = m_menu.Items.Find("Select All Wires", false);
                    for (int i = 0; i < m_menu.Items.Count; ++i)
                    {
                        // The wires item is found by name and removed, then the item now at that
                        // index, which is the separator that followed it.
                        if (m_menu.Items[i].Name == "Select All Wires")
                        {
                            m_menu.Items.RemoveAt(i);
                            // The second RemoveAt takes the entry that slid into the same index,
                            // the separator added with the wires item.
                            m_menu.Items.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            else
            {
                // The menu is built once and cached until Dispose or a copy clears it.
                m_menu = new DesignerContextMenu(view);
                // The Tag links the menu to this node.
                m_menu.Tag = this;
                ToolStripMenuItem UserBlockOpenMenu = new ToolStripMenuItem("Open User Defined Block", null, EvtOpenUserBlock);
                UserBlockOpenMenu.Enabled = (LockMode == LOCK_MODE.Protect) ? !Protect : true;
                UserBlockOpenMenu.Checked = IsExpanded;
                m_menu.Items.Add(UserBlockOpenMenu);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem CutMenu = new ToolStripMenuItem("Cut", Designer.Properties.Resources.TOOLBAR_CUT, EvtCut);
                CutMenu.Enabled = v.JudgementEnableCut();
                m_menu.Items.Add(CutMenu);
                ToolStripMenuItem CopyMenu = new ToolStripMenuItem("Copy", Designer.Properties.Resources.TOOLBAR_COPY, EvtCopy);
                CopyMenu.Enabled = v.JudgementEnableCopy();
                m_menu.Items.Add(CopyMenu);
                ToolStripMenuItem PasteMenu = new ToolStripMenuItem("Paste", Designer.Properties.Resources.TOOLBAR_PASTE, EvtPaste);
                PasteMenu.Enabled = v.JudgementEnablePaste();
                m_menu.Items.Add(PasteMenu);
                ToolStripMenuItem PasteToUserBlockMenu = new ToolStripMenuItem("Paste to User Defined Block", null, EvtPasteToUserBlock);
                PasteToUserBlockMenu.Enabled = v.JudgementEnablePasteToUserBlock();
                m_menu.Items.Add(PasteToUserBlockMenu);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem DuplicateMenu = new ToolStripMenuItem("Duplicate", null, EvtDuplicate);
                DuplicateMenu.Enabled = v.JudgementEnableDuplicate();
                m_menu.Items.Add(DuplicateMenu);
                // This constructor also sets the Name to "Delete", which the refresh branch uses
                // to find where to insert the selection items.
                ToolStripMenuItem DeleteMenu = new ToolStripMenuItem("Delete", null, EvtDelete, "Delete");
                DeleteMenu.Enabled = v.JudgementEnableDelete();
                m_menu.Items.Add(DeleteMenu);
                m_menu.Items.Add(new ToolStripSeparator());

                // The selection items are added at build time only if the block is expanded; later
                // openings insert or remove them as above.
                if (IsExpanded)
                {
                    ToolStripMenuItem AllSelectMenu = new ToolStripMenuItem("Select All", null, EvtSelectAllObject, "Select All");
                    m_menu.Items.Add(AllSelectMenu);
                    ToolStripMenuItem AllSelectWireMenu = new ToolStripMenuItem("Select All Wires", null, EvtSelectAllObjectWires, "Select All Wires");
                    m_menu.Items.Add(AllSelectWireMenu);
                    m_menu.Items.Add(new ToolStripSeparator());
                }

                ToolStripMenuItem PrmGroupMenu = new ToolStripMenuItem("Add to Parameter Set");
                PrmGroupMenu.Enabled = v.JudgementEnableAddParameterSet();
                PrmGroupMenu.DropDownItems.Add(new ToolStripMenuItem("Add New Parameter Set", null, EvtAddNewPrmGroup));
                GetExistingPrmGroup(v, ref PrmGroupMenu);
                m_menu.Items.Add(PrmGroupMenu);

                ToolStripMenuItem CptLinkMenu = new ToolStripMenuItem("Add to Gang Edit Group");
                CptLinkMenu.Enabled = v.JudgementEnableAddComponentLink();
                CptLinkMenu.DropDownItems.Add(new ToolStripMenuItem("Add New Group", null, EvtAddNewCptLink));
                GetExistingCptLink(v, ref CptLinkMenu);
                m_menu.Items.Add(CptLinkMenu);

                ToolStripMenuItem RemoteMenu = new ToolStripMenuItem("Add to Remote Control List");
                RemoteMenu.Enabled = v.JudgementEnableAddRemote();
                GetChildRemoteMenu(ref RemoteMenu);
                m_menu.Items.Add(RemoteMenu);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem BringToFront = new ToolStripMenuItem("Bring to Front", null, EvtBringToFrontObj);
                BringToFront.Enabled = v.JudgementEnableBringToFront();
                m_menu.Items.Add(BringToFront);
                ToolStripMenuItem SendToBack = new ToolStripMenuItem("Send to Back", null, EvtSendToBackObj);
                SendToBack.Enabled = v.JudgementEnableSendToBack();
                m_menu.Items.Add(SendToBack);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem UnBundleWireMenu = new ToolStripMenuItem("Unbundle Wires", null, UnbundleWires);
                UnBundleWireMenu.Enabled = v.JudgementEnableUnbundleWires();
                m_menu.Items.Add(UnBundleWireMenu);
                ToolStripMenuItem BundleWireMenu = new ToolStripMenuItem("Bundle Wires", null, BundleWires);
                BundleWireMenu.Enabled = v.JudgementEnableBundleWires();
                m_menu.Items.Add(BundleWireMenu);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem PortRightSideMenu = new ToolStripMenuItem("Duplicate Port Label - to the right", null, LabelDownPorts);
                PortRightSideMenu.Enabled = v.JudgementEnableLabelDownPorts(this);
                m_menu.Items.Add(PortRightSideMenu);
                ToolStripMenuItem PortLeftSideMenu = new ToolStripMenuItem("Duplicate Port Label - to the left", null, LabelUpPorts);
                PortLeftSideMenu.Enabled = v.JudgementEnableLabelUpPorts(this);
                m_menu.Items.Add(PortLeftSideMenu);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem UnpackMenu = new ToolStripMenuItem("Unpack User Defined Block", null, EvtUnpackUserBlock);
                UnpackMenu.Enabled = v.JudgementEnableUnpackUserBlock();
                m_menu.Items.Add(UnpackMenu);
            }

            // The same cached instance is returned on every call while it exists.
            return m_menu;
        }

        #region 既にあるシーンチェンジ値にCPTを追加
        /// <summary>
        /// 既にあるシーンチェンジ値にCPTを追加
        /// </summary>
        /// <param name="v"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool GetExistingCptLink(DiagramView v, ref ToolStripMenuItem item)
        {
            // A device whose parent is not a LocalDatabase adds no group entries, and false is
            // returned.
            LocalDatabase localDB = v.Device.Parent as LocalDatabase;
            if (localDB == null) // オフラインソフト
            {
                return false;
            }

            // The separator appears as soon as any group exists, even if the only one is skipped
            // below.
            if (0 < localDB.CptLinkGroups.Count)
            {
                item.DropDownItems.Add(new ToolStripSeparator());
            }

            SortDictionary<string, ToolStripMenuItem> itemList = new SortDictionary<string, ToolStripMenuItem>();
            foreach (CptLinkGroup cptLink in localDB.CptLinkGroups)
            {
                // Groups labelled "All Parameters" are not offered.
                if (cptLink.Label == "All Parameters")
                {
                    continue;
                }
                ToolStripMenuItem cpt = new ToolStripMenuItem(cptLink.Label, null, ExtAddExistCptLink);
                itemList.Add(cptLink.Label, cpt);
            }
            // Entries are collected in a SortDictionary keyed by label and added in the order its
            // Sort leaves them.
            itemList.Sort();

            foreach (KeyValuePair<string, ToolStripMenuItem> pair in itemList)
            {
                item.DropDownItems.Add(pair.Value);
            }
            return true;
        }


        private bool GetChildRemoteMenu(ref ToolStripMenuItem item)
        {
            // A null menu item is rejected before anything is added.
            if (item == null)
            {
                return false;
            }

            List<DiagramNode> dnodes = new List<DiagramNode>();
            {
                // Only DiagramNode children of this block are collected.
                foreach (GoObject obj in GetInObjects())
                {
                    if (obj != null && obj is DiagramNode)
                    {
                        DiagramNode diagramNode = obj as DiagramNode;
                        if (diagramNode != null)
                        {
                            dnodes.Add(diagramNode);
                        }
                    }
                }
            }
            if (0 < dnodes.Count)
            {
                // Only the first child's component decides which entries are offered; without any
                // DiagramNode child, the submenu stays empty and true is returned.
                var search = dnodes[0].Component;
                if (search == null)
                {
                    return false;
                }

                string comID = Utility.ToString(search.ID).ToUpper();
                // Component IDs are compared in upper case as keys of CPTGUID2POSITION_SOLMEVAN.
                if (CmdAttrVal.CPTGUID2POSITION_SOLMEVAN.ContainsKey(comID))
                {
                    // The range label covers 8 positions after the stored value: a value of 16
                    // shows "Add to 17-24".
                    string str = (CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[comID] + 1) + "-" + (CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[comID] + 8);
                    item.DropDownItems.Add(new ToolStripMenuItem(string.Format("Add to {0}", str), null, RemoteCtrlSolmevan));
                }
                else
                {
                    // These two entries call the same request with use types 0 and 1.
                    item.DropDownItems.Add(new ToolStripMenuItem("Add to next available number", null, RemoteCtrlSmallNum));
                    item.DropDownItems.Add(new ToolStripMenuItem("Add to end", null, RemoteCtrlLastNum));
                }
            }

            // True unless the item was null or the first child had no component.
            return true;
        }

        /// <summary>
        /// 既にあるパラメーターセット値にCPTを追加
        /// </summary>
        /// <param name="v"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool GetExistingPrmGroup(DiagramView v, ref ToolStripMenuItem item)
        {
            LocalDatabase localDB = v.Device.Parent as LocalDatabase;
            if (localDB == null) // オフラインソフト
            {
                return false;
            }

            // This separator appears only when there are at least two parameter groups.
            if (1 < localDB.ParameterGroups.Count)
            {
                item.DropDownItems.Add(new ToolStripSeparator());
            }

            SortDictionary<string, ToolStripMenuItem> itemList = new SortDictionary<string, ToolStripMenuItem>();
            foreach (SumParameterGroup prmGrp in localDB.ParameterGroups)
            {
                if (prmGrp.Label == "All Parameters")
                {
                    continue;
                }
                ToolStripMenuItem cpt = new ToolStripMenuItem(prmGrp.Label, null, ExtAddExistPrmGroup);
                itemList.Add(prmGrp.Label, cpt);
            }
            itemList.Sort();
            foreach (KeyValuePair<string, ToolStripMenuItem> pair in itemList)
            {
                item.DropDownItems.Add(pair.Value);
            }

            return true;
        }
        #endregion

        private void RemoteCtrlSmallNum(object sender, EventArgs e)
        {
            // The use type goes unchanged into the request's "type" entry; this entry sends 0.
            AssignRemoteControlSetupList(0, sender as ToolStripMenuItem);
        }
        private void RemoteCtrlLastNum(object sender, EventArgs e)
        {
            // This entry sends 1 as the use type.
            AssignRemoteControlSetupList(1, sender as ToolStripMenuItem);
        }
        private void RemoteCtrlSolmevan(object sender, EventArgs e)
        {
            AssignRemoteControlSetupListSolmevan(sender as ToolStripMenuItem);
        }

        /// <summary>
        /// Add to remote setup list
        /// </summary>
        private bool AssignRemoteControlSetupList(int useType, ToolStripMenuItem menuItem)
        {
            bool ret = true;
            // The view is found from the menu item that raised the event.
            GoView view = DesignerContextMenu.FindView(menuItem);
            if (view.Selection.Count <= 0)
            {
                return false;
            }

            // Starts with CHILD mode; a selection that gives more than one node switches to
            // DESCENDANT below.
            int selectMode = (int)Constants.CmdSeqRmtCtrl.selectMode.CHILD;
            List<object> setList = null;

            List<DiagramNode> dnodes = new List<DiagramNode>();
            {
                foreach (var item in view.Selection)
                {
                    // Selected DiagramNodes are taken as they are, and unprotected user blocks add
                    // their direct DiagramNode children; protection is checked with IsProtect,
                    // which ignores LockMode.
                    if (item is DiagramNode)
                    {
                        dnodes.Add(item as DiagramNode);
                    }
                    else if (item is DiagramUserBlockNode)
                    {
                        var Ubn = item as DiagramUserBlockNode;
                        // A protected block adds nothing, so selecting only protected blocks leads
                        // to the early false below.
                        if (Ubn.IsProtect() == false)
                        {
                            foreach (var go in Ubn.GetInObjects())
                            {
                                if (go != null && go is DiagramNode)
                                {
                                    dnodes.Add(go as DiagramNode);
                                }
                            }
                        }
                    }
                }
            }
            if (dnodes.Count <= 0)
            {
                return false;
            }

            // A single node is handled by its category's RmtBit flags; a category with neither
            // flag leaves setList null, and false is returned.
            if (dnodes.Count == 1)
            {
                #region 1つしか選択していない時
                selectMode = (int)Constants.CmdSeqRmtCtrl.selectMode.CHILD;

                DiagramNode cpt = dnodes[0];
                Category info = cpt.GetCategory();

                #region OR
                // With both flags set, the user picks between sound level meter and parameters;
                // cancelling the dialog leaves setList null.
                if ((info.RmtBit & (int)DeviceAssign.REMOTE_BIT.RMTCONV) == (int)DeviceAssign.REMOTE_BIT.RMTCONV
                    && (info.RmtBit & (int)DeviceAssign.REMOTE_BIT.SUMPARAM) == (int)DeviceAssign.REMOTE_BIT.SUMPARAM)
                {
                    // 選択するしないの処理を表示
                    using (ToRmtCtrlAssignConfirm dialog = new ToRmtCtrlAssignConfirm())
                    {
                        Utility.SetDlgStartPositionCursorAtCenter(dialog, Cursor.Position);
                        DialogResult result = dialog.ShowDialog();
                        // Only OK builds a list; the assign type chosen in the dialog decides
                        // between one meter entry and one entry per parameter.
                        if (result == DialogResult.OK)
                        {
                            setList = new List<object>();
                            ToRmtCtrlAssignConfirm.AssignType code = dialog.GetAssignType();
                            if (code == ToRmtCtrlAssignConfirm.AssignType.SoundLevelMeter)
                            {
                                appendMeter(ref setList, cpt);
                            }
                            else if (code == ToRmtCtrlAssignConfirm.AssignType.Parameter)
                            {
                                foreach (var prm in cpt.Component.Parameters)
                                {
                                    appendPrm(ref setList, cpt, prm);
                                }
                            }
                        }
                    }
                }
                #endregion
                #region SoundLevelMeterのみ
                else if ((info.RmtBit & (int)DeviceAssign.REMOTE_BIT.RMTCONV) == (int)DeviceAssign.REMOTE_BIT.RMTCONV
                    && (info.RmtBit & (int)DeviceAssign.REMOTE_BIT.SUMPARAM) != (int)DeviceAssign.REMOTE_BIT.SUMPARAM)
                {
                    // Meter only: one sound level entry for the node.
                    setList = new List<object>();
                    appendMeter(ref setList, cpt);
                }
                #endregion
                #region Prmのみ
                else if ((info.RmtBit & (int)DeviceAssign.REMOTE_BIT.RMTCONV) != (int)DeviceAssign.REMOTE_BIT.RMTCONV
                    && (info.RmtBit & (int)DeviceAssign.REMOTE_BIT.SUMPARAM) == (int)DeviceAssign.REMOTE_BIT.SUMPARAM)
                {
                    // Parameters only: one entry for each parameter of the node's component.
                    setList = new List<object>();
                    foreach (var prm in cpt.Component.Parameters)
                    {
                        appendPrm(ref setList, cpt, prm);
                    }
                }
                #endregion
                #endregion
            }
            else if (dnodes.Count > 1)
            {
                #region 2つ以上選択している時
                // With several nodes, only meter entries are sent, and only for nodes whose
                // category has the RMTCONV flag.
                selectMode = (int)Constants.CmdSeqRmtCtrl.selectMode.DESCENDANT;

                setList = new List<object>();
                foreach (var dnd in dnodes)
                {
                    Category comInfo = dnd.GetCategory();
                    if ((comInfo.RmtBit & (int)DeviceAssign.REMOTE_BIT.RMTCONV) == (int)DeviceAssign.REMOTE_BIT.RMTCONV)
                    {
                        appendMeter(ref setList, dnd);
                    }
                }
                #endregion
            }

            // Nothing is sent when no list was built or the list is empty.
            if (setList == null)
            {
                return false;
            }

            if (setList.Count <= 0)
            {
                return false;
            }

            var reqParam = new Dictionary<string, object>();
            // The top-level "devUID" and those inside each entry come from this block's m_devUid.
            reqParam.Add("devUID", this.m_devUid.ToString("B"));
            reqParam.Add("type", useType);
            reqParam.Add("selectMode", selectMode);
            reqParam.Add("list", setList);

            // The result of the set call is returned as the result of the whole method.
            ret = ConnecterInterface.set("cmdSeq_RmtCtrl", reqParam);

            return ret;
        }

        /// <summary>
        /// Add to remote setup list
        /// </summary>
        private bool AssignRemoteControlSetupListSolmevan(ToolStripMenuItem menuItem)
        {
            bool ret = true;
            // The cast to DiagramView is not checked for null before use.
            DiagramView view = DesignerContextMenu.FindView(menuItem) as DiagramView;
            if (view.Selection.Count <= 0)
            {
                return false;
            }

            List<DiagramNode> dnodes = new List<DiagramNode>();
            {
                foreach (var item in view.Selection)
                {
                    if (item is DiagramNode)
                    {
                        DiagramNode node = item as DiagramNode;
                        // Every selected node must have this category ID; any other category stops
                        // the whole method with false before anything is sent.
                        if (Utility.ToString(node.GetCategory().ID).ToUpper() != "{9E529452-0E52-4684-8439-4356DBA2A657}")
                        {
                            return false;
                        }
                        dnodes.Add(node);
                    }
                    else if (item is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode userNode = item as DiagramUserBlockNode;
                        // Children of unprotected user blocks are checked against the same
                        // category, and one mismatch there also stops everything.
                        if (userNode.IsProtect() == false)
                        {
                            foreach (var go in userNode.GetInObjects())
                            {
                                if (go != null && go is DiagramNode)
                                {
                                    DiagramNode node = go as DiagramNode;
                                    if (node != null)
                                    {
                                        if (Utility.ToString(node.GetCategory().ID).ToUpper() != "{9E529452-0E52-4684-8439-4356DBA2A657}")
                                        {
                                            return false;
                                        }
                                        dnodes.Add(node);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (dnodes.Count <= 0)
            {
                return false;
            }

            // One entry is added per parameter that has a position, over all collected nodes.
            List<object> setList = new List<object>();
            foreach (var cpt in dnodes)
            {
                Memory.Component info = cpt.GetComponent();
                foreach (var prm in info.Parameters)
                {
                    // Parameters for which GetX returns null are skipped.
                    var pos = prm.GetX();
                    if (pos != null)
                    {
                        var setprm = new Dictionary<string, object>();
                        setprm.Add("rmtctrolType", (int)Constants.CmdSeqRmtCtrl.rmtctrolType.PARAMETER);
                        setprm.Add("devUID", this.m_devUid.ToString("B"));
                        setprm.Add("assign", Utility.IntToHexString(prm.Assign));
                        setprm.Add("prmAddr", "512/" + cpt.No.ToString() + "/" + prm.StringAddr);
                        // The position is the table value for the component ID plus the
                        // parameter's offset.
                        setprm.Add("position", (int)CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[Utility.ToString(info.ID).ToUpper()] + (int)pos);
                        setList.Add(setprm);
                    }
                }
            }

            var reqParam = new Dictionary<string, object>();
            // Unlike the other remote-control request, the device ID here comes from the view's
            // device, not from this block's m_devUid.
            reqParam.Add("devUID", Utility.ToString(view.Device.ID));
            reqParam.Add("type", (int)Constants.CmdSeqRmtCtrl.setTypeRemV9.SOLMEVAN);
            reqParam.Add("selectMode", (int)Constants.CmdSeqRmtCtrl.selectMode.DESCENDANT);
            reqParam.Add("list", setList);
            ret = ConnecterInterface.set("cmdSeq_RmtCtrl", reqParam);

            return ret;
        }

        /// <summary>
        /// add meter.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="cpt"></param>
        /// <returns></returns>
        private bool appendMeter(ref List<object> list, DiagramNode cpt)
        {
            bool ret = true;

            // Adds one sound level entry; the "assign" value comes from the node's category, not
            // from a parameter.
            var req = new Dictionary<string, object>();
            req.Add("rmtctrolType", (int)Constants.CmdSeqRmtCtrl.rmtctrolType.SOUND_LEVEL);
            req.Add("devUID", this.m_devUid.ToString("B"));
            req.Add("assign", Utility.IntToHexString(cpt.Category.Assign));
            // For node No 7 the address is "512/7", without a parameter part.
            req.Add("prmAddr", "512/" + cpt.No.ToString());
            list.Add(req);

            return ret;
        }

        /// <summary>
        /// add parameter.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="cpt"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        private bool appendPrm(ref List<object> list, DiagramNode cpt, Parameter prm)
        {
            bool ret = true;

            var req = new Dictionary<string, object>();
            req.Add("rmtctrolType", (int)Constants.CmdSeqRmtCtrl.rmtctrolType.PARAMETER);
            req.Add("devUID", this.m_devUid.ToString("B"));
            req.Add("assign", Utility.IntToHexString(prm.Assign));
            // For node No 7 the parameter address is appended, giving "512/7/" followed by its
            // StringAddr.
            req.Add("prmAddr", "512/" + cpt.No.ToString() + "/" + prm.StringAddr);
            list.Add(req);

            return ret;
        }

        /// <summary>
        /// Open the UserBlock
        /// </summary>
        private void EvtOpenUserBlock(object sender, EventArgs e)
        {
            // Like the other menu handlers, this finds the view from the sender and does nothing
            // unless it is a DiagramView.
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            // Toggling through the view within a transaction lets the change be undone as one
            // step.
            v.StartTransaction();
            v.OpenUserBlock(!IsExpanded);
            v.FinishTransaction("");
        }

        /// <summary>
        /// Cut items
        /// </summary>
        private void EvtCut(object sender, EventArgs e)
        {
            // Cut, Copy, Duplicate, Delete, ordering and wire bundling all follow this pattern and
            // then call the matching view operation.
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.EditCut();
        }

        /// <summary>
        /// Copy items
        /// </summary>
        private void EvtCopy(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.EditCopy();
        }

        /// <summary>
        /// Paste
        /// </summary>
        private void EvtPaste(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            // 貼り付け<通常>
            v.PasteInfo.OpenContextObject = this;
            // Before the normal paste, this block is passed to the view as the object whose menu
            // started the paste.
            v.EditPaste();
        }

        /// <summary>
        /// Paste Parmeter
        /// </summary>
        private void EvtPasteParameters(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            // 貼り付け<パラメータセットのみ>
            v.EditSetPaste();
        }

        /// <summary>
        /// Paste Items To UserBlock
        /// </summary>
        private void EvtPasteToUserBlock(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            // 貼り付け<コンポーネントへ貼り付け>
            v.PasteInfo.IsLocation = true;
            // The saved right-click point is converted to document coordinates and marked as
            // given, so the paste targets that point inside this block.
            v.PasteInfo.Location = v.ConvertViewToDoc(m_contextLocation);
            v.PasteInfo.OpenContextObject = this;
            v.EditPasteToUserBlock();
        }

        /// <summary>
        /// Duplicate items
        /// </summary>
        private void EvtDuplicate(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.EditDuplicate();
        }

        /// <summary>
        /// Delete items
        /// </summary>
        private void EvtDelete(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.EditDelete();
        }

        /// <summary>
        /// 新規シーンチェンジ値グループ追加後、ノードを追加する
        /// </summary>
        private void EvtAddNewCptLink(object sender, EventArgs e)
        {
            // Creates a new gang edit group and adds the selected nodes to it; nothing happens
            // when the limit is reached or any selected item sits in a protected block.
            DiagramView dv = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as DiagramView;
            LocalDatabase localDB = dv.Device.Parent as LocalDatabase;

            // シーンチェンジ値グループ最大数を超えていたら厳禁
            if (DesignerDefVal.CPTLINK_MAX <= localDB.CptLinkGroups.Count)
            {
                // The check runs before any dialog is shown, so a full list only produces the
                // warning.
                MessageBox.Show(Designer.Properties.Resources.CPTLINK_MAX_ADD
                    , "Gang Edit Group"
                    , MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                return;
            }
            // ノードグループにシーンチェンジ値追加可能な対象のノードが含まれていない場合は厳禁
            foreach (GoObject go in dv.Selection)
            {
                // Only the direct parent of each selected object is checked, with Protect alone,
                // and the handler returns without a message.
                if (go.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = go.Parent as DiagramUserBlockNode;
                    if (node.Protect)
                    {
                        return;
                    }
                }
            }

            Device device = dv.Device;
            List<string> sameNameList = new List<string>();
            foreach (CptLinkGroup model in localDB.CptLinkGroups)
            {
                sameNameList.Add(model.Label);
            }

            // The dialog gets the existing labels, and its default text is a name not among them,
            // built from "Group(1)".
            using (textInputDialog nameDialog = new textInputDialog("Gang Edit Group", "Name", sameNameList, Utility.GetNameNoDup("Group(1)", sameNameList), false))
            {
                Utility.SetDlgStartPositionCursorAtCenter(nameDialog, Cursor.Position);
                DialogResult result = nameDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The entered name is shortened to 39 characters by Utility.SubString.
                    string label = Utility.SubString(nameDialog.textValue(), 39);
                    Guid uid = Guid.NewGuid();

                    var req = new Dictionary<string, object>();
                    req.Add("_venueNo", localDB.SystemNo.ToString());
                    req.Add("CptLinkUID", uid.ToString("B"));
                    req.Add("CptLinkLabel", label);
                    // The group is created through ConnecterInterface first, and items are added
                    // to it afterwards.
                    ConnecterInterface.add("cmd_CptLink", req);

                    // No group object is passed, so no duplicate check is made; every eligible
                    // node is sent.
                    AddCptlLinkItems(localDB, device.ID, uid, null, dv.Selection);
                }
            }
        }

        /// <summary>
        /// 新規パラメータセット追加後、ノードを追加する
        /// </summary>
        private void EvtAddNewPrmGroup(object sender, EventArgs e)
        {
            DiagramView v = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as DiagramView;
            Device device = v.Device;
            LocalDatabase localDB = v.Device.Parent as LocalDatabase;
            DiagramDoc doc = Document as DiagramDoc;

            // Names come from the document so the dialog can reject duplicates and suggest a free
            // default.
            List<string> sameNameList = doc.GetParameterGroupNameList();

            using (textInputDialog nameDialog = new textInputDialog("Parameter Set", "Name", sameNameList, Utility.GetNameNoDup("Param. Set(1)", sameNameList), false))
            {
                Utility.SetDlgStartPositionCursorAtCenter(nameDialog, Cursor.Position);
                DialogResult result = nameDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    string label = Utility.SubString(nameDialog.textValue(), 39);
                    Guid uid = Guid.NewGuid();

                    var req = new Dictionary<string, object>();
                    req.Add("_venueNo", localDB.SystemNo);
                    req.Add("prmGroupID", uid.ToString("B"));
                    req.Add("name", label);
                    // The option is sent as an unsigned zero.
                    req.Add("prmGroupOption", 0u);
                    ConnecterInterface.add("cmd_venuePrmGroup", req);

                    // The selected nodes are added to the new set through the same path as for an
                    // existing set.
                    SetCptToPrmgroup(v, device.ID, uid);
                }
            }
        }

        /// <summary>
        /// 最前面に持ってくる 
        /// </summary>
        private void EvtBringToFrontObj(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.BringToFrontObj();
        }

        /// <summary>
        /// 最背面に持ってくる
        /// </summary>
        private void EvtSendToBackObj(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.SendToBackObj();
        }

        /// <summary>
        /// UnbundleWires
        /// </summary>
        private void UnbundleWires(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.UnbundleWires();
        }

        /// <summary>
        /// BundleWires
        /// </summary>
        private void BundleWires(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            v.BundleWires();
        }

        /// <summary>
        /// チャネルマスタのデフォルトラベルを選択したノードに設定
        /// </summary>
        private void LabelDownPorts(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }

            // SFSサウンドフロー情報更新処理
            v.DiagramDoc.SaveSoundFlowFile(true);
            // SFSサウンドフローの追加
            v.DiagramDoc.SetSoundFlowCommand((ushort)CmdAttrVal.CMD_KIND_SOUNDFLOW.SETPORTLABEL);
            // Before the label operation starts, the sound flow file is saved and the SETPORTLABEL
            // command is set.
            List<GoObject> list = new List<GoObject>();
            for (int i = 0; i < RightPortsCount; ++i)
            {
                GoObject port = GetRightPort(i);
                list.Add(port);
            }
            // All right ports are sent with the label code, whatever their state; a block without
            // right ports stops here after the save and command steps above.
            if (list.Count > 0)
            {
                ushort param_label = 0x0401;     // 下向き
                v.StartSoundFlowSimulate(list, param_label);
            }
        }
        /// <summary>
        /// チャネルマスタのデフォルトラベルを選択したノードに設定
        /// </summary>
        private void LabelUpPorts(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }

            // SFSサウンドフロー情報更新処理
            v.DiagramDoc.SaveSoundFlowFile(true);
            // SFSサウンドフローの追加
            v.DiagramDoc.SetSoundFlowCommand((ushort)CmdAttrVal.CMD_KIND_SOUNDFLOW.SETPORTLABEL);
            List<GoObject> list = new List<GoObject>();
            for (int i = 0; i < LeftPortsCount; ++i)
            {
                GoObject port = GetLeftPort(i);
                list.Add(port);
            }
            // Same as LabelDownPorts, with all left ports and the other label code.
            if (list.Count > 0)
            {
                ushort param_label = 0x0402;     // 上向き
                v.StartSoundFlowSimulate(list, param_label);
            }
        }

        /// <summary>
        /// Unpack UserBlock
        /// </summary>
        private void EvtUnpackUserBlock(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }

            v.UnpackUserBlock();
        }

        /// <summary>
        /// Adds the selected objects to an existing gang edit group.
        /// </summary>
        private void ExtAddExistCptLink(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            if (menu == null)
            {
                return;
            }

            GoView view = DesignerContextMenu.FindView(menu);
            if (view == null)
            {
                return;
            }

            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }

            // 対象ノード生成
            Device device = v.Device;
            if (device == null)
            {
                // デバイスが無い場合はボックスとコネクションだけの可能性がある
                return;
            }
            // オフライン動作の場合
            LocalDatabase localDB = v.Device.Parent as LocalDatabase;
            if (localDB == null)
            {
                // オフラインソフト
                return;
            }

            // ノードグループにシーンチェンジ値追加可能な対象のノードが含まれていない場合は厳禁
            foreach (GoObject go in v.Selection)
            {
                if (go.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = go.Parent as DiagramUserBlockNode;
                    if (node.Protect)
                    {
                        return;
                    }
                }
            }

            // The group is found by matching its label to the clicked menu text, and the first
            // match is used.
            CptLinkGroup model = null;
            foreach (CptLinkGroup item in localDB.CptLinkGroups)
            {
                if (item.Label == menu.Text)
                {
                    model = item;
                    break;
                }
            }
            if (model == null)
            {
                return;
            }
            // Passing the group object makes AddCptlLinkItems skip nodes already in it.
            AddCptlLinkItems(localDB, device.ID, model.ID, model, v.Selection);
        }

        #region シーンチェンジ値グループにCPTを追加
        bool AddCptlLinkItems(LocalDatabase localDB, Guid devUID, Guid cptLinkUID, CptLinkGroup cptLink, GoCollection selectedItems)
        {
            // Builds one batch of add requests for every eligible selected node and sends it
            // through the SequenceManager. It returns false on null input, a missing
            // SequenceManager, a failed send or any exception.
            bool ret = true;
            try
            {
                // With null input, ret stays false and the code below is skipped.
                if (localDB == null || selectedItems == null)
                {
                    ret = false;
                }
                if (ret)
                {
                    List<DiagramNode> dnodes = new List<DiagramNode>();
                    foreach (GoObject item in selectedItems)
                    {
                        if (item is DiagramNode)
                        {
                            DiagramNode node = item as DiagramNode;

                            // A node directly inside a protected block is skipped; nodes with any
                            // other parent are kept.
                            DiagramUserBlockNode ubNode = node.Parent as DiagramUserBlockNode;
                            if (ubNode != null)
                            {
                                if (ubNode.Protect == false)
                                {
                                    dnodes.Add(node);
                                }
                            }
                            else
                            {
                                dnodes.Add(node);
                            }
                        }
                        else if (item is DiagramUserBlockNode)
                        {
                            // A selected unprotected block adds its direct DiagramNode children.
                            DiagramUserBlockNode node = item as DiagramUserBlockNode;
                            if (node.Protect == false)
                            {
                                foreach (var goData in node.GetInObjects())
                                {
                                    if (goData is DiagramNode)
                                    {
                                        dnodes.Add(goData as DiagramNode);
                                    }
                                }
                            }
                        }
                    }
                    List<object> list = new List<object>();
                    foreach (var node in dnodes)
                    {
                        int _addr = 512;
                        // Only nodes whose category Assign has the LOCATION bit are added.
                        if ((node.Category.Assign & (int)DeviceAssign.REMOTE_BIT.LOCATION) == (int)DeviceAssign.REMOTE_BIT.LOCATION)
                        {
                            if (cptLink != null)
                            {
                                // The lookup key is the group ID, the device ID, the fixed 512
                                // address and the node number, joined with "/", in the format the
                                // group's items are looked up by.
                                string key = cptLink.ID.ToString("B") + "/" + ((Guid)devUID).ToString("B") + "/" + _addr.ToString() + "/" + node.No.ToString();
                                if (cptLink.Items.FindInfo(key) != null)
                                {
                                    continue;
                                }
                            }
                            var req = new Dictionary<string, object>();
                            req.Add("_venueNo", localDB.SystemNo);
                            req.Add("CptLinkUID", cptLinkUID.ToString("B"));
                            req.Add("devUID", ((Guid)devUID).ToString("B"));
                            req.Add("prmAddr", _addr);
                            req.Add("cptNo", node.No);
                            req.Add("type", Utility.getComponentLinkGroup(node.Component));
                            list.Add(req);
                        }
                    }
                    // When nothing is eligible, nothing is sent and ret stays true.
                    if (0 < list.Count)
                    {
                        SequenceManager seqMgr = null;
                        if (ret)
                        {
                            seqMgr = localDB.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
                            if (seqMgr == null)
                            {
                                ret = false;
                            }
                        }
                        if (ret)
                        {
                            var req = new Dictionary<string, object>();
                            req.Add("list", list);
                            // All entries go in one request under "list".
                            ret = seqMgr.ResistLocal("cmd_CptLinkItemsAdd", req);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from the SequenceManager call, is reported as
                // false.
                ret = false;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Adds the selected objects to an existing parameter set.
        /// </summary>
        private void ExtAddExistPrmGroup(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            if (menu == null)
            {
                return;
            }

            GoView view = DesignerContextMenu.FindView(menu);
            if (view == null)
            {
                return;
            }

            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }

            // 対象ノード生成

            Device device = v.Device;
            if (device == null)
            {
                // デバイスが無い場合はボックスとコネクションだけの可能性がある
                return;
            }
            // オフライン動作の場合
            LocalDatabase localDB = v.Device.Parent as LocalDatabase;
            if (localDB == null)
            {
                // オフラインソフト
                return;
            }

            // The set is found by matching its label to the clicked menu text; with no match
            // nothing is sent.
            SumParameterGroup model = null;
            foreach (SumParameterGroup item in localDB.ParameterGroups)
            {
                if (item.Label == menu.Text)
                {
                    model = item;
                    break;
                }
            }
            if (model == null)
            {
                return;
            }

            // Protection is checked inside SetCptToPrmgroup, not here.
            SetCptToPrmgroup(v, device.ID, model.ID);
        }

        #region 選択したノードをプロトパラメータセットに追加
        /// <summary>
        /// 選択したノードをプロトパラメータセットに追加
        /// </summary>
        /// <param name="view"></param>
        /// <param name="prmGrpUID"></param>
        private void SetCptToPrmgroup(DiagramView view, Guid devUID, Guid prmGrpUID)
        {
            // Sends one request per eligible node; nodes inside protected blocks are left out.
            List<DiagramNode> dnodes = new List<DiagramNode>();
            foreach (GoObject go in view.Selection)
            {
                if (go is DiagramNode)
                {
                    bool accession = true;
                    DiagramNode node = go as DiagramNode;
                    if (node.Parent is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode ubNode = node.Parent as DiagramUserBlockNode;
                        // A node directly inside a user block is used only if that block is not
                        // protected, checked with IsProtect.
                        accession = !ubNode.IsProtect();
                    }
                    if (accession)
                    {
                        dnodes.Add(node);
                    }
                }
                else if (go is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = go as DiagramUserBlockNode;
                    if (node.Protect == false)
                    {
                        foreach (var subgo in node.GetInObjects())
                        {
                            if (subgo != null)
                            {
                                // Children that are not DiagramNodes are added as null here and
                                // removed by the type test in the next loop.
                                dnodes.Add(subgo as DiagramNode);
                            }
                        }
                    }
                }
            }

            foreach (GoObject obj in dnodes)
            {
                // Skips the nulls added above and any node without Info.
                if (obj is DiagramNode)
                {
                    DiagramNodeInfo info = (obj as DiagramNode).Info;
                    if (info == null)
                    {
                        continue;
                    }
                    // Only nodes whose category Assign has the SUMPARAM bit are sent.
                    if ((info.Node.Category.Assign & (int)DeviceAssign.REMOTE_BIT.SUMPARAM) == (int)DeviceAssign.REMOTE_BIT.SUMPARAM)
                    {
                        string prmAddr = "512/" + info.ID;
                        int prmGroupType = (int)CmdAttrVal.PROTPARM_TYPE.PARAM_GROUP;
                        var req = new Dictionary<string, object>();
                        List<object> prmList = new List<object>();

                        req.Add("devUID", devUID.ToString("B"));
                        req.Add("prmGroupID", prmGrpUID.ToString("B"));
                        prmList.Add(new Dictionary<string, object>() { { "prmAddr", prmAddr }, { "prmGroupType", prmGroupType } });
                        req.Add("prmGroupItem", prmList);
                        // Each node is sent as its own request holding a one-entry item list.
                        ConnecterInterface.add("cmd_devPrmGroupItems", req);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Select all in this UserBlock.
        /// </summary>
        private void EvtSelectAllObject(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            // This block is added to the selection first, then the view's SelectAll(false) is
            // called.
            v.Selection.Add(this);
            v.SelectAll(false);
        }

        /// <summary>
        /// Select the Link of this UserBlock.
        /// </summary>
        private void EvtSelectAllObjectWires(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
            {
                return;
            }
            DiagramView v = view as DiagramView;
            if (v == null)
            {
                return;
            }
            // This block is added to the selection before the view selects all wires.
            v.Selection.Add(this);
            v.SelectAllWires();
        }

        /// <summary>
        ///  Changeイベントフック
        /// </summary>
        /// <param name="subhint"></param>
        /// <param name="oldval"></param>
        /// <param name="newval"></param>
        /// <remarks></remarks>
        public void Changed(int subhint, object oldval, object newval)
        {
            // Forwards to the full Changed overload with zero integers and empty rectangles.
            this.Changed(subhint, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty);
        }

        /// <summary>
        /// プロテクトかを判定する
        /// </summary>
        /// <returns></returns>
        public bool IsProtect()
        {
            // Reports Protect alone, ignoring LockMode, unlike the double-click and Open menu
            // checks.
            return this.Protect;
        }

        /// <summary>
        /// editの実行可否を判定。
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="isSetup"></param>
        /// <param name="isProtectedSelection"></param>
        /// <returns></returns>
        public bool CanCut(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            // Cut needs both delete and copy to pass, so it is refused online, during setup or for
            // a protected selection.
            bool ret = CanDelete(isOnline, isSetup, isProtectedSelection);
            if (ret)
            {
                ret = CanCopy(isOnline, isProtectedSelection);
            }
            return ret;
        }

        /// <summary>
        /// editの実行可否を判定。
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="isSetup"></param>
        /// <param name="isProtectedSelection"></param>
        /// <returns></returns>
        public bool CanCreateUserBlock(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            // Always false: a user block cannot be made from a selection through this node.
            return false;
        }

        /// <summary>
        /// Copy可否を判定する
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="isProtectedSelection"></param>
        /// <returns></returns>
        public bool CanCopy(bool isOnline, bool isProtectedSelection)
        {
            // A protected selection is refused before the base check.
            if (isProtectedSelection)
            {
                return false;
            }
            bool ret = base.CanCopy();
            if (ret)
            {
                // After the base check passes, copying is allowed only offline.
                if (!isOnline)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Duplicate可否を判定する
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="isSetup"></param>
        /// <param name="isProtectedSelection"></param>
        /// <returns></returns>
        public bool CanDuplicate(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            // Duplicate is refused online, during setup or for a protected selection.
            if (isOnline)
            {
                return false;
            }
            if (isSetup)
            {
                return false;
            }
            if (isProtectedSelection)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete可否を判定する
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="isSetup"></param>
        /// <param name="isProtectedSelection"></param>
        /// <returns></returns>
        public bool CanDelete(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            // Delete uses the same three conditions as duplicate.
            if (isOnline)
            {
                return false;
            }
            if (isSetup)
            {
                return false;
            }
            if (isProtectedSelection)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// サウンドフロー制御でID検索するため固有のID取得
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string GetCptIDForSoundFlow(DiagramPort port)
        {
            // Builds "<block UID>/<group UID>" from the first IO group on the port's side that
            // contains the port's channel, or just the block UID when none matches.
            string realUID = Utility.ToString(this.UID);

            // 子ノードを取得
            foreach (GoObject obj in this)
            {
                if (obj is DiagramIOBlockNode)
                {
                    DiagramIOBlockNode node = obj as DiagramIOBlockNode;
                    // 子ノードは親ノードからチャネル変換で指定
                    if (port.LeftSide && node.RightPortsCount > 0)
                    {
                        // A left port is looked up among the input groups, the ones with right
                        // ports.
                        if (node.ContainsChannelIndex(port.No))
                        {
                            realUID += "/" + Utility.ToString(node.UID);
                            break;
                        }

                    }
                    else if (!port.LeftSide && node.LeftPortsCount > 0)
                    {
                        // A right port is looked up among the output groups, the ones with left
                        // ports.
                        if (node.ContainsChannelIndex(port.No))
                        {
                            realUID += "/" + Utility.ToString(node.UID);
                            break;
                        }
                    }
                }
            }
            // Callers such as IsMatchForSoundFlow require two segments, so an ID without a group
            // part will not match there.
            return realUID;
        }

        /// <summary>
        /// サウンドフロー制御でID検索するため固有のID検索
        /// </summary>
        /// <param name="uid">固有ID</param>
        /// <returns>一致(true) 不一致(false)</returns>
        /// <remarks></remarks>
        public bool IsMatchForSoundFlow(IGoPort port, string uid, string portNo)
        {
            // Matches when the ID has at least two "/" segments, the first is this block's UID and
            // portNo parses to the port's number; the second segment is not checked.
            if (uid == String.Empty || uid == "")
            {
                return false;
            }

            // For example, "<block UID>/<group UID>" with portNo "5" matches a DiagramPort
            // numbered 5.
            string[] uids = uid.Split('/');
            if (uids.Length < 2)
            {
                return false;
            }

            // Comparison is on the Utility.ToString form of the UID, as used when the ID was
            // built.
            if (uids[0] != Utility.ToString(this.UID))
            {
                return false;
            }

            // チャンネル番号が一致するか
            int changeValue = 0;
            // A non-numeric portNo fails the match instead of throwing.
            bool isNum = int.TryParse(portNo, out changeValue);
            if (!isNum)
            {
                return false;
            }

            if (!(port is DiagramPort))
            {
                return false;
            }
            DiagramPort dp = port as DiagramPort;
            // Only the port number is compared, not its side.
            if (changeValue != dp.No)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// サウンドフロー制御でID検索するため固有のID検索
        /// </summary>
        /// <param name="uid">固有ID</param>
        /// <param name="portNo">ポート名</param>
        /// <param name="chType">チャネルタイプ(IN OUT)</param>
        /// <returns>有効なポート(正常) null(違反)</returns>
        public DiagramPort GetPortForSoundFlow(string uid, string no, string chType)
        {
            // Returns the port addressed by an ID from GetCptIDForSoundFlow, a channel number and
            // "IN" or "OUT"; any check that fails gives null.
            if (uid == String.Empty || uid == "")
            {
                return null;
            }

            string[] uids = uid.Split('/');
            if (uids.Length < 2)
            {
                return null;
            }

            string realUID = Utility.ToString(this.UID);
            if (uids[0] != realUID)
            {
                return null;
            }

            // チャンネル番号が一致するか
            int changeValue = 0;
            bool isNum = int.TryParse(no, out changeValue);
            if (!isNum)
            {
                return null;
            }

            // ポートの種類が指定したか
            SFSDef.SFS_PORT_TYPE sfstype = SFSDef.SFS_PORT_TYPE.IN;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings; a parsed
            // value other than IN or OUT reaches neither switch case, so null is returned.
            isNum = Enum.TryParse(chType, out sfstype);
            if (!isNum)
            {
                return null;
            }

            // チャンネル一致させたポートを返す
            DiagramPort port = null;
            // IN looks at the input groups and the left ports, OUT at the output groups and the
            // right ports.
            switch (sfstype)
            {
                case SFSDef.SFS_PORT_TYPE.IN:
                    {
                        // すでに含んでいるか
                        bool isContain = false;
                        List<DiagramIOBlockNode> ioNode = GetInputBlockNode();
                        foreach (DiagramIOBlockNode node in ioNode)
                        {
                            // The second ID segment must name one of this block's groups on the
                            // matching side.
                            if (uids[1] == Utility.ToString(node.UID))
                            {
                                isContain = true;
                            }
                        }
                        // The channel indexes the block's left port list directly; values not
                        // below LeftPortsCount give null.
                        if (isContain && (changeValue < this.LeftPortsCount))
                        {
                            port = GetLeftPort(changeValue) as DiagramPort;
                        }
                    }
                    break;
                case SFSDef.SFS_PORT_TYPE.OUT:
                    {
                        // すでに含んでいるか
                        bool isContain = false;

                        List<DiagramIOBlockNode> ioNode = GetOutputBlockNode();
                        foreach (DiagramIOBlockNode node in ioNode)
                        {
                            if (uids[1] == Utility.ToString(node.UID))
                            {
                                isContain = true;
                            }
                        }
                        // On the output side the channel indexes the right port list, bounded by
                        // RightPortsCount.
                        if (isContain && (changeValue < this.RightPortsCount))
                        {
                            port = GetRightPort(changeValue) as DiagramPort;
                        }
                    }
                    break;
            }
            // The port returned is one of this block's ports, not a port of the IO group named in
            // the ID.
            return port;
        }

        /// <summary>
        /// ノード内でのUserBlock設定の取得（方向）
        /// </summary>
        /// <param name="left"></param>
        /// <param name="chNo"></param>
        /// <returns></returns>
        public int GetSfsLblDirection(bool left, int chNo)
        {
            // Reads the label direction setting of the channel behind the left or right port chNo.
            DiagramPort port = left ? GetLeftPort(chNo) as DiagramPort : GetRightPort(chNo) as DiagramPort;
            if ((port != null) && port.Channel != null)
            {
                return port.Channel.SfsLblDirection;
            }
            else {
                // Without a port or channel, both directions are reported as allowed.
                return (int)CmdAttrVal.SFSLBLPARAM.DOWN | (int)CmdAttrVal.SFSLBLPARAM.UP;
            }
        }

        /// <summary>
        /// ノード内でのUserBlock設定の取得（用途）
        /// </summary>
        /// <param name="left"></param>
        /// <param name="chNo"></param>
        /// <returns></returns>
        public int GetSfsLblUse(bool left, int chNo)
        {
            // Reads the label use setting of the channel behind the chosen port.
            DiagramPort port = left ? GetLeftPort(chNo) as DiagramPort : GetRightPort(chNo) as DiagramPort;
            if ((port != null) && port.Channel != null)
            {
                return port.Channel.SfsLblUse;
            }
            else
            {
                // Without a port or channel, the default follows the side: OUT for right ports, IN
                // for left ones.
                if (!left)
                {
                    return (int)CmdAttrVal.SFSLBLPARAM.OUT;
                }
            }
            return (int)CmdAttrVal.SFSLBLPARAM.IN;
        }

        /// <summary>
        /// ノードを選択したポートからラベル下方向に制御を行えるのか
        /// </summary>
        /// <returns></returns>
        public bool CanSfsLblDownPort(DiagramPort selectPort)
        {
            // The checks run in order and each can only turn the result off: direction bit, port
            // protection, non-empty label, then a side-specific rule.
            bool ret = false;
            if (selectPort == null || selectPort.Channel == null)
            {
                return ret;
            }

            // UserBlockの制御方向で判定
            ret = (selectPort.Channel.SfsLblDirection & (int)CmdAttrVal.SFSLBLPARAM.DOWN) == (int)CmdAttrVal.SFSLBLPARAM.DOWN;
            // A protected port cannot start a label change even when its direction allows it.
            if (ret && Utility.isProtectedObject(selectPort))
            {
                // ロック中は無効
                ret = false;
            }
            if (ret)
            {
                // ラベルの値を見て実行判定
                var labelPort = BaseLinkTool.GetPortLabelPorts(selectPort);
                // When a label port is found, its label must not be empty; when none is found,
                // this check is skipped.
                if (labelPort != null && labelPort.Info != null)
                {
                    // ラベルが空かどうか
                    ret = !(labelPort.Info.Label == string.Empty);
                }
            }

            // 一致するものがデフォルト入力設定か
            // IPORT,OPORTの場合はデフォルト入力設定からの目標達成でなければ厳禁
            if (ret)
            {
                // A right port needs at least one link attached.
                if (!selectPort.LeftSide)
                {
                    // 左再帰条件あり
                    // 線が一本も引いていない状態では、ラベル向き制御するもののため厳禁。
                    if (ret)
                    {
                        // With no links, there is nothing for the label change to follow from this
                        // port.
                        ret = (selectPort.LinksCount > 0);
                    }
                }
                else
                {
                    // 一致するものがデフォルト入力設定か照合しているか
                    int chNo = selectPort.Channel.No;
                    // A left port is mapped to its slot within an IO group: channel 20 gives slot
                    // 4.
                    int blockPortNo = chNo % 16;

                    List<DiagramIOBlockNode> chList = GetInputBlockNode();
                    if (chList != null)
                    {
                        DiagramPort ioPortFind = null;
                        foreach (DiagramIOBlockNode node in chList)
                        {
                            // The group whose GetChannelIndex of the slot equals the channel is
                            // used; for channel 20, the group returning 20 for slot 4.
                            int findCh = node.GetChannelIndex(blockPortNo);
                            if (chNo == findCh)
                            {
                                // The group's right port in that slot is the inside end of the
                                // block's left port.
                                DiagramPort ioPort = node.GetRightPort(blockPortNo) as DiagramPort;
                                if (ioPort != null)
                                {
                                    ioPortFind = ioPort;
                                    break;
                                }
                            }
                        }
                        // If that inside port is protected, the operation is refused; when no
                        // matching port is found, the result so far stands.
                        if (ioPortFind != null)
                        {
                            // 照合デフォルト設定済みは厳禁
                            // ロック中は無効
                            if (Utility.isProtectedObject(ioPortFind))
                            {
                                ret = false;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// ノードを選択したポートからラベル上方向に制御を行えるのか
        /// </summary>
        /// <returns></returns>
        public bool CanSfsLblUpPort(DiagramPort selectPort)
        {
            // Mirror of CanSfsLblDownPort for the UP direction, with the sides swapped.
            bool ret = false;
            if (selectPort == null || selectPort.Channel == null)
            {
                return ret;
            }
            // UserBlockの制御方向で判定
            ret = (selectPort.Channel.SfsLblDirection & (int)CmdAttrVal.SFSLBLPARAM.UP) == (int)CmdAttrVal.SFSLBLPARAM.UP;
            if (ret && Utility.isProtectedObject(selectPort))
            {
                // ロック中は無効
                ret = false;
            }
            if (ret)
            {
                // ラベルの値を見て実行判定
                var labelPort = BaseLinkTool.GetPortLabelPorts(selectPort);
                if (labelPort != null && labelPort.Info != null)
                {
                    // ラベルが空かどうか
                    ret = !(labelPort.Info.Label == string.Empty);
                }
            }
            // 一致するものがデフォルト入力設定か
            // 入力側の場合はデフォルト入力設定からの目標達成でなければ厳禁
            if (ret)
            {
                // Here a left port needs at least one link.
                if (selectPort.LeftSide)
                {
                    // 左再帰条件あり
                    // 出力線(右)側コネクタのみ
                    if (ret)
                    {
                        ret = (selectPort.LinksCount > 0);
                    }
                }
                else
                {
                    // 一致するものがデフォルト入力設定か照合しているか
                    int chNo = selectPort.Channel.No;
                    // A right port is mapped to a slot in an output group and checked through that
                    // group's left port.
                    int blockPortNo = chNo % 16;
                    List<DiagramIOBlockNode> chList = GetOutputBlockNode();
                    if (chList != null)
                    {
                        DiagramPort ioPortFind = null;
                        foreach (DiagramIOBlockNode node in chList)
                        {
                            int findCh = node.GetChannelIndex(blockPortNo);
                            if (chNo == findCh)
                            {
                                // Output groups carry their inside ports on the left, so the left
                                // port in that slot is the one checked.
                                DiagramPort ioPort = node.GetLeftPort(blockPortNo) as DiagramPort;
                                if (ioPort != null)
                                {
                                    ioPortFind = ioPort;
                                    break;
                                }
                            }
                        }
                        if (ioPortFind != null)
                        {
                            // 照合デフォルト設定済みは厳禁
                            // ロック中は無効
                            if (Utility.isProtectedObject(ioPortFind))
                            {
                                ret = false;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// DiagramUserBlockNode内容の変更があったことを親にも伝えてサイズ変更させる
        /// </summary>
        public void RefreshSizeParent()
        {
            // Only a user-block parent in a DiagramDoc is resized; that RefreshSize call walks
            // further up by itself.
            if (this.Parent is DiagramUserBlockNode && this.Document is DiagramDoc)
            {
                DiagramUserBlockNode parentUb = this.Parent as DiagramUserBlockNode;
                DiagramDoc doc = this.Document as DiagramDoc;
                // The document's grid size is used, so the parent is snapped to the current grid.
                parentUb.RefreshSize(doc.GridCellSize, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            }
        }

        /// <summary>
        /// プロテクト設定した場合はオン・ラインモードで開いているエディタを閉じる
        /// </summary>
        private void CloseComponentEditor(DiagramNodeInfo nodeInfo)
        {
            // Builds a CLOSE editor request for one child node, using that node's device ID, name,
            // label and "512/" plus its ID.
            string prmAddr = "512/" + nodeInfo.ID.ToString();
            var cpt_menu = new Dictionary<string, object>(){
                { "devUID",         nodeInfo.Node.DevUID.ToString("B") },       // ID
                { "cptName",        nodeInfo.Name },                            // Name
                { "cptLabel",       nodeInfo.Label },                           // Label
                { "prmAddr",        prmAddr },
                { "cptAction",      (int)CmdAttrVal.CPT_ACTION_OPERATION.CLOSE }
            };
            // Sent through ConnecterInterface; the result is not checked.
            ConnecterInterface.set("cmd_CptEditor", cpt_menu);
        }

        #region IDiagramNode メンバ
        GoDocument IDiagramNode.Document
        {
            get 
            {
                // The interface member returns the base Document, so both names give the same
                // document.
                return base.Document;
            }
        }
        #endregion
    }
}
