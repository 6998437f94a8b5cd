/*
 * Writes an image node to XML and rebuilds it on load. Size and position are always written, and
 * the file name plus the encoded picture text only when the node holds an image. On load the node
 * is initialized with its stored ID, or in replace mode with a fresh GUID while the new-to-old
 * pair is recorded on the reader, and it becomes visible only when a picture body was read.
 */
using Northwoods.Go.Xml;
using System.Drawing;

namespace Designer.Diagram
{
    /// <summary>
    /// Imageクラスを認識するトランスフォーマークラス
    /// </summary>
    internal class ImageTransformar : DesignerTransformer
    {
        // キー
        private static string ELM_KEY = "Image";

        // 属性キー
        private static string ATTR_KEY_POS = "pos";
        private static string ATTR_KEY_SIZE = "size";
        private static string ATTR_KEY_IMAGE_NAME = "name";

        /// <summary>
        /// 識別出来る型、要素名等を設定しているコンストラクタ
        /// </summary>
        public ImageTransformar()
            : base()
        {
            TransformerType = typeof(Diagram.ImageNode);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }

        /// <summary>
        /// オブジェクト出力関数
        /// </summary>
        /// <param name="obj">出力オブジェクト</param>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            var impNode = obj as ImageNode;
            if (impNode == null)
            {
                return;
            }

            // 画像オブジェクトの情報
            WriteAttrVal(ATTR_KEY_SIZE, impNode.Size);
            WriteAttrVal(ATTR_KEY_POS, impNode.Location);
            if (impNode.Image != null)
            {
                WriteAttrVal(ATTR_KEY_IMAGE_NAME, impNode.ImagePath);
                // The picture travels as element text made by DesignerImage.Base64String, which
                // Base64StringParse reads back in ConsumeAttributes.
                WriteTextBody(Common.DesignerImage.Base64String(impNode.Image));
            }

        }

        /// <summary>
        /// オブジェクト生成関数
        /// </summary>
        /// <param name="obj">生成するオブジェクト</param>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            var impNode = obj as ImageNode;
            if (impNode == null)
            {
                return;
            }

            // オブジェクトの初期化
            var uniqueid = IsReplace ? Designer.Common.GuidCreator.NewGuid() : StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");
            impNode.Initialize(uniqueid);

            var size = SizeFAttr(ATTR_KEY_SIZE, new SizeF());
            var position = PointFAttr(ATTR_KEY_POS, new PointF());

            var imPath = StringAttr(ATTR_KEY_IMAGE_NAME, null);
            var body = ReadTextBody();
            // The name default is null, so a body with no name attribute still loads and leaves
            // ImagePath null; an empty body keeps the node hidden.
            if (body != "" && imPath != "")
            {
                var image = Common.DesignerImage.Base64StringParse(body);
                impNode.Image = image;
                impNode.ImagePath = imPath;
                impNode.Visible = true; // imageが存在する場合のみ表示する
            }

            impNode.Size = size;
            impNode.Location = position;

            if (IsReplace)
            {
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(uniqueid, (StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "")));
            }
        }
    }
}
