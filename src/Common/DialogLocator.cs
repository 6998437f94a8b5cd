/*
 * Positions a form near a cursor point before it is shown, then moves it so that it stays within a
 * screen's working area. Both public methods switch the form to manual start positioning and
 * compute a first location from the cursor and the form size. They then pass the resulting Bounds
 * and the cursor point to AdjustPosition and write the returned rectangle back. AdjustPosition
 * changes only the location, never the size, and leaves the rectangle as it is when some screen's
 * working area already holds it whole.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Common
{
    class DialogLocator
    {
        #region Public method

        /// <summary>
        /// Returns false and changes nothing when dlg is null, otherwise true. With isMoveLeft the
        /// dialog's right edge ends margin pixels left of the cursor; otherwise its left edge is
        /// margin pixels right of it. The top is always 15 pixels below the cursor. Example: cursor
        /// (500, 400), width 300, margin 10, moving left gives (190, 415).
        /// </summary>
        public static bool SetDlgStartPositionCursorNear(Form dlg, Point cursorPos, bool isMoveLeft = true, int margin = 0)
        {
            if (dlg == null)
            {
                return false;
            }

            // Manual start position makes the form use the Location assigned below when it is
            // shown.
            dlg.StartPosition = FormStartPosition.Manual;

            var dlgLocation = cursorPos;
            if (isMoveLeft)
            {
                dlgLocation.X -= dlg.Width;
                dlgLocation.X -= margin;
            }
            else
            {
                dlgLocation.X += margin;
            }
            dlgLocation.Y += 15;

            dlg.Location = dlgLocation;
            // Bounds is read after Location is assigned, so the rectangle passed on holds the new
            // location with the current size.
            dlg.Bounds = AdjustPosition(cursorPos, dlg.Bounds);

            return true;
        }
        /// <summary>
        /// マウスカーソル近くに表示する(マウスカーソルが中央に来る位置)
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="cursorPos"></param>
        /// <returns></returns>
        public static bool SetDlgStartPositionCursorAtCenter(Form dlg, Point cursorPos)
        {
            if (dlg == null)
            {
                return false;
            }

            dlg.StartPosition = FormStartPosition.Manual;

            // Integer division rounds half sizes down: a 300 x 201 dialog at cursor (500, 400)
            // starts at (350, 300).
            var dlgLocation = new Point(cursorPos.X - dlg.Width / 2, cursorPos.Y - dlg.Height / 2);

            dlg.Location = dlgLocation;
            dlg.Bounds = AdjustPosition(cursorPos, dlg.Bounds);

            return true;
        }

        #endregion

        #region Private method

        /// <summary>
        /// ダイアログの位置をできるだけ画面内に収める
        /// </summary>
        /// <param name="dlgRect"></param>
        /// <returns></returns>
        static Rectangle AdjustPosition(Point cursorPos, Rectangle dlgRect)
        {
            var adjustLocation = dlgRect;

            // ダイアログの位置調整
            // ダイアログのいずれかの座標が画面内に入らなければ画面内に収めようとして位置を調整する
            bool isDlgInScreen = false;
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                // Contains(Rectangle) accepts a dialog that touches the working area's right or
                // bottom edge, so such a dialog is not moved.
                if (screen.WorkingArea.Contains(dlgRect))
                {
                    // どこかの画面に含まれていればOK
                    isDlgInScreen = true;
                    break;
                }
            }
            if (isDlgInScreen == false)
            {
                // Contains(Point) excludes the right and bottom edges, so a corner lying exactly
                // on them counts as outside. Clamping such a side then gives back the same
                // coordinate, because X becomes Right minus Width.
                Point upperLeft = dlgRect.Location;
                Point upperRight = new Point(dlgRect.X + dlgRect.Width, dlgRect.Y);
                Point lowerLeft = new Point(dlgRect.X, dlgRect.Y + dlgRect.Height);
                Point lowerRight = new Point(dlgRect.X + dlgRect.Width, dlgRect.Y + dlgRect.Height);

                foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                {
                    var workingArea = screen.WorkingArea;   // タスクバーを除いた領域
                    var bounds = screen.WorkingArea;
                    // Only the screen whose full bounds, taskbar included, hold the cursor is
                    // used. If no screen holds the cursor, the rectangle comes back unchanged.
                    if (screen.Bounds.Contains(cursorPos))
                    {
                        // Corners are tested against the working area, so a dialog that only
                        // overlaps the taskbar is moved off it.
                        if (bounds.Contains(upperLeft))
                        {
                            if (!bounds.Contains(upperRight))
                            {
                                // Example: working area (0, 0) to (1920, 1040), dialog at (1800,
                                // 100) sized 300 x 200. The upper-left corner is inside but
                                // upper-right (2100, 100) is not, so X becomes 1920 - 300 = 1620.
                                // Lower-left (1800, 300) is inside, so Y stays 100.
                                adjustLocation.X = workingArea.Right - dlgRect.Width;
                            }
                            if (!bounds.Contains(lowerLeft))
                            {
                                adjustLocation.Y = workingArea.Bottom - dlgRect.Height;
                            }
                            break;
                        }
                        else if (bounds.Contains(upperRight))
                        {
                            if (!bounds.Contains(upperLeft))
                            {
                                // The upper-right corner is on the area but the upper-left is not,
                                // so the dialog overhangs the left edge and is pulled in to start
                                // at the area's left.
                                adjustLocation.X = workingArea.Left;
                            }
                            if (!bounds.Contains(lowerRight))
                            {
                                adjustLocation.Y = workingArea.Bottom - dlgRect.Height;
                            }
                            break;
                        }
                        else if (bounds.Contains(lowerLeft))
                        {
                            if (!bounds.Contains(upperLeft))
                            {
                                // Only the bottom corners can be on the area here, so the dialog
                                // overhangs the top and is moved down to the area's top.
                                adjustLocation.Y = workingArea.Top;
                            }
                            if (!bounds.Contains(lowerRight))
                            {
                                adjustLocation.X = workingArea.Right - dlgRect.Width;
                            }
                            break;
                        }
                        else if (bounds.Contains(lowerRight))
                        {
                            if (!bounds.Contains(lowerLeft))
                            {
                                // In this branch only the lower-right corner is known to be on the
                                // area. The left side is pulled to the area's left, and if the
                                // upper-right corner is also off, the top moves to the area's top.
                                adjustLocation.X = workingArea.Left;
                            }
                            if (!bounds.Contains(upperRight))
                            {
                                adjustLocation.Y = workingArea.Top;
                            }

                            break;
                        }
                        else
                        {
                            // When no corner lies on the cursor's screen, the dialog is moved to
                            // the cursor, and its corners there decide which edges to clamp.
                            upperLeft = cursorPos;
                            upperRight = new Point(cursorPos.X + dlgRect.Width, cursorPos.Y);
                            lowerLeft = new Point(cursorPos.X, cursorPos.Y + dlgRect.Height);
                            lowerRight = new Point(cursorPos.X + dlgRect.Width, cursorPos.Y + dlgRect.Height);
                            adjustLocation.Location = cursorPos;

                            if (bounds.Contains(upperLeft))
                            {
                                if (!bounds.Contains(upperRight))
                                {
                                    // When the dialog is wider than the working area, Right minus
                                    // Width falls left of the area's Left, and that value is kept.
                                    adjustLocation.X = workingArea.Right - dlgRect.Width;
                                }
                                if (!bounds.Contains(lowerLeft))
                                {
                                    adjustLocation.Y = workingArea.Bottom - dlgRect.Height;
                                }
                            }
                            else if (bounds.Contains(upperRight))
                            {
                                if (!bounds.Contains(upperLeft))
                                {
                                    adjustLocation.X = workingArea.Left;
                                }
                                if (!bounds.Contains(lowerRight))
                                {
                                    adjustLocation.Y = workingArea.Bottom - dlgRect.Height;
                                }
                            }
                            else if (bounds.Contains(lowerLeft))
                            {
                                if (!bounds.Contains(upperLeft))
                                {
                                    adjustLocation.Y = workingArea.Top;
                                }
                                if (!bounds.Contains(lowerRight))
                                {
                                    adjustLocation.X = workingArea.Right - dlgRect.Width;
                                }
                            }
                            else if (bounds.Contains(lowerRight))
                            {
                                if (!bounds.Contains(lowerLeft))
                                {
                                    adjustLocation.X = workingArea.Left;
                                }
                                if (!bounds.Contains(upperRight))
                                {
                                    adjustLocation.Y = workingArea.Top;
                                }
                            }
                            // The first screen holding the cursor always ends the search.
                            break;
                        }
                    }
                }
            }

            return adjustLocation;
        }

        #endregion
    }
}
