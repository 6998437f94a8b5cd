/*
 * Text labels for IO blocks and user blocks that copy an edited label into the parent node's Info,
 * raise a change on that node with the old and new labels, and notify the owning DiagramDoc.
 */
using System;
using Northwoods.Go;
using System.Drawing;
using System.ComponentModel;
using Northwoods.Go.Xml;
using System.Windows.Forms;

namespace Designer.UI
{
	/// <summary>
	/// IO方块中公式编辑相关类
	/// </summary>
	/// 
	[Serializable()]
	public class DiagramIOBlockText : DiagramText
	{
		protected override bool changedText(string oldLabel, string newLabel) 
		{
			bool result = true;
			// Nothing is propagated when either label is null or SkipsUndoManager is set, and
			// identical labels return early.
			if (newLabel != null && oldLabel != null && !SkipsUndoManager)
			{
				if (newLabel == oldLabel)
					return result;

				//IO方块中数值改变时对应IO配置中数值显示部分相关改变
				DiagramIOBlockNode ioBlockNode = Parent as DiagramIOBlockNode;
				if (ioBlockNode != null && ioBlockNode.Info != null)
				{
					// Info.Label is set before Changed is raised, so the node already holds the
					// new label when the change is recorded; IO blocks use 10600 here, user blocks
					// 10500.
					ioBlockNode.Info.Label = newLabel;
					ioBlockNode.Changed(10600, 0, oldLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);
					DiagramDoc doc = ioBlockNode.Document as DiagramDoc;
					// A node outside a DiagramDoc still gets the label and the change, but no
					// document notification.
					if (doc != null)
						doc.InfoValueChanged(ioBlockNode);
				}
			}

			// Always true, so an edit is never refused here.
			return result;
		}
	}
	/// <summary>
	/// 合成器方块中公式编辑相关类
	/// </summary>
	[Serializable()]
	public class DiagramUserBlockText : DiagramText
	{
		protected override bool changedText(string oldLabel, string newLabel) 
		{
			bool result = true;
			if (newLabel != null && oldLabel != null && !SkipsUndoManager)
			{
				if (newLabel == oldLabel)
					return result;

				//合成器方块中数值改变时对应IO配置中数值显示部分相关改变
				DiagramUserBlockNode userBlockNode = Parent as DiagramUserBlockNode;
				if (userBlockNode != null && userBlockNode.Info != null)
				{
					userBlockNode.Info.Label = newLabel;
					// Same order as the IO block: Info.Label first, then Changed with both labels,
					// then the document notification.
					userBlockNode.Changed(10500, 0, oldLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);
					DiagramDoc doc = userBlockNode.Document as DiagramDoc;
					if (doc != null)
						doc.InfoValueChanged(userBlockNode);
				}
			}

			return result;
		}
	}
}
