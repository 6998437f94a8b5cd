/*
 * Base XML transformer for designer objects that adds identity and layer attributes on top of the
 * GoDiagram serializer. When writing, it emits an "id" for shared objects and, for self-contained
 * designer objects, a "uid" and a non-default layer identifier. When reading, it registers shared
 * objects with the reader. It also records self-contained GoObjects in the
 * DesignerDocumentXmlReader's ReadObjects and LayerObjects tables, which later steps can use to
 * rebuild references and layer placement. Ports of a node can be written as child elements of that
 * node.
 */
using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Xml;

namespace Designer.Diagram
{
	abstract class DesignerTransformer : GoXmlTransformer
	{
		#region field
		public static string ATTR_UNIQ_ID = "uid";
		public static string ATTR_LAYER = "layer";
		private static string ATTR_ID = "id";
		#endregion

        #region property
        /// <summary>
        /// True only when reading through a DesignerDocumentXmlReader whose ReplaceInfoList is set;
        /// any other reader gives false.
        /// </summary>
        protected bool IsReplace
        {
            get
            {
                DesignerDocumentXmlReader reader = this.Reader as DesignerDocumentXmlReader;
                if (reader == null)
                    return false;

                if (reader.ReplaceInfoList == null)
                    return false;

                return true;
            }
        }
        #endregion

		#region public method
		public override void GenerateAttributes(object obj)
		{
			if (this.IdAttributeUsedForSharedObjects)
			{
				// FindShared gives null for objects not registered as shared, and then no id
				// attribute is written.
				string id = this.Writer.FindShared(obj);
				if (id != null)
				{
					// Writes through the streaming XmlWriter when there is one, otherwise into the
					// DOM element being built.
					XmlWriter xw = this.XmlWriter;
					if (xw != null)
					{
						xw.WriteAttributeString("id", id);
					}
					else if (this.WriterElement != null)
					{
						this.WriterElement.SetAttribute("id", id);
					}
				}
			}

			// 以下は保存自己完結型の場合
			IDesignerObject d_object = obj as IDesignerObject;
			if (d_object == null)
				return;

			if (!d_object.IsSelfContained)
				return;

			// 独自のid追加
			base.WriteAttrVal(ATTR_UNIQ_ID, d_object.UniqueID);
			if (obj is Northwoods.Go.GoObject) {
				Northwoods.Go.GoObject goObject = obj as Northwoods.Go.GoObject;
				// Reads the layer identifier as a string; an empty string or "0" is treated as the
				// default layer and no layer attribute is written.
				string layerid = goObject.Layer.Identifier.ToString();
				if (layerid != string.Empty && layerid != "0") { //default layerでidが""になってしまった場合も
					base.WriteAttrVal(ATTR_LAYER, goObject.Layer.Identifier.ToString());
				}
			}
		}

		public override void ConsumeAttributes(object obj)
		{
			if (this.IdAttributeUsedForSharedObjects)
			{
                // The shared id is registered before any other attribute is handled, so later
                // references to the same id resolve to this object.
                string id = this.StringAttr("id", null);
				if (id != null)
				{
					this.Reader.MakeShared(id, obj);
				}
			}

			// 以下は保存自己完結型の場合
            string uid = this.StringAttr(ATTR_ID, ""); //ShapeやLinkなどは空にしておいて、無かったらobjのid情報で復元する (Nodeはどのみちidもuidもある)
            string layerid = this.StringAttr(ATTR_LAYER, "");

			DesignerDocumentXmlReader reader = this.Reader as DesignerDocumentXmlReader;
			if (reader == null)
				return;

			if (uid == string.Empty)
				return;
			// The first object read with a given key wins; later objects with the same key are not
			// registered in either table.
			if (reader.ReadObjects.ContainsKey(uid))
				return;

			if (!(obj is Northwoods.Go.GoObject))
				return;

			IDesignerObject d_object = obj as IDesignerObject; // たとえばNode
			if (d_object == null)
				return;

			if (!d_object.IsSelfContained)
				return;

			// 追加
			reader.ReadObjects.Add(uid, obj as Northwoods.Go.GoObject);
			// A layer is recorded only when the attribute was present, so objects on the default
			// layer get no LayerObjects entry.
			if (layerid != string.Empty) {
				reader.LayerObjects.Add(obj as Northwoods.Go.GoObject, layerid);
			}
		}

		public override void GenerateBody(object obj)
		{
			// Each port is written as its own element nested inside the node's element.
			if (this.GeneratesPortsAsChildElements)
			{
				IGoNode node = obj as IGoNode;
				if (node != null)
				{
					foreach (IGoPort port in node.Ports)
					{
						this.Writer.GenerateObject(port.GoObject);
					}
				}                
			}
		}
		
		#endregion
	}
}
