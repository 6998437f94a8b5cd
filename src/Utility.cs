/*
 * Static helpers shared across the designer. They place dialogs near the mouse while keeping them
 * on a monitor's working area, build unique names by adding a "(n)" suffix, trim strings to a
 * UTF-8 byte budget, and read protection state from user block nodes. A large group counts diagram
 * nodes per category or component in a dictionary keyed by braced uppercase GUID text:
 * MakeComponentTotalCountMsgList seeds every key with zero, the GetComponentTotalCount overloads
 * reset and fill it, the Continue overloads add to it, and GetComponentTotalCountMsgList turns
 * counts above each limit into messages. The remaining methods clamp positions and sizes on the
 * diagram, convert fonts, hex text and comma lists, and look up categories and components in the
 * global database.
 */
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;

namespace Designer
{
    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    static class Utility
    {
        /// <summary>
        /// 例外デバッグ情報の表示文字列
        /// </summary>
        public const string DEBUG_STR_EXCEPTION = "-----\n [Class:{0}] - Method:{1} - Exception Occurred. \n exceptionString={2}";

        /// <summary>
        /// ラムダ式のプロパティ名文字列の取得.
        /// </summary>
        /// <param name="lambda"></param>
        /// <returns></returns>
        public static string GetPropName<T>(Expression<Func<T>> lambda)
        {

            // Reads the member name from the lambda's body, so GetPropName(() => Width) gives
            // "Width" and () => a.b.C gives "C", the last member accessed. The body must be a
            // plain member access: a method call, or a value boxed to object, leaves exp null and
            // the next line throws.
            string ret = "";

            MemberExpression exp = lambda.Body as MemberExpression;

            ret = exp.Member.Name;

            return ret;
        }

        /// <summary>
        /// ダイアログ位置決め(マウスに対して、マージン指定による左右辺り付け)
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="cursorPos"></param>
        /// <param name="margin"></param>
        /// <returns></returns>
        public static bool SetDlgStartPositionCursorNear(Form dlg, 
                                                         Point cursorPos, 
                                                         bool isMoveLeft = true, 
                                                         int margin = 0)
        {
            // A null form returns false and nothing else happens; every other call returns true.
            if (dlg == null)
            {
                return false;
            }

            // Manual start position makes Windows Forms use the Location set below instead of its
            // own default placement when the form is shown.
            dlg.StartPosition = FormStartPosition.Manual;

            // With isMoveLeft the dialog's right edge sits margin pixels left of the cursor;
            // otherwise its left edge sits margin pixels to the right. Example: cursor (500, 300),
            // width 200 and margin 10 give X 290 when moving left or 510 otherwise, and Y 315 in
            // both cases, because the dialog always drops 15 pixels below the cursor.
            Point pos = cursorPos;
            if (isMoveLeft)
            {
                pos.X -= dlg.Width;
                pos.X -= margin;
            }
            else
            {
                pos.X += margin;
            }
            pos.Y += 15;

            // Location is set first so that dlg.Bounds already holds the new position when it is
            // passed to AdjustPosition, which may then pull it back onto the cursor's monitor.
            dlg.Location = pos;                        
            dlg.Bounds = AdjustPosition(cursorPos, dlg.Bounds);

            return true;
        }

        /// <summary>
        /// ダイアログ位置決め(マウスに対して、中央辺りに付け)
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="cursorPos"></param>
        /// <returns></returns>
        public static bool SetDlgStartPositionCursorAtCenter(Form dlg,
                                                         Point cursorPos)
        {
            // As with the method above, a null form gives false and any other form gives true.
            if (dlg == null)
            {
                return false;
            }

            dlg.StartPosition = FormStartPosition.Manual;

            // Centres the dialog on the cursor: cursor (500, 300) with a 200 by 100 dialog gives a
            // top left corner of (400, 250), before AdjustPosition moves it onto a screen if
            // needed.
            Point pos = new Point(cursorPos.X - (dlg.Width / 2), cursorPos.Y - (dlg.Height / 2));

            dlg.Location = pos;
            dlg.Bounds = AdjustPosition(cursorPos, dlg.Bounds);

            return true;
        }

        /// <summary>
        /// 位置調整
        /// </summary>
        /// <param name="cursorPos"></param>
        /// <param name="dlgRect"></param>
        /// <returns></returns>
        private static Rectangle AdjustPosition(Point cursorPos, Rectangle dlgRect)
        {
            // The rectangle is returned unchanged when it lies wholly inside the working area of
            // any one screen. Otherwise only the screen whose full bounds contain the cursor is
            // used to pull the dialog in. If no screen contains the cursor, the rectangle also
            // comes back as given. Only X and Y are ever changed, never the size.
            Rectangle ret = dlgRect;

            // 画面内左右上下見切れしているか確認
            bool chk_result = false;
            Screen[] scrArray = Screen.AllScreens;
            foreach (Screen src in scrArray)
            {
                if (src.WorkingArea.Contains(dlgRect))
                {
                    chk_result = true;
                    break;
                }
            }

            if(!chk_result)
            {
                // マウスカーソルが表示されているディスプレイの作業エリア取得
                Point pnt_lt = dlgRect.Location;
                // The four corners of the current rectangle. Rectangle.Contains treats the right
                // and bottom edges as outside, so a corner lying exactly on the working area's
                // right or bottom edge counts as off screen.
                Point pnt_rt = new Point(dlgRect.X + dlgRect.Width, dlgRect.Y);
                Point pnt_lb = new Point(dlgRect.X, dlgRect.Y + dlgRect.Height);
                Point pnt_rb = new Point(dlgRect.X + dlgRect.Width, dlgRect.Y + dlgRect.Height);

                foreach (Screen src in scrArray)
                {
                    // wa and bounds both hold the working area; bounds is used for the corner
                    // tests and wa for the snapped coordinates.
                    Rectangle wa = src.WorkingArea;
                    Rectangle bounds = src.WorkingArea;
                    //マウスカーソルが存在しているモニタの処理を行う
                    if (src.Bounds.Contains(cursorPos))
                    {
                        // Corners are tested against the working area and the new positions snap
                        // to its edges, so the taskbar area stays clear.
                        if (bounds.Contains(pnt_lt))
                        {
                            // Only the first corner found inside is used, in the order top left,
                            // top right, bottom left, bottom right. Example: with a working area
                            // of 0..1920 by 0..1040 and a 300 by 200 dialog at (1800, 900), the
                            // top left corner is inside. The top right (2100, 900) is not, so X
                            // becomes 1620, and the bottom left (1800, 1100) is not, so Y becomes
                            // 840.
                            if (!bounds.Contains(pnt_rt))
                            {
                                ret.X = wa.Right - dlgRect.Width;
                            }
                            if (!bounds.Contains(pnt_lb))
                            {
                                ret.Y = wa.Bottom - dlgRect.Height;
                            }
                        }
                        else if (bounds.Contains(pnt_rt))
                        {
                            // Reaching this branch means the top left corner is outside, so the
                            // dialog hangs off the left and X snaps to the working area's left
                            // edge; a missing bottom right corner pulls it up from the bottom as
                            // well.
                            if (!bounds.Contains(pnt_lt))
                            {
                                ret.X = wa.Left;
                            }
                            if (!bounds.Contains(pnt_rb))
                            {
                                ret.Y = wa.Bottom - dlgRect.Height;
                            }
                        }
                        else if (bounds.Contains(pnt_lb))
                        {
                            // Here only the bottom corners can be inside, so the dialog hangs over
                            // the top and Y snaps to the working area's top; X is pulled left as
                            // well if the bottom right corner is off the right side.
                            if (!bounds.Contains(pnt_lt))
                            {
                                ret.Y = wa.Top;
                            }
                            if (!bounds.Contains(pnt_rb))
                            {
                                ret.X = wa.Right - dlgRect.Width;
                            }
                        }
                        else if (bounds.Contains(pnt_rb))
                        {
                            // Only the bottom right corner is inside: the dialog overhangs the
                            // left and the top, so X snaps to the left edge and Y to the top.
                            if (!bounds.Contains(pnt_lb))
                            {
                                ret.X = wa.Left;
                            }
                            if (!bounds.Contains(pnt_rt))
                            {
                                ret.Y = wa.Top;
                            }
                        }
                        else
                        {
                            // When no corner of the dialog is on the cursor's monitor, the dialog
                            // is moved to the cursor, and its corners there decide which edges to
                            // clamp.
                            pnt_lt = cursorPos;
                            // Example: cursor (1900, 1000) with a 300 by 200 dialog on a 1920 by
                            // 1040 working area puts ret at the cursor. The top left corner is
                            // inside and the right and bottom corners are outside, so ret ends at
                            // (1620, 840).
                            pnt_rt = new Point(cursorPos.X + dlgRect.Width, cursorPos.Y);
                            pnt_lb = new Point(cursorPos.X, cursorPos.Y + dlgRect.Height);
                            pnt_rb = new Point(cursorPos.X + dlgRect.Width, cursorPos.Y + dlgRect.Height);
                            ret.Location = cursorPos;

                            if (bounds.Contains(pnt_lt))
                            {
                                if (!bounds.Contains(pnt_rt))
                                {
                                    ret.X = wa.Right - dlgRect.Width;
                                }
                                if (!bounds.Contains(pnt_lb))
                                {
                                    ret.Y = wa.Bottom - dlgRect.Height;
                                }
                            }
                            else if (bounds.Contains(pnt_rt))
                            {
                                if (!bounds.Contains(pnt_lt))
                                {
                                    ret.X = wa.Left;
                                }
                                if (!bounds.Contains(pnt_rb))
                                {
                                    ret.Y = wa.Bottom - dlgRect.Height;
                                }
                            }
                            else if (bounds.Contains(pnt_lb))
                            {
                                if (!bounds.Contains(pnt_lt))
                                {
                                    ret.Y = wa.Top;
                                }
                                if (!bounds.Contains(pnt_rb))
                                {
                                    ret.X = wa.Right - dlgRect.Width;
                                }
                            }
                            else if (bounds.Contains(pnt_rb))
                            {
                                if (!bounds.Contains(pnt_lb))
                                {
                                    ret.X = wa.Left;
                                }
                                if (!bounds.Contains(pnt_rt))
                                {
                                    ret.Y = wa.Top;
                                }
                            }
                        }
                        // The loop stops after the monitor under the cursor, so at most one screen
                        // adjusts the rectangle.
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// セットアップメニュー表示内容判定
        /// </summary>
        /// <param name="app"></param>
        public static bool isShowSetup(Memory.Application app)
        {
            // Returns true when the application mode has any one of the six listed flags set; each
            // test needs all bits of that flag value. A null application gives false.
            if (null == app)
            {
                return false;
            }

            if ((app.Mode & Memory.Application.MODE.SNAP_GROUP) == Memory.Application.MODE.SNAP_GROUP ||
                (app.Mode & Memory.Application.MODE.RMT_SETUP) == Memory.Application.MODE.RMT_SETUP ||
                (app.Mode & Memory.Application.MODE.GPI) == Memory.Application.MODE.GPI ||
                (app.Mode & Memory.Application.MODE.DCP) == Memory.Application.MODE.DCP ||
                (app.Mode & Memory.Application.MODE.WDCP) == Memory.Application.MODE.WDCP ||
                (app.Mode & Memory.Application.MODE.MCP1) == Memory.Application.MODE.MCP1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// リモートコントロールパネルセットアップリストダイアログ表示内容判定
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        public static bool isShowRemoteControlSetupListDialog(Memory.Application app)
        {
            if (null == app)
            {
                return false;
            }

            // Only the RMT_SETUP flag counts here; other flags in Mode are ignored.
            if ((app.Mode & Memory.Application.MODE.RMT_SETUP) == Memory.Application.MODE.RMT_SETUP)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Key of the running total in every count dictionary; each counted node adds one to it,
        /// whatever its category.
        /// </summary>
        public static string COMPONENT_TOTAL_COUNT_KEY = "Total";

        /// <summary>
        /// 名称文字列分解.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <param name="num"></param>
        /// <param name="subName"></param>
        /// <returns></returns>
        private static bool NameDecomposition(string name, ref int first, ref int last, ref uint num, ref string subName)
        {
            // Splits a name of the form text(number) whose closing parenthesis is the last
            // character. Example: "Box(3)" gives first 3, last 5, subName "Box" and num 3, and
            // returns true. "Box(a)" sets first, last and subName but fails the parse and returns
            // false; "Box" and "Box(3)x" also return false. The last "(" is used, so "A(1)(2)"
            // gives subName "A(1)" and num 2.
            bool ret = false;

            first = name.LastIndexOf("(");
            if (0 <= first)
            {
                last = name.LastIndexOf(")");

                if ((last > first) &&
                    (last == name.Length - 1))
                {
                    subName = name.Substring(0, first);
                    string numTmp = name.Substring((first + 1), (last - first - 1));
                    bool convertRes = uint.TryParse(numTmp, out num);

                    if (convertRes)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 名称重複チェック.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="propList"></param>
        /// <returns></returns>
        public static string GetNameNoDup(string name, List<string> nameList, int addNum = 2)
        {
            // Returns name unchanged when no list entry matches it; otherwise it looks for a free
            // "(n)" suffix. A name without a suffix gets "(addNum)" appended and is checked again
            // with addNum one higher.
            string ret = string.Empty;

            bool status = false;
            // An entry matches when each string contains the other, ignoring case under the
            // current culture, which for ordinary text means the two are equal apart from case. An
            // empty list never matches.
            foreach (string curName in nameList)
            {
                if (name.IndexOf(curName, StringComparison.CurrentCultureIgnoreCase) >= 0 &&
                    curName.IndexOf(name, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    status = true;
                    break;
                }
            }

            if (!status)
            {
                return name;
            }

            int first = 0;
            int last = 0;
            uint num = 0;
            string subName = string.Empty;
            // For a suffixed duplicate, each list entry whose base text appears inside subName is
            // collected with its number, or with 0 when it has no suffix. Entries are keyed by
            // their own text, so the same entry is not added twice.
            status = NameDecomposition(name, ref first, ref last, ref num, ref subName);
            
            if (status)
            {
                bool checkNumExsit = false;
                int tFirst = 0;
                int tLast = 0;
                uint tNum = 0;
                string tSubName = string.Empty;
                Dictionary<string, uint> existDict = new Dictionary<string,uint>();

                foreach (string curName in nameList)
                {
                    checkNumExsit = NameDecomposition(curName, ref tFirst, ref tLast, ref tNum, ref tSubName);

                    if (checkNumExsit)
                    {
                        if (subName.IndexOf(tSubName, StringComparison.CurrentCultureIgnoreCase) >= 0 && !existDict.ContainsKey(curName))
                        {
                            existDict.Add(curName, tNum);
                        }
                    }
                    else
                    {
                        if (subName.IndexOf(curName, StringComparison.CurrentCultureIgnoreCase) >= 0 && !existDict.ContainsKey(curName))
                        {
                            existDict.Add(curName, 0);
                        }   
                    }
                }

                // If no collected entry carries this name's number, the name is kept; otherwise
                // the lowest free number from 2 upwards is used. Example: name "Box" with list
                // ["Box", "Box(2)"] recurses with "Box(2)". That matches, the dictionary gets
                // "Box" with 0 and "Box(2)" with 2, and the result is "Box(3)".
                if (!existDict.ContainsValue(num))
                {
                    ret = name;
                }
                else
                {
                    // Numbering starts again at 2 here regardless of addNum; the 0 stored for bare
                    // names never blocks a number.
                    uint newNum = 2;
                    while (existDict.ContainsValue(newNum))
                    {
                        newNum++;
                    }
                    ret = subName + "(" + newNum + ")";
                }
            }
            else
            {
                // addNum++ puts the current value into the new name and passes the next one to the
                // recursive call, so "Box(2)" is tried with 3 in hand.
                string name2 = name + "(" + addNum++ + ")";
                ret = GetNameNoDup(name2, nameList, addNum);
            }

            return ret;
        }
        /// <summary>
        /// バイトサイズに合わせて文字列を切り出す.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="byteSize"></param>
        /// <returns></returns>
        public static string SubString(string str, int byteSize)
        {
            // Cuts the string so its UTF-8 encoding fits in byteSize bytes, stopping before the
            // first character that would go over; a string already within the budget is returned
            // as it is. Example: "aあb" is 1 + 3 + 1 = 5 bytes. With byteSize 3 the running count
            // is 1 after "a" and 4 after "あ", so the result is "a".
            string ret = str;

            Encoding encoding = Encoding.UTF8;

            int orgByteCount = encoding.GetByteCount(str);
            if (orgByteCount > byteSize)
            {
                int idx = 0;
                int upto = 0;
                for (idx = 0; idx < str.Length; idx++)
                {
                    char[] word = { str[idx] };
                    upto += encoding.GetByteCount(word, 0, 1);

                    if (upto > byteSize)
                    {
                        break;
                    }
                }
                // idx rests on the first character that overflowed, so Substring keeps only the
                // characters before it.
                ret = str.Substring(0, idx);
            }

            return ret;
        }
        /// <summary>
        /// 整数を16進表示文字列に変換.
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string IntToHexString(int num)
        {
            // The result is always "0x" followed by eight uppercase hex digits in two's
            // complement: 255 gives "0x000000FF" and -1 gives "0xFFFFFFFF". ConvertHexStr2Int
            // reads this form back.
            return string.Format("0x{0}", num.ToString("X8"));
        }

        /// <summary>
        /// システムがオンラインであるか判定.
        /// </summary>
        /// <param name="localDB"></param>
        /// <returns>オンライン判定結果</returns>
        public static bool isOnlineSystem(LocalDatabase localDB)
        {
            // Returns true as soon as one device in the local database reports exactly the state
            // text "state_Online"; a database with no devices gives false.
            bool ret = false;

            foreach (Device device in localDB.Devices)
            {
                if (device.State == "state_Online")
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// 対象デバイスが、対象スロットにて使用可能か.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="cpt"></param>
        /// <returns></returns>
        public static bool isSlotCptAndNoAssign(Device device, Component cpt)
        {
            // Returns false for a missing device or component, or for a component without a "slot"
            // detail. Otherwise the result is true unless the device has a card whose No equals
            // the slot number and whose Name is not empty. A device with no cards, or with no card
            // of that number, gives true.
            if (null == device)
            {
                return false;
            }

            if (null == cpt)
            {
                return false;
            }

            if (!cpt.Ditail.ContainsKey("slot"))
            {
                return false;
            }

            if (device.Cards.Count == 0)
            {
                return true;
            }

            // The slot detail is read as number:rest and only the part before the first colon is
            // used, so "3:1" gives slot 3. A value that is not an integer there makes int.Parse
            // throw.
            string[] slotAssign = cpt.Ditail["slot"].ToString().Split(':');
            int slotNo = int.Parse(slotAssign[0]);
            foreach (Card card in device.Cards)
            {
                if (card.No == slotNo)
                {
                    if (card.Name == "")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// カテゴリーを取得
        /// </summary>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public static Category findCategory(string categoryName)
        {
            // Walks the global database's categories and returns the first whose display name
            // equals categoryName exactly, or null when none does.
            Category category = null;
            GlobalDatabase addComponents = GlobalDatabaseInstance.instance();
            foreach (Category cate in addComponents.Categories)
            {
                if (cate.DispName == categoryName)
                {
                    category = cate;
                    break;
                }
            }

            return category;
        }

        /// <summary>
        /// コンポーネントを取得（コンポーネント名指定）
        /// </summary>
        /// <param name="category"></param> カテゴリー
        /// <param name="cptName"></param> コンポーネント名
        /// <returns>コンポーネント</returns>
        public static Component findComponent(Category category, string cptName)
        {
            // Returns the first component in the category with an exactly equal name, or null.
            // category must not be null because its Components are read directly.
            Component retCpt = null;

            foreach (Component cpt in category.Components)
            {
                if (cpt.Name == cptName)
                {
                    retCpt = cpt;
                    break;
                }
            }

            return retCpt;
        }

        /// <summary>
        /// コンポーネントを取得（コンポーネントID指定）
        /// </summary>
        /// <param name="category"></param> カテゴリー
        /// <param name="cptID"></param> コンポーネントID
        /// <returns>コンポーネント</returns>
        public static Component findComponent(Category category, Guid cptID)
        {
            // Same search as the name overload, but matching on ID equality.
            Component retCpt = null;

            foreach (Component cpt in category.Components)
            {
                if (cpt.ID == cptID)
                {
                    retCpt = cpt;
                    break;
                }
            }

            return retCpt;
        }

        public static long GetSerializedLength(object objGraph)
        {
            // Serializes the whole object graph into a memory stream with BinaryFormatter and
            // reports the stream's length in bytes. Every object reached must be serializable;
            // otherwise Serialize throws and no length is returned.
            long length = 0;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter fmt = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                    fmt.Serialize(writer.BaseStream, objGraph);
                    length = stream.Length;
                }

            }

            return length;
        }

        /// <summary>
        /// 新しいGUIDを生成して返す。
        /// </summary>
        /// <returns></returns>
        public static string NewGuid()
        {
            // Format "B" wraps the 32 hex digits and their hyphens in braces, 38 characters in
            // all, with lowercase letters.
            return Guid.NewGuid().ToString("B");
        }

        public static string ToString(Guid guid)
        {
            // Same braced form as NewGuid. Callers here that compare against the uppercase keys in
            // this class call ToUpper on the result.
            return guid.ToString("B");
        }

        /// <summary>
        /// コントロールコードを取り除く。
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static String GetStringStroppedCtrlChar(String str)
        {

            // Drops every char for which Char.IsControl is true, such as tab, CR and LF, and keeps
            // the rest in order; a null str throws.
            return new string(str.Where(c => !Char.IsControl(c)).ToArray());
        }

        public static bool IntersectsRect(RectangleF a, RectangleF b)
        {
            // This test is extremely careful to handle demormalized rectangles
            float a_width = a.Width;
            // Any negative width or height means no intersection. After these checks the widths
            // and heights are turned into right and bottom edges.
            if (a_width < 0) return false;
            float a_height = a.Height;
            if (a_height < 0) return false;
            float b_width = b.Width;
            if (b_width < 0) return false;
            float b_height = b.Height;
            if (b_height < 0) return false;
            float a_left = a.X;
            float b_left = b.X;
            a_width += a_left;
            b_width += b_left;
            // Edges are compared with strict >, so rectangles that only touch still intersect.
            // Example: (0,0,10,10) and (10,0,5,5) give 0 > 15 false and 10 > 10 false; the
            // vertical test passes the same way, so the result is true.
            if (a_left > b_width || b_left > a_width) return false;
            float a_top = a.Y;
            float b_top = b.Y;
            a_height += a_top;
            b_height += b_top;
            if (a_top > b_height || b_top > a_height) return false;
            return true;
        }


        /// <summary>
        /// 選択中のオブジェクトが一つのシートに所属しているか判定.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool isSelectedSingleSheet(DiagramView view)
        {
            // Returns true when every selected object other than a DiagramPort has the same Parent
            // as the first such object. An empty selection, or one made only of ports, gives true;
            // a null view gives false.
            bool ret = true;

            if (null != view)
            {
                bool isFirst = true;
                GoObject firstParent = null;

                foreach (GoObject curObj in view.Selection)
                {
                    if (!(curObj is DiagramPort))
                    {
                        if (isFirst)
                        {
                            // firstParent holds the first non-port object itself; its Parent is
                            // what the later objects are compared with.
                            firstParent = curObj;
                            isFirst = false;
                        }
                        else
                        {
                            if (curObj.Parent != firstParent.Parent)
                            {
                                ret = false;
                                break;
                            }
                        }
                    }
                }

            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 部品数カウントデータ取得
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="cptList"></param>
        /// <returns></returns>
        public static bool GetComponentTotalCount(out Dictionary<string, int> dict, List<Dictionary<string, object>> cptList)
        {
            // The dictionary is recreated with every key at zero before the null check, so dict is
            // usable even when false is returned.
            MakeComponentTotalCountMsgList(out dict);

            if (null == cptList)
            {
                return false;
            }

            foreach (Dictionary<string, object> line in cptList)
            {
                // Each row must have an "object" entry. Rows whose object is not a DiagramNode are
                // skipped and do not affect the total.
                if (line["object"] is DiagramNode)
                {
                    GetComponentTotalCountContinue(ref dict, (line["object"] as DiagramNode).Category, (line["object"] as DiagramNode).Component);
                }
            }

            return true;
        }

        /// <summary>
        /// 部品数カウントデータ取得
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="cptList"></param>
        /// <returns></returns>
        public static bool GetComponentTotalCount(out Dictionary<string, int> dict, List<object> cptList)
        {
            // Same counting as the overload above, but over the objects themselves; entries that
            // are not a DiagramNode are skipped.
            MakeComponentTotalCountMsgList(out dict);

            if (null == cptList)
            {
                return false;
            }

            foreach (object comp in cptList)
            {
                if (comp is DiagramNode)
                {
                    GetComponentTotalCountContinue(ref dict, (comp as DiagramNode).Category, (comp as DiagramNode).Component);
                }
            }

            return true;
        }

        /// <summary>
        /// 部品数カウントデータ取得
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static bool GetComponentTotalCount(out Dictionary<string, int> dict, DiagramDoc doc)
        {
            // Counts every DiagramNode among the component objects the document returns from
            // GetComponentObjects(false).
            MakeComponentTotalCountMsgList(out dict);

            if (null == doc)
            {
                return false;
            }

            foreach (GoObject comp in doc.GetComponentObjects(false))
            {
                if (comp is DiagramNode)
                {
                    GetComponentTotalCountContinue(ref dict, (comp as DiagramNode).Category, (comp as DiagramNode).Component);
                }
            }

            return true;
        }

        /// <summary>
        /// 部品数カウント情報取得
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="doc"></param>
        /// <param name="exclude"></param>
        /// <returns></returns>
        public static bool GetComponentTotalCount(out Dictionary<string, int> dict, DiagramDoc doc, IDiagramNode exclude)
        {
            MakeComponentTotalCountMsgList(out dict);

            if (null == doc)
            {
                return false;
            }

            // Nodes are skipped by reference, so the counts describe the document as it would be
            // without exclude.
            foreach (GoObject comp in doc.GetComponentObjects(false))
            {
                if (comp is DiagramNode)
                {
                    DiagramNode node = comp as DiagramNode;
                    if (node != exclude)
                    {
                        GetComponentTotalCountContinue(ref dict, node.Category, node.Component);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 部品数カウント情報取得
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="category"></param>
        /// <param name="component"></param>
        /// <returns></returns>
        public static bool GetComponentTotalCount(out Dictionary<string, int> dict, Category category, Component conponent = null)
        {
            //部品数カウント情報初期化
            MakeComponentTotalCountMsgList(out dict);

            // A single category, with its optional component, is counted once into a fresh
            // dictionary.
            if (null == category)
            {
                return false;
            }

            GetComponentTotalCountContinue(ref dict, category, conponent);

            return true;
        }

        /// <summary>
        /// Adds a document's nodes to an existing dictionary without resetting it, so it can follow
        /// a GetComponentTotalCount call to combine counts. The category and component are read
        /// through Info.Node rather than from the node's own properties.
        /// </summary>
        public static bool GetComponentTotalCountContinue(ref Dictionary<string, int> dict, DiagramDoc doc)
        {
            if (null == dict)
            {
                return false;
            }

            if (null == doc)
            {
                return false;
            }

            foreach (GoObject comp in doc.GetComponentObjects(false))
            {
                if (comp is DiagramNode)
                {
                    GetComponentTotalCountContinue(ref dict, (comp as DiagramNode).Info.Node.Category, (comp as DiagramNode).Info.Node.Component);
                }
            }

            return true;
        }  

        /// <summary>
        /// 部品数カウント情報取得
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="category"></param>
        /// <param name="component"></param>
        public static bool GetComponentTotalCountContinue(ref Dictionary<string, int> dict, Category category, Component component = null)
        {
            // Adds one node to dict: the total always grows by one, and then the category key, a
            // component key or a size figure may grow as well. dict must come from
            // MakeComponentTotalCountMsgList, because the indexer increments throw
            // KeyNotFoundException for keys not seeded there.
            if (null == dict)
            {
                return false;
            }

            if (null == category)
            {
                return false;
            }

            // Category IDs are formatted braced and uppercased so they match the case labels and
            // dictionary keys exactly.
            string keyCate = ToString(category.ID).ToUpper();
            // The total is counted before the switch, so categories not listed below still add one
            // to it.
            dict[COMPONENT_TOTAL_COUNT_KEY]++;

            switch (keyCate)
            {
                // Each listed category adds one to its own key.
                case "{901FFDC6-BE92-4F7A-8756-676DC0169A1D}":
                    dict[keyCate]++;
                    break;
                case "{AE9FA3FE-E6EE-4F93-87F5-9B723C7EEC4F}":
                    dict[keyCate]++;
                    break;
                case "{F022CC5C-E2B0-4A0B-B024-556E2271D314}":
                    dict[keyCate]++;
                    break;
                case "{582714A6-15E7-4833-BF36-E191A48F5AD1}":
                    dict[keyCate]++;
                    break;
                case "{CB22BD0F-0436-45A9-BD65-2929BAB346BA}":
                    dict[keyCate]++;
                    break;
                case "{4FDD5B92-750F-4BDD-BBEF-62CBA40E2C6F}":
                    dict[keyCate]++;
                    break;
                case "{DC55D10E-C48F-43A8-8C73-C076C1E25D7A}":
                    dict[keyCate]++;
                    break;
                case "{740A0B5C-E776-4819-9A60-314585F696BF}":
                    dict[keyCate]++;
                    break;
                case "{764D3BC7-90E0-42AB-9BBC-719F56B362CE}":
                    dict[keyCate]++;
                    break;
                case "{8F260524-18A3-4CD5-A2EB-32D883FE316C}":
                    dict[keyCate]++;
                    break;
                case "{865EDEC1-FA25-4C96-82F6-A35AEEFC3B9F}":
                    dict[keyCate]++;
                    break;
                case "{413368B9-7B96-4B2E-9FAD-8B4FA35C6679}":
                    dict[keyCate]++;
                    break;
                case "{CA050B08-2291-4BD3-9DDF-4998A8A87FC1}":
                    dict[keyCate]++;
                    break;
                case "{3C3571BB-4961-45C8-B5EA-63F6E96A4F5A}":
                    dict[keyCate]++;
                    break;
                case "{C061AF09-F6DB-424E-BECF-ACC955719565}":
                    dict[keyCate]++;
                    break;
                case "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}":
                    dict[keyCate]++;
                    break;
                case "{43E6237F-AF05-43C0-A8B7-E9B167385835}":
                    dict[keyCate]++;
                    break;
                case "{677DBC65-B79D-480A-8C4C-9ED212389091}":
                    dict[keyCate]++;
                    break;
                case "{68253805-CA42-49FB-A4E3-68EECEA2160C}":
                    dict[keyCate]++;
                    break;
                case "{8ECB92E6-1D2A-440E-B3D6-9212633079B8}":
                    dict[keyCate]++;
                    break;
                case "{5F35D436-5ADE-4B4B-819B-C8B50F1C3B9A}":
                    dict[keyCate]++;
                    break;
                case "{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}":
                    dict[keyCate]++;
                    break;
                case "{C4AA104A-9CE4-4A21-95DD-1E04C3DB33BF}":
                    dict[keyCate]++;
                    break;
                case "{9E529452-0E52-4684-8439-4356DBA2A657}":
                    // This category has no key of its own in the dictionary. Only the six listed
                    // component IDs add one to their own keys, and a null component adds nothing
                    // beyond the total.
                    if (null != component)
                    {
                        string keyCpt = ToString(component.ID).ToUpper();
                        switch (keyCpt)
                        {
                            case "{07E35641-3E91-4AC2-B626-D46F5B5E513F}":
                                dict[keyCpt]++;
                                break;
                            case "{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}":
                                dict[keyCpt]++;
                                break;
                            case "{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}":
                                dict[keyCpt]++;
                                break;
                            case "{654577E7-5691-44F5-8C59-EB57484770FD}":
                                dict[keyCpt]++;
                                break;
                            case "{EA0BD058-B0CB-4196-8056-0C0B63741CC2}":
                                dict[keyCpt]++;
                                break;
                            case "{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}":
                                dict[keyCpt]++;
                                break;
                        }
                    }
                    break;
                // For this category only the three listed components add anything. Their
                // "size_num" detail, when it parses as an integer, is added to the category key,
                // so a component with size_num "4" raises that key by 4 while the total still
                // rises by 1.
                case "{99409886-0897-459B-A73C-91C492FAF6C8}":
                    if (null != component)
                    {
                        string keyCpt = ToString(component.ID).ToUpper();
                        switch (keyCpt)
                        {
                            case "{3178BDAB-342C-4497-B39C-A9A3E2C5B881}":
                            case "{5426AD0F-4E82-47AE-84C3-7832CBD18997}":
                            case "{6E7AFD1F-62B6-429F-9E27-F92E46EF69C7}":
                                // 同一のカテゴリを複数に跨って使用している場合のため、部品の配下の部品数をサイズ計算に加算する。
                                if (component.Ditail.ContainsKey("size_num"))
                                {
                                    int sizeNum = 0;
                                    if (Int32.TryParse(component.Ditail["size_num"], out sizeNum))
                                    {
                                        dict[keyCate] += sizeNum;
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// 部品数カウント情報から表示メッセージを作成
        /// </summary>
        /// <param name="msgList"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        public static bool GetComponentTotalCountMsgList(ref List<string> msgList, Dictionary<string, int> dict)
        {
            // Returns false and adds nothing when either argument is null or any expected key is
            // missing. The checks cover the same keys MakeComponentTotalCountMsgList seeds, apart
            // from the total key, which is read directly below.
            if (null == msgList)
            {
                return false;
            }

            if (null == dict)
            {
                return false;
            }

            if (!dict.ContainsKey("{901FFDC6-BE92-4F7A-8756-676DC0169A1D}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{AE9FA3FE-E6EE-4F93-87F5-9B723C7EEC4F}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{F022CC5C-E2B0-4A0B-B024-556E2271D314}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{582714A6-15E7-4833-BF36-E191A48F5AD1}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{CB22BD0F-0436-45A9-BD65-2929BAB346BA}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{4FDD5B92-750F-4BDD-BBEF-62CBA40E2C6F}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{DC55D10E-C48F-43A8-8C73-C076C1E25D7A}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{740A0B5C-E776-4819-9A60-314585F696BF}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{764D3BC7-90E0-42AB-9BBC-719F56B362CE}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{8F260524-18A3-4CD5-A2EB-32D883FE316C}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{865EDEC1-FA25-4C96-82F6-A35AEEFC3B9F}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{413368B9-7B96-4B2E-9FAD-8B4FA35C6679}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{CA050B08-2291-4BD3-9DDF-4998A8A87FC1}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{3C3571BB-4961-45C8-B5EA-63F6E96A4F5A}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{C061AF09-F6DB-424E-BECF-ACC955719565}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{43E6237F-AF05-43C0-A8B7-E9B167385835}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{677DBC65-B79D-480A-8C4C-9ED212389091}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{68253805-CA42-49FB-A4E3-68EECEA2160C}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{8ECB92E6-1D2A-440E-B3D6-9212633079B8}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{5F35D436-5ADE-4B4B-819B-C8B50F1C3B9A}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{07E35641-3E91-4AC2-B626-D46F5B5E513F}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{654577E7-5691-44F5-8C59-EB57484770FD}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{EA0BD058-B0CB-4196-8056-0C0B63741CC2}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{99409886-0897-459B-A73C-91C492FAF6C8}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}"))
            {
                return false;
            }
            if (!dict.ContainsKey("{C4AA104A-9CE4-4A21-95DD-1E04C3DB33BF}"))
            {
                return false;
            }

            // With more than 500 nodes in total, only the single overall message is added and the
            // per-category limits are not checked; exactly 500 falls through to them.
            if (dict[COMPONENT_TOTAL_COUNT_KEY] > 500)
            {
                msgList.Add(Designer.Properties.Resources.COMPONENT_MAX_COUNT);
                return true;
            }

            // Each call adds at most one message, in the order listed, for a category whose count
            // exceeds its limit in the global database. The six component checks follow, and the
            // last category uses its own fixed message instead of the template.
            SetMsg(ref msgList, dict, "{F022CC5C-E2B0-4A0B-B024-556E2271D314}");
            SetMsg(ref msgList, dict, "{582714A6-15E7-4833-BF36-E191A48F5AD1}");
            SetMsg(ref msgList, dict, "{CB22BD0F-0436-45A9-BD65-2929BAB346BA}");
            SetMsg(ref msgList, dict, "{4FDD5B92-750F-4BDD-BBEF-62CBA40E2C6F}");
            SetMsg(ref msgList, dict, "{DC55D10E-C48F-43A8-8C73-C076C1E25D7A}");
            SetMsg(ref msgList, dict, "{740A0B5C-E776-4819-9A60-314585F696BF}");
            SetMsg(ref msgList, dict, "{764D3BC7-90E0-42AB-9BBC-719F56B362CE}");
            SetMsg(ref msgList, dict, "{8F260524-18A3-4CD5-A2EB-32D883FE316C}");
            SetMsg(ref msgList, dict, "{865EDEC1-FA25-4C96-82F6-A35AEEFC3B9F}");
            SetMsg(ref msgList, dict, "{413368B9-7B96-4B2E-9FAD-8B4FA35C6679}");
            SetMsg(ref msgList, dict, "{CA050B08-2291-4BD3-9DDF-4998A8A87FC1}");
            SetMsg(ref msgList, dict, "{3C3571BB-4961-45C8-B5EA-63F6E96A4F5A}");
            SetMsg(ref msgList, dict, "{C061AF09-F6DB-424E-BECF-ACC955719565}");
            SetMsg(ref msgList, dict, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}");
            SetMsg(ref msgList, dict, "{43E6237F-AF05-43C0-A8B7-E9B167385835}");
            SetMsg(ref msgList, dict, "{677DBC65-B79D-480A-8C4C-9ED212389091}");
            SetMsg(ref msgList, dict, "{68253805-CA42-49FB-A4E3-68EECEA2160C}");
            SetMsg(ref msgList, dict, "{901FFDC6-BE92-4F7A-8756-676DC0169A1D}");
            SetMsg(ref msgList, dict, "{AE9FA3FE-E6EE-4F93-87F5-9B723C7EEC4F}");
            SetMsg(ref msgList, dict, "{5F35D436-5ADE-4B4B-819B-C8B50F1C3B9A}");
            SetMsg(ref msgList, dict, "{8ECB92E6-1D2A-440E-B3D6-9212633079B8}");
            SetMsg(ref msgList, dict, "{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}");
            SetMsg(ref msgList, dict, "{C4AA104A-9CE4-4A21-95DD-1E04C3DB33BF}");
            SetCptMsg(ref msgList, dict, "{9E529452-0E52-4684-8439-4356DBA2A657}", "{07E35641-3E91-4AC2-B626-D46F5B5E513F}");
            SetCptMsg(ref msgList, dict, "{9E529452-0E52-4684-8439-4356DBA2A657}", "{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}");
            SetCptMsg(ref msgList, dict, "{9E529452-0E52-4684-8439-4356DBA2A657}", "{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}");
            SetCptMsg(ref msgList, dict, "{9E529452-0E52-4684-8439-4356DBA2A657}", "{654577E7-5691-44F5-8C59-EB57484770FD}");
            SetCptMsg(ref msgList, dict, "{9E529452-0E52-4684-8439-4356DBA2A657}", "{EA0BD058-B0CB-4196-8056-0C0B63741CC2}");
            SetCptMsg(ref msgList, dict, "{9E529452-0E52-4684-8439-4356DBA2A657}", "{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}");
            SetMsg(ref msgList, dict, "{99409886-0897-459B-A73C-91C492FAF6C8}", Designer.Properties.Resources.NONGAP_ANC_MAX_SIZE);

            return true;
        }

        /// <summary>
        /// 部品点数超過判定(カテゴリ)
        /// </summary>
        /// <param name="msgList"></param>
        /// <param name="disp"></param>
        /// <param name="checkCategoryId"></param>
        /// <param name="checkComponentId"></param>
        /// <param name="msgKey"></param>
        /// <returns></returns>
        private static bool SetMsg(ref List<string> msgList, Dictionary<string, int> dict, string checkCategoryId, string msg = "")
        {
            // Returns false when the global database, dict or the key is missing, when msgList is
            // null, or when the category is not found. Otherwise it returns true, whether or not a
            // message was added.
            bool ret = true;

            GlobalDatabase add = GlobalDatabaseInstance.instance();

            if (null == add ||
                null == dict ||
                !dict.ContainsKey(checkCategoryId))
            {
                ret = false; 
            }

            if (ret)
            {
                int compNum = dict[checkCategoryId];

                Category cpt = add.GetCategory(checkCategoryId);

                if (null != msgList &&
                    null != cpt)
                {
                    int limitNum = cpt.GetLimitNum();

                    // A limit of 0 or less means no limit, and reaching the limit is allowed: with
                    // limit 16, a count of 16 adds nothing while 17 adds a message.
                    if (0 < limitNum &&
                        limitNum < compNum)
                    {
                        if (msg == "")
                        {
                            // The template's {num} and {name} markers are replaced by the limit
                            // and the category's display name; a msg passed in is used unchanged.
                            msg = Designer.Properties.Resources.COMPONENT_MAX_COUNT_BASE.Replace(MSG_REPLACE_KEY_NUM, limitNum.ToString()).Replace(MSG_REPLACE_KEY_NAME, cpt.DispName);
                        }
                        msgList.Add(msg);
                    }
                }
                else
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Placeholders looked for in the COMPONENT_MAX_COUNT_BASE resource text when limit
        /// messages are built.
        /// </summary>
        private static string MSG_REPLACE_KEY_NUM = "{num}";
        private static string MSG_REPLACE_KEY_NAME = "{name}";

        /// <summary>
        /// 部品点数超過判定(部品)
        /// </summary>
        /// <param name="msgList"></param>
        /// <param name="disp"></param>
        /// <param name="checkCategoryId"></param>
        /// <param name="checkComponentId"></param>
        /// <param name="msgKey"></param>
        /// <returns></returns>
        private static bool SetCptMsg(ref List<string> msgList, Dictionary<string, int> dict, string checkCategoryId, string checkComponentId, string msg = "")
        {
            // Same checks as SetMsg, but for one component under a category, looked up by both
            // IDs; the count is read from the component's own key.
            bool ret = true;

            GlobalDatabase add = GlobalDatabaseInstance.instance();

            if (null == add ||
                null == dict ||
                !dict.ContainsKey(checkComponentId))
            {
                ret = false;
            }

            if (ret)
            {
                int compNum = dict[checkComponentId];

                Component cpt = add.GetComponent(checkCategoryId, checkComponentId);

                if (null != msgList &&
                    null != cpt)
                {
                    int limitNum = cpt.GetLimitNum();

                    if (0 < limitNum &&
                        limitNum < compNum)
                    {
                        string sName = string.Empty;

                        // The name shown comes from the component's "disp_name" detail. Without a
                        // non-empty one, no message is added and false is returned even though the
                        // limit was exceeded.
                        if (null != cpt.Ditail &&
                            cpt.Ditail.ContainsKey("disp_name"))
                        {
                            sName = cpt.Ditail["disp_name"];
                        }

                        if (sName != string.Empty)
                        {
                            if (msg == "")
                            {
                                msg = Designer.Properties.Resources.COMPONENT_MAX_COUNT_BASE.Replace(MSG_REPLACE_KEY_NUM, limitNum.ToString()).Replace(MSG_REPLACE_KEY_NAME, sName);
                            }
                            msgList.Add(msg);
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                }
                else
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// 部品カウント用Dict.
        /// </summary>
        /// <param name="dict"></param>
        private static void MakeComponentTotalCountMsgList(out Dictionary<string, int> dict)
        {
            // Every key starts at zero: the total plus each category or component ID that the
            // counting switch increments. A new case in GetComponentTotalCountContinue needs a key
            // here, and GetComponentTotalCountMsgList checks for these keys before reading them.
            dict = new Dictionary<string, int>() {
                {COMPONENT_TOTAL_COUNT_KEY,0},
                {"{901FFDC6-BE92-4F7A-8756-676DC0169A1D}",0},
                {"{AE9FA3FE-E6EE-4F93-87F5-9B723C7EEC4F}",0},
                {"{F022CC5C-E2B0-4A0B-B024-556E2271D314}",0},
                {"{582714A6-15E7-4833-BF36-E191A48F5AD1}",0},
                {"{CB22BD0F-0436-45A9-BD65-2929BAB346BA}",0},
                {"{4FDD5B92-750F-4BDD-BBEF-62CBA40E2C6F}",0},
                {"{DC55D10E-C48F-43A8-8C73-C076C1E25D7A}",0},
                {"{740A0B5C-E776-4819-9A60-314585F696BF}",0},
                {"{764D3BC7-90E0-42AB-9BBC-719F56B362CE}",0},
                {"{8F260524-18A3-4CD5-A2EB-32D883FE316C}",0},
                {"{865EDEC1-FA25-4C96-82F6-A35AEEFC3B9F}",0},
                {"{413368B9-7B96-4B2E-9FAD-8B4FA35C6679}",0},
                {"{CA050B08-2291-4BD3-9DDF-4998A8A87FC1}",0},
                {"{3C3571BB-4961-45C8-B5EA-63F6E96A4F5A}",0},
                {"{C061AF09-F6DB-424E-BECF-ACC955719565}",0},
                {"{6DDB911A-6BF7-4B39-89D8-35106DBFC239}",0},
                {"{43E6237F-AF05-43C0-A8B7-E9B167385835}",0},
                {"{677DBC65-B79D-480A-8C4C-9ED212389091}",0},
                {"{68253805-CA42-49FB-A4E3-68EECEA2160C}",0},
                {"{8ECB92E6-1D2A-440E-B3D6-9212633079B8}",0},
                {"{5F35D436-5ADE-4B4B-819B-C8B50F1C3B9A}",0},
                {"{07E35641-3E91-4AC2-B626-D46F5B5E513F}",0},
                {"{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}",0},
                {"{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}",0},
                {"{654577E7-5691-44F5-8C59-EB57484770FD}",0},
                {"{EA0BD058-B0CB-4196-8056-0C0B63741CC2}",0},
                {"{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}",0},
                {"{99409886-0897-459B-A73C-91C492FAF6C8}",0},
                {"{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}",0},
                {"{C4AA104A-9CE4-4A21-95DD-1E04C3DB33BF}",0},
            };
        }

        /// <summary>
        /// 入力端子超過判定.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="addObjs"></param>
        /// <returns>False：入力端子超過</returns>
        public static bool IsNumberOfParameterInView(DiagramView view, GoCollection addObjs)
        {
            // Sums the parameter counts of all component nodes already in the view's document,
            // then adds those of the DiagramNode entries in addObjs, returning false once the sum
            // passes 250000. The limit is tested only while adding, so an addObjs without any
            // DiagramNode always gives true, even if the document alone is over it.
            bool ret = true;

            int numAll = 0;
            // The view's document must be a DiagramDoc; otherwise doc is null and reading its
            // components throws.
            DiagramDoc doc = view.Document as DiagramDoc;

            foreach (GoObject obj in doc.GetComponentObjects(false))
            {
                DiagramNode dNode = obj as DiagramNode;
                if (null != dNode)
                {
                    numAll += dNode.Component.Parameters.Count;
                }
            }

            foreach (GoObject obj in addObjs)
            {
                DiagramNode dNode = obj as DiagramNode;
                if (null != dNode)
                {
                    numAll += dNode.Component.Parameters.Count;
                    // Example: 249,990 parameters already present plus an added node with 20 makes
                    // 250,010, which fails; a sum of exactly 250000 still passes.
                    if (250000 < numAll)
                    {
                        ret = false;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// My4AEC/AD/DA-Modのコピー/切り取り/一括編集時、AD/DA-Modのペアを追加（コピーの場合はAD/DA-ModはMLを含む）
        /// </summary>
        /// <param name="cpts"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static bool SlotObjectToPairAndMY4AEC(ref List<object> cpts, DiagramDoc doc)
        {
            // Every entry of cpts must be a GoObject, because the loop variable casts each
            // element. This first pass only asks whether any selected node belongs to one of the
            // three listed categories.
            bool isExsitMPAD_DAMOD = false;

            foreach (GoObject obj in cpts)
            {
                if (obj is DiagramNode)
                {
                    DiagramNode cpt = obj as DiagramNode;
                    // Format "B" gives lowercase hex, so the comparisons below ignore case when
                    // matching the uppercase literals.
                    string cateId = cpt.Category.ID.ToString("B");

                    if (string.Compare(cateId, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0 ||
                        string.Compare(cateId, "{43E6237F-AF05-43C0-A8B7-E9B167385835}", true) == 0 ||
                        string.Compare(cateId, "{68253805-CA42-49FB-A4E3-68EECEA2160C}", true) == 0)
                    {
                        isExsitMPAD_DAMOD = true;
                        break;
                    }
                }
            }

            // 選択したオブジェクト中にサフィックスMLを含む場合、MLなしのAD/DA-Modをコピーする。
            // ペアコピー用のリストに追加（set_名が同じ部品はUpdateParameterMapping内のパラメータマッピングアップデート処理によりペアコピーされる予定）
            if (isExsitMPAD_DAMOD)
            {
                // When such a node was found, every node of those three categories in the whole
                // document is appended, skipping any already in cpts, so the list ends up holding
                // all of them. The method returns true in every case.
                GoCollection objCol = doc.GetComponentObjects(false);

                foreach (GoObject obj in objCol)
                {
                    if (obj is DiagramNode)
                    {
                        DiagramNode cpt = obj as DiagramNode;
                        string cateId = cpt.Category.ID.ToString("B");

                        if (string.Compare(cateId, "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}", true) == 0 ||
                            string.Compare(cateId, "{43E6237F-AF05-43C0-A8B7-E9B167385835}", true) == 0 ||
                            string.Compare(cateId, "{68253805-CA42-49FB-A4E3-68EECEA2160C}", true) == 0)
                        {
                            if (!cpts.Contains(cpt)) { cpts.Add(obj); }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 位置調整
        /// </summary>
        /// <param name="objLocation"></param>
        /// <param name="objSize"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="objParent"></param>
        /// <returns></returns>
        public static PointF AdjustPosition(PointF objLocation, SizeF objSize, PointF min, PointF max, GoObject objParent = null)
        {
            // Clamps the location so the object lies between min and max. The left or top bound is
            // checked first, so an object wider or taller than the range ends up at min. Example:
            // X 1990 with width 20 and max X 2000 gives 1980. A collapsed user block parent leaves
            // the location as given.
            PointF ret = objLocation;

            if (null != objParent &&
                objParent is DiagramUserBlockNode)
            {
                // 枠が非表示のユーザーブロックには適用しない
                DiagramUserBlockNode uBlock = objParent as DiagramUserBlockNode;
                if (!uBlock.IsExpanded) { return ret; }
            }

            // ドキュメント左上限の補正
            if (objLocation.X < min.X)
            {
                ret.X = min.X;
            }
            else if ((objLocation.X + objSize.Width) > max.X)
            {
                ret.X = max.X - objSize.Width;
            }
            // The vertical bound is handled in the same way and independently of X.
            if (objLocation.Y < min.Y)
            {
                ret.Y = min.Y;
            }
            else if ((objLocation.Y + objSize.Height) > max.Y)
            {
                ret.Y = max.Y - objSize.Height;
            }

            if (null != objParent &&
                objParent is DiagramUserBlockNode)
            {
                // ユーザーブロック位置補正
                const float Margin = 10;
                // Inside an expanded user block, the object together with the block's icon must
                // stay under 4000 units wide and tall.
                const float MaxSize = 4000;
                DiagramUserBlockNode uBlock = objParent as DiagramUserBlockNode;
                RectangleF rect = new RectangleF(ret.X, ret.Y, objSize.Width, objSize.Height);
                RectangleF union = RectangleF.Union(rect, uBlock.Icon.Bounds);
                // Example: icon at X 0 and 100 wide, object at X 4200 and 100 wide. The union is
                // 4300 wide and the object lies right of the icon, so X drops by 300 and a further
                // 10, to 3890, leaving a union of 3990. The result never goes left of min.X.
                if (union.Width >= MaxSize)
                {
                    if ((ret.X - Margin) < uBlock.Icon.Bounds.X)
                    {
                        ret.X += (union.Width - MaxSize);
                        ret.X += Margin;
                    }
                    else if ((ret.X + objSize.Width + Margin) > uBlock.Icon.Bounds.Right)
                    {
                        ret.X -= (union.Width - MaxSize);
                        ret.X -= Margin;
                    }

                    ret.X = Math.Max(ret.X, min.X);
                }

                // Height uses a strict > and no margin; the object moves by exactly the excess
                // toward the icon's Y, never above min.Y.
                if (union.Height > MaxSize)
                {
                    if (ret.Y > uBlock.Icon.Bounds.Y)
                    {
                        ret.Y -= ((union.Height - MaxSize));
                    }
                    else if (ret.Y < uBlock.Icon.Bounds.Y)
                    {
                        ret.Y += ((union.Height - MaxSize));
                    }

                    ret.Y = Math.Max(ret.Y, min.Y);
                }

            }


            return ret;
        }

        /// <summary>
        /// サイズ補正
        /// </summary>
        /// <param name="objLocation"></param>
        /// <param name="objSize"></param>
        /// <param name="maxPos"></param>
        /// <param name="objMinSize"></param>
        /// <param name="objMaxSize"></param>
        /// <param name="objParent"></param>
        /// <returns></returns>
        public static SizeF AdjustSize(Point objLocation, SizeF objSize, PointF maxPos, SizeF objMinSize, SizeF objMaxSize, GoObject objParent)
        {
            // Clamps width and height into the range objMinSize to objMaxSize, checking the
            // maximum first.
            SizeF ret = objSize;

            // サイズ補正
            if (ret.Width > objMaxSize.Width)
            {
                ret.Width = objMaxSize.Width;
            }
            else if (ret.Width < objMinSize.Width)
            {
                ret.Width = objMinSize.Width;
            }

            if (ret.Height > objMaxSize.Height)
            {
                ret.Height = objMaxSize.Height;
            }
            else if (ret.Height < objMinSize.Height)
            {
                ret.Height = objMinSize.Height;
            }

            // ドキュメント平面桁内判定
            if ((objLocation.X + ret.Width) > maxPos.X)
            {
                // Shrinks the width so the right edge lands on maxPos.X, but never below the
                // minimum width, so a far-right object can still overflow. Example: X 1900, width
                // 300 and maxPos.X 2000 give 100, raised to the minimum width if that is larger.
                ret.Width -= (objLocation.X + ret.Width - maxPos.X);
                ret.Width = Math.Max(ret.Width, objMinSize.Width);
            }
            if ((objLocation.Y + ret.Height) > maxPos.Y)
            {
                ret.Height -= (objLocation.Y + ret.Height - maxPos.Y);
                ret.Height = Math.Max(ret.Height, objMinSize.Height);
            }

            if (null != objParent && objParent is DiagramUserBlockNode)
            {
                // ユーザーブロック位置補正
                const float MaxSize = 4000;
                DiagramUserBlockNode uBlock = objParent as DiagramUserBlockNode;
                // Under a user block, the object plus the block's icon must fit within 4000 units.
                // Excess width is removed plus 10 more, excess height without any margin, and each
                // is kept at or above its minimum.
                RectangleF rect = new RectangleF(objLocation.X, objLocation.Y, ret.Width, ret.Height);
                RectangleF union = RectangleF.Union(rect, uBlock.Icon.Bounds);
                if (union.Width > MaxSize)
                {
                    ret.Width -= (union.Width - MaxSize);
                    ret.Width -= 10;
                    ret.Width = Math.Max(ret.Width, objMinSize.Width);
                }
                if (union.Height > MaxSize)
                {
                    ret.Height -= (union.Height - MaxSize);
                    ret.Height = Math.Max(ret.Height, objMinSize.Height);
                }
            }

            return ret;
        }

        /// <summary>
        /// LocationとSizeからSizeのオフセットを取得
        /// </summary>
        /// <param name="objSize"></param>
        /// <param name="gridSize"></param>
        /// <returns></returns>
        public static SizeF GetSizeOffset(SizeF objSize, SizeF gridSize)
        {
            // Rounds the size up to whole grid steps. Example: 45 by 30 on a 20 by 20 grid leaves
            // remainders 5 and 10, so 15 and 10 are added, giving 60 by 40; sizes already on the
            // grid keep their value. The final Ceiling rounds up any fraction left by float
            // arithmetic.
            float hpadding = objSize.Height % gridSize.Height;
            float wpadding = objSize.Width % gridSize.Width;

            if (hpadding != 0)
            {
                hpadding = gridSize.Height - hpadding;
            }
            if (wpadding != 0)
            {
                wpadding = gridSize.Width - wpadding ;
            }

            float height = objSize.Height + hpadding;
            float widht = objSize.Width + wpadding;

            return new SizeF((float)Math.Ceiling(widht), (float)Math.Ceiling(height));
        }

        /// <summary>
        /// Object型のList型をGoCollection型に変換
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public static GoCollection ConvertList(List<object> objs)
        {
            // Keeps only the GoObject entries, in order; other values and nulls are dropped.
            GoCollection ret = new GoCollection();

            foreach (object obj in objs)
            {
                if (obj is GoObject)
                {
                    ret.Add(obj as GoObject);
                }
            }

            return ret;
        }

        /// <summary>
        /// オブジェクト保護判定
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public static bool isProtectedSelection(GoCollection objs, bool ublock = true)
        {
            // Returns true as soon as one object is protected. With ublock false, user block nodes
            // themselves are skipped, but objects inside a block are still checked.
            bool ret = false;
            foreach (GoObject obj in objs)
            {
                if (!ublock && obj is DiagramUserBlockNode) continue;
                ret = isProtectedObject(obj);
                if (ret) break;
            }
            return ret;
        }

        /// <summary>
        /// オブジェクト保護判定
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool isProtectedObject(GoObject obj)
        {
            // An object is protected when its top level object is a user block with Protect set.
            // Ports are the exception when they belong directly to that block (their ParentNode is
            // the block), so the block's own ports stay usable; ports of nodes inside it are
            // protected.
            bool ret = false;

            if (obj.TopLevelObject is DiagramUserBlockNode)
            {
                DiagramUserBlockNode block = obj.TopLevelObject as DiagramUserBlockNode;
                if (block.Protect)
                {
                    if (obj is IGoPort)
                    {
                        if (obj.ParentNode != block)
                        {
                            ret = true;
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        public static int GetLockModeForSystemEditor(GoObject obj)
        {
            // Returns 0 when obj is null or not inside a protected user block, and otherwise the
            // block's LockMode as an int. Unlike isProtectedObject, this method does not treat
            // ports differently.
            int ret = 0;

            if (null != obj &&
                obj.TopLevelObject is DiagramUserBlockNode)
            {
                DiagramUserBlockNode block = obj.TopLevelObject as DiagramUserBlockNode;
                if (block.Protect)
                {
                    ret = (int)block.LockMode;
                }
            }

            return ret;
        }

        /// <summary>
        /// 保護状態取得
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <param name="protectMode">保護モード</param>
        /// <param name="protect">保護フラグ</param>
        /// <returns></returns>
        public static bool GetProtectStates(GoObject obj, out int protectMode, out bool protect)
        {
            // The out values default to 0 and false and are filled only for a protected object,
            // using the same port rule as isProtectedObject. The return value is false for a null
            // object and for a protected block's own port, and true in every other case,
            // unprotected objects included.
            protectMode = 0;
            protect = false;

            if (null == obj)
            {
                return false;
            }

            bool ret = true;

            if (obj.TopLevelObject is DiagramUserBlockNode)
            {
                DiagramUserBlockNode block = obj.TopLevelObject as DiagramUserBlockNode;
                if (block.Protect)
                {
                    if (obj is IGoPort)
                    {
                        if (obj.ParentNode != block)
                        {
                            ret = true;
                            protectMode = (int)block.LockMode;
                            protect = block.Protect;
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = true;
                        protectMode = (int)block.LockMode;
                        protect = block.Protect;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// スタイルが存在するか
        /// </summary>
        /// <returns></returns>
        public static bool isStyleInProject()
        {
            // Asks ConnecterInterface with the "cmd_existStyle" command and, when that call
            // succeeds, parses its "enabled" output as a bool. A failed call gives false; a
            // missing or non-boolean value makes the lookup or the parse throw.
            bool ret = false;

            //スタイル使用判定
            Dictionary<string, object> outputDict = new Dictionary<string, object>();
            ret = ConnecterInterface.get("cmd_existStyle",
                ref outputDict
                );
            if (ret)
            {
                ret = bool.Parse(outputDict["enabled"].ToString());
            }

            return ret;
        }

        /// <summary>
        /// 指定した方向に複数あるオブジェクトから最端にあるオブジェクトを返す
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public static GoObject GetLeftObject(GoCollection col)
        {
            // Returns the object with the smallest Left, keeping the earlier one on a tie, or null
            // for an empty collection. The three methods below do the same for the largest Right,
            // the smallest Top and the largest Bottom.
            GoObject movtXobj = null;

            foreach (GoObject obj in col)
            {
                if (null == movtXobj)
                {
                    movtXobj = obj;
                }
                else if (obj.Left < movtXobj.Left)
                {
                    movtXobj = obj;
                }
            }

            return movtXobj;
        }

        /// <summary>
        /// 指定した方向に複数あるオブジェクトから最端にあるオブジェクトを返す
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public static GoObject GetRightObject(GoCollection col)
        {
            // The largest Right edge wins; ties keep the first object found.
            GoObject movtXobj = null;

            foreach (GoObject obj in col)
            {
                if (null == movtXobj)
                {
                    movtXobj = obj;
                }
                else if (movtXobj.Right < obj.Right)
                {
                    movtXobj = obj;
                }
            }

            return movtXobj;
        }

        /// <summary>
        /// 指定した方向に複数あるオブジェクトから最端にあるオブジェクトを返す
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public static GoObject GetTopObject(GoCollection col)
        {
            // The smallest Top wins; ties keep the first object, and an empty collection gives
            // null.
            GoObject movtYobj = null;

            foreach (GoObject obj in col)
            {
                if (null == movtYobj)
                {
                    movtYobj = obj;
                }
                else if (obj.Top < movtYobj.Top)
                {
                    movtYobj = obj;
                }
            }

            return movtYobj;
        }

        /// <summary>
        /// 指定した方向に複数あるオブジェクトから最端にあるオブジェクトを返す
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public static GoObject GetBottomObject(GoCollection col)
        {
            // The largest Bottom edge wins; ties keep the first object, and an empty collection
            // gives null.
            GoObject movtYobj = null;

            foreach (GoObject obj in col)
            {
                if (null == movtYobj)
                {
                    movtYobj = obj;
                }
                else if (movtYobj.Bottom < obj.Bottom)
                {
                    movtYobj = obj;
                }
            }

            return movtYobj;
        }

        /// <summary>
        /// Bがa内に含まれるか.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ContainsRect(RectangleF a, RectangleF b)
        {
            // All edges are inclusive, so a b equal to a counts as contained. a must have
            // non-negative width and height; b's size is not checked apart from the edge tests.
            return a.X <= b.X
                   && b.X + b.Width <= a.X + a.Width
                   && a.Y <= b.Y
                   && b.Y + b.Height <= a.Y + a.Height
                   && (a.Width >= 0.0)
                   && (a.Height >= 0.0);
        }

        /// <summary>
        /// pointから、pixelに変換したフォントを返す.
        /// </summary>
        /// <param name="f"></param>
        /// <param name="ret"></param>
        /// <returns></returns>
        public static bool ConvertFontUnitPt2Pix(Font f, out Font ret)
        {
            // Only fonts measured in points are converted; null or any other unit returns false
            // with ret null.
            bool status = true;

            ret = null;

            if (null == f)
            {
                status = false;
            }
            else if (f.Unit != GraphicsUnit.Point)
            {
                status = false;
            }

            if(status)
            {
                // Converts at 96 pixels per 72 points, so 12 pt becomes 16 px and 9 pt becomes 12
                // px. The ratio is fixed and does not read the screen's DPI.
                float fontSize = f.Size * 96f / 72f;

                try
                {
                    ret = new Font(f.FontFamily, fontSize, f.Style, GraphicsUnit.Pixel);
                }
                catch (Exception)
                {
                    status = false;
                    ret = null;
                }
            }

            return status;
        }

        /// <summary>
        /// 文字列の倍率をリフレクションを使ってView画面から取得
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static SizeF GetViewWorldScale(GoView view)
        {
            // Reads the non-public WorldScale property of GoView through reflection. Any failure,
            // such as the property not being found or the value not being a SizeF, falls back to a
            // scale of 1 by 1.
            SizeF ret;

            try
            {
                Type _tmptype;
                _tmptype = typeof(GoView);

                System.Reflection.PropertyInfo _worldscale = _tmptype.GetProperty("WorldScale", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                SizeF? scale = _worldscale.GetValue(view) as SizeF?;

                ret = (SizeF)scale;
            }
            catch (Exception)
            {
                ret = new SizeF(1, 1);
            }

            return ret;
        }

        public static bool IsStyleAvailable(string fontname, FontStyle style)
        {
            // Searches the installed font families for an exact, case-sensitive name match and
            // asks whether that family supports the style; an unknown name gives false.
            bool ret = false;
            foreach (FontFamily fontFamily in FontFamily.Families)
            {
                if (fontFamily.Name == fontname)
                {
                    if (fontFamily.IsStyleAvailable(style))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 16進数の文字列を数値に変換する
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int ConvertHexStr2Int(string str)
        {
            // Accepts only text that starts with lowercase "0x"; Convert.ToInt32 with base 16
            // skips that prefix. Example: "0x1F" gives 31 and "0xFFFFFFFF" gives -1. Null, "1F",
            // "0X1F", bad digits or more than eight digits all give 0.
            int ret = 0;

            if (null == str)
            {
                return ret;
            }

            if (!str.StartsWith("0x"))
            {
                return ret;
            }

            try
            {
                ret = Convert.ToInt32(str, 16);
            }
            catch (Exception)
            {
            }

            return ret;
        }

        public static int ConvertHexStr2Int(string str, int defVal)
        {
            // Same as the overload above, but returns defVal instead of 0 when the text is null,
            // lacks the prefix or does not convert.
            int ret = defVal;

            if (null == str)
            {
                return ret;
            }

            if (!str.StartsWith("0x"))
            {
                return ret;
            }

            try
            {
                ret = Convert.ToInt32(str, 16);
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// マルチカテゴリーIDを取得
        /// </summary>
        /// <returns></returns>
        public static bool isMultiCategory(Category category)
        {
            // True only for a non-null category whose Type is exactly "component/multi".
            bool ret = true;

            if (category == null)
            {
                ret = false;
            }

            if (ret)
            {
                if (category.Type == "component/multi")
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

        public static string ConvertStringListToBase64String(List<string> strs)
        {
            // Joins the items with commas, so ["a", "b"] gives "a,b" and an empty list gives an
            // empty string. A comma is added only once joined is non-empty, so leading empty items
            // vanish: ["", "a"] gives "a".
            string joined = string.Empty;

            if (0 < strs.Count)
            {
                foreach (string item in strs)
                {
                    if (joined != "")
                    {
                        joined += ",";
                    }
                    joined += item;
                }
            }

            return joined;
        }

        public static List<string> ConvertBase64StringToStringList(string str)
        {
            // Splits on every comma without trimming, so "a,,b" gives three items with an empty
            // middle one. An empty string gives an empty list rather than one empty item; str must
            // not be null.
            List<string> list = new List<string>();

            if (0 < str.Length)
            {
                string[] orgStr = str.Split(new char[] { ',' });

                foreach (string item in orgStr)
                {
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// コンポーネントのLinkGroupを取得する
        /// </summary>
        /// <param name="cpt"></param>
        /// <returns></returns>
        public static string getComponentLinkGroup(Component component)
        {
            // Uses the component's own Group and, only when that is empty, the Group of its parent
            // Category. Any exception, such as a null component or a parent that is not a
            // Category, is swallowed and the value reached so far, normally an empty string, is
            // returned.
            string ret = "";

            try
            {
                ret = component.Group;
                if (ret == "")
                {
                    Category cat = component.Parent as Category;
                    ret = cat.Group;
                }
            }
            catch(Exception)
            {
            }

            return ret;
        }
    }
}
