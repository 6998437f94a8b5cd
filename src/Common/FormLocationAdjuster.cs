/*
 * Places a form relative to a cursor point, then keeps it within the working area of the screen
 * under the cursor. NearCursor and CenterOfCursor each set manual start positioning and assign an
 * initial location. They then replace the form's bounds with what AdjustPosition returns for that
 * location and the cursor. AdjustPosition moves the rectangle only when no screen's working area
 * holds it whole. It then clamps edges against the cursor screen's working area, based on which
 * corners lie inside it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Common
{
    class FormLocationAdjuster
    {
        #region Public method

        /// <summary>
        /// Returns false for a null form. With isMoveLeft the form's right edge lands at
        /// cursorPos.X - x_margin; otherwise its left edge is x_margin right of the cursor.
        /// y_margin is always added below the cursor. Example: cursor (800, 300), width 250,
        /// x_margin 5, y_margin 20 gives (545, 320).
        /// </summary>
        public static bool NearCursor(Form form, Point cursorPos, bool isMoveLeft = true, int x_margin = 0, int y_margin = 0)
        {
            if (form == null)
            {
                return false;
            }

            // Without manual start positioning, a Location set before showing would be replaced by
            // the form's default placement.
            form.StartPosition = FormStartPosition.Manual;

            var formLocation = cursorPos;
            if (isMoveLeft)
            {
                formLocation.X -= form.Width;
                formLocation.X -= x_margin;
            }
            else
            {
                formLocation.X += x_margin;
            }
            formLocation.Y += y_margin;

            form.Location = formLocation;
            form.Bounds = AdjustPosition(cursorPos, form.Bounds);

            return true;
        }
        /// <summary>
        /// マウスカーソル近くに表示する(マウスカーソルが中央に来る位置)
        /// </summary>
        /// <param name="form"></param>
        /// <param name="cursorPos"></param>
        /// <returns></returns>
        public static bool CenterOfCursor(Form form, Point cursorPos)
        {
            if (form == null)
            {
                return false;
            }

            form.StartPosition = FormStartPosition.Manual;

            // Half the form's size is subtracted with integer division, which puts the cursor at
            // the centre, or one pixel up or left of it for odd sizes.
            var formLocation = new Point(cursorPos.X - form.Width / 2, cursorPos.Y - form.Height / 2);

            form.Location = formLocation;
            form.Bounds = AdjustPosition(cursorPos, form.Bounds);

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
            // The returned rectangle keeps dlgRect's width and height; only X and Y change.
            var adjustLocation = dlgRect;

            // ダイアログの位置調整
            // ダイアログのいずれかの座標が画面内に入らなければ画面内に収めようとして位置を調整する
            bool isDlgInScreen = false;
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(dlgRect))
                {
                    // どこかの画面に含まれていればOK
                    isDlgInScreen = true;
                    break;
                }
            }
            if (isDlgInScreen == false)
            {
                // The corners are taken from the rectangle as the caller placed it, before any
                // clamping.
                Point upperLeft = dlgRect.Location;
                Point upperRight = new Point(dlgRect.X + dlgRect.Width, dlgRect.Y);
                Point lowerLeft = new Point(dlgRect.X, dlgRect.Y + dlgRect.Height);
                Point lowerRight = new Point(dlgRect.X + dlgRect.Width, dlgRect.Y + dlgRect.Height);

                foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                {
                    var workingArea = screen.WorkingArea;   // タスクバーを除いた領域
                    // Both values come from the working area, so the corner tests and the clamping
                    // exclude the taskbar, while the cursor test below uses the whole screen
                    // bounds.
                    var bounds = screen.WorkingArea;
                    if (screen.Bounds.Contains(cursorPos))
                    {
                        // The first branch whose corner is on the area wins, tested in the order
                        // upper-left, upper-right, lower-left, lower-right. Each branch clamps
                        // only the two edges beside that corner.
                        if (bounds.Contains(upperLeft))
                        {
                            if (!bounds.Contains(upperRight))
                            {
                                // Example: area (0, 0) to (1366, 728), form at (1200, 600) sized
                                // 300 x 200. Upper-right (1500, 600) is out, so X = 1366 - 300 =
                                // 1066. Lower-left (1200, 800) is out, so Y = 728 - 200 = 528.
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
                            // With no corner on this screen's working area, the form is placed
                            // with its upper-left at the cursor, and the same four-way test runs
                            // on the corners there.
                            upperLeft = cursorPos;
                            upperRight = new Point(cursorPos.X + dlgRect.Width, cursorPos.Y);
                            lowerLeft = new Point(cursorPos.X, cursorPos.Y + dlgRect.Height);
                            lowerRight = new Point(cursorPos.X + dlgRect.Width, cursorPos.Y + dlgRect.Height);
                            adjustLocation.Location = cursorPos;

                            // The cursor may sit over the taskbar, outside the working area, so
                            // the upper-left corner can still fail this test and fall through to
                            // the other branches.
                            if (bounds.Contains(upperLeft))
                            {
                                if (!bounds.Contains(upperRight))
                                {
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
                            // The loop stops at the first screen whose bounds hold the cursor,
                            // whichever branch ran.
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
