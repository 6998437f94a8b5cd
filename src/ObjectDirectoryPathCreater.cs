/*
 * Builds a slash-separated path from the UniqueIDs of the DesignerGroups enclosing an object,
 * outermost first. An object whose direct parent is not a DesignerGroup gets an empty string.
 */
using System;
using System.Collections.Generic;

using Northwoods.Go;

namespace Designer
{
    namespace Common
    {
        // 所属しているグループ構成の階層を"/"区切りで作成するクラス
        internal static class ObjectDirectoryPathCreater
        {
            public static string GetObjectDirectoryPath(GoObject node)
            {
                string groupPath = string.Empty;

                List<string> pathes = new List<string>();
                if (node.Parent is Diagram.DesignerGroup)
                {
                    pathes = GetUpperLayerPath(node);
                }


                // UpperLayerPathが取得出来ていたら
                if (0 < pathes.Count)
                {
                    groupPath = string.Join("/", pathes.ToArray());
                }


                return groupPath;
            }

            // 親要素から順に UID エレメントを取得する
            private static List<string> GetUpperLayerPath(GoObject node)
            {
                List<string> path = new List<string>();
                if (null == node)
                {
                    return path;
                }

                // 親
                Diagram.DesignerGroup group = node.Parent as Diagram.DesignerGroup;
                while (null != group)
                {
                    // Inserting at the front while climbing puts the outermost group first, so a
                    // node in group B inside group A gives A's ID, then B's, joined with a slash.
                    path.Insert(0, group.UniqueID);
                    // The walk ends at the first ancestor that is not a DesignerGroup, even if
                    // groups exist above it.
                    group = group.Parent as Diagram.DesignerGroup;
                }

                return path;
            }
        }
    }
}
