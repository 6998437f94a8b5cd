/*
 * A serializable holder that keeps only an input/output block node's GUID, set once by the
 * constructor and exposed read-only through UID.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Northwoods.Go.Xml;
using Northwoods.Go.Draw;
using Northwoods.Go;
using Designer.Core;
using Designer.Widget.PropertyGrid;

namespace Designer.UI
{
   [Serializable]
   public class DiagramIOBlockNodeCopyInfo
   {
      #region フィールド･プロパティ
      /// <summary>
      /// GUID
      /// </summary>
      public Guid UID { get { return m_uid; } }
      private Guid m_uid = Guid.Empty;
      #endregion

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="uid">入出力情報ノードのGUID</param>
      public DiagramIOBlockNodeCopyInfo(Guid uid)
      {
         m_uid = uid;
      }
   }
}
