/*
 * Maps audio-flow link descriptions to the matching DesignerLink objects in the view's document.
 * Each description is a dictionary with from_id, from_port_no, to_id and to_port_no. For each
 * entry it scans the document's links and considers only those that join two
 * ProcessorComponentNode objects through DesignerPort ports. It then compares component addresses
 * and port numbers, and entries with missing keys or no match are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// Project画面用オーディオフロー制御クラス.
	/// </summary>
	class ProjectAudioFlowViewController : AudioFlowViewController
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="view">描画ビュー.</param>
		public ProjectAudioFlowViewController(GoView view) : base(view)
		{
		}

		/// <summary>
		/// 情報のリストをオブジェクトリストに変換する.
		/// </summary>
		/// <param name="linkList">情報のリスト.</param>
		/// <returns>オブジェクトのリスト.</returns>
		protected override List<DesignerLink> ConvertInfoListToObjList(List<object> linkList)
		{
			List<DesignerLink> objList = new List<DesignerLink>();
			DesignerDocument document = View.Document as DesignerDocument;
			if (document == null)
			{
				return objList;
			}
			foreach (object obj in linkList)
			{
				Dictionary<string, object> val = obj as Dictionary<string, object>;
				if (   val == null
					|| !val.ContainsKey("from_id")
					|| !val.ContainsKey("from_port_no")
					|| !val.ContainsKey("to_id")
					|| !val.ContainsKey("to_port_no")
				){
					continue;
				}
				string fromID = val["from_id"].ToString();
				int fromPortNo = 0;
				// An unparsable port number becomes 0 and is then compared as port 0.
				int.TryParse(val["from_port_no"].ToString(), out fromPortNo);
				string toID = val["to_id"].ToString();
				int toPortNo = 0;
				int.TryParse(val["to_port_no"].ToString(), out toPortNo);

				foreach (GoObject o in document.GetTypeMatchObjects(document, typeof(DesignerLink)))
				{
					DesignerLink link = o as DesignerLink;
					if (link == null)
					{
						continue;
					}
					// A link already taken is skipped, so each link appears at most once even when
					// the same description repeats.
					if (objList.Contains(link))
					{
						continue;
					}
					ProcessorComponentNode fromNode = link.FromNode as ProcessorComponentNode;
					DesignerPort fromPort = link.FromPort as DesignerPort;
					ProcessorComponentNode toNode = link.ToNode as ProcessorComponentNode;
					DesignerPort toPort = link.ToPort as DesignerPort;
					if (   fromNode == null
						|| toNode == null
						|| fromPort == null
						|| toPort == null
					){
						continue;
					}

					if (   fromNode.ComponentAddress != fromID
						|| fromPort.No != fromPortNo
						|| toNode.ComponentAddress != toID
						|| toPort.No != toPortNo
					){
						continue;
					}
					objList.Add(link);
					// Only the first matching link is used for each description.
					break;
				}
			}
			return objList;
		}
	}
}
