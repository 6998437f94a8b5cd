/*
 * Finds the outermost objects and the combined rectangle of a GoCollection. The four Get...Object
 * methods walk the collection once and keep the first object as the current best. They replace it
 * only when another object lies strictly further out, so ties keep the earlier object and an empty
 * collection yields null. GetBounds merges every object's Bounds with RectangleF.Union.
 */
using System.Drawing;

using Northwoods.Go;

namespace Designer
{
    namespace Common
    {
        // 要素を包む範囲の位置取得クラス
        internal static class ObjectBoundsController
        {
            // 要素を包む範囲内の最小のLeftを持つ要素を取得
            public static GoObject GetLeftObject(GoCollection col)
            {
                GoObject leftObject = null;
                foreach (GoObject obj in col)
                {
                    // The first object seeds the search, so no starting coordinate has to be
                    // chosen.
                    if (null == leftObject)
                    {
                        leftObject = obj;
                    }
                    else
                    {
                        // The comparison is strict: with Lefts 10, 5 and 5 the second object wins,
                        // and the third, though equal, does not replace it.
                        if (leftObject.Left > obj.Left)
                        {
                            leftObject = obj;
                        }
                    }
                }

                return leftObject;
            }

            // 要素を包む範囲内の最大のRightを持つ要素を取得
            public static GoObject GetRightObject(GoCollection col)
            {
                GoObject rightObject = null;
                foreach (GoObject obj in col)
                {
                    if (null == rightObject)
                    {
                        rightObject = obj;
                    }
                    else
                    {
                        // The right edge grows to the right, so larger Right values win, and ties
                        // again keep the earlier object.
                        if (rightObject.Right < obj.Right)
                        {
                            rightObject = obj;
                        }
                    }
                }

                return rightObject;
            }

            // 要素を包む範囲内の最小のTopを持つ要素を取得
            public static GoObject GetTopObject(GoCollection col)
            {
                GoObject topObject = null;
                foreach (GoObject obj in col)
                {
                    if (null == topObject)
                    {
                        topObject = obj;
                    }
                    else
                    {
                        // Smaller Top values win, so the result is the highest object on screen.
                        if (topObject.Top > obj.Top)
                        {
                            topObject = obj;
                        }
                    }
                }

                return topObject;
            }

            // 要素を包む範囲内の最大のBottomを持つ要素を取得
            public static GoObject GetBottomObject(GoCollection col)
            {
                GoObject bottomObject = null;
                foreach (GoObject obj in col)
                {
                    if (null == bottomObject)
                    {
                        bottomObject = obj;
                    }
                    else
                    {
                        if (bottomObject.Bottom < obj.Bottom)
                        {
                            bottomObject = obj;
                        }
                    }
                }

                return bottomObject;
            }

            // 要素を含む範囲を取得
            public static RectangleF GetBounds(GoCollection col)
            {
                // Starts as RectangleF.Empty, which is also what an empty collection returns.
                RectangleF total = RectangleF.Empty;
                RectangleF bound;

                foreach (GoObject obj in col)
                {
                    bound = obj.Bounds;
                    if (total.IsEmpty)
                    {
                        total = bound;
                    }
                    else
                    {
                        // Union gives the smallest rectangle covering both, so (0,0,10,10) and
                        // (20,5,10,10) give (0,0,30,15).
                        total = RectangleF.Union(total, bound);
                    }
                }

                return total;
            }
        }
    }
}
