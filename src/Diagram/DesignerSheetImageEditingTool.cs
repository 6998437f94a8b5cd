/*
 * Puts the sheet into a mode where only its image node can be selected. CanStart requires a
 * DesignerDrawView that has an ImageNode. Start makes every other self-contained designer object
 * in the document unselectable and selects the image node alone. Stop changes nothing, so the
 * Selectable flags set by Start remain after the tool ends.
 */
using System.Collections.Generic;
using Northwoods.Go;

namespace Designer.Diagram
{
    class DesignerSheetImageEditingTool : GoToolSelecting
    {
        public DesignerSheetImageEditingTool(GoView view)
            : base(view)
        {
        }

        /// <summary>
        /// <see cref="GoTool.CanStart()"/>
        /// </summary>
        public override bool CanStart()
        {
            DesignerDrawView view = View as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            // Image 삭제됀 다음 도형 순서 조정을 한 변경으로 인해 Stamp Drop 후 Image Editing Tool로 변경 시 예외 발생하여 확인 추가.
            if (view.ImageNode == null)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// <see cref="GoTool.Start()"/>
        /// </summary>
        public override void Start()
        {
            DesignerDrawView view = View as DesignerDrawView;
            if (view == null)
            {
                return;
            }

            DesignerDocument document = view.Document as DesignerDocument;
            if (document == null)
            {
                return;
            }

            // Collects the document's IDesignerObject matches. Only self-contained ones are
            // touched; the others keep their current Selectable value.
            GoCollection designerObjectList = document.GetTypeMatchObjects(document, typeof(IDesignerObject));
            foreach (GoObject item in designerObjectList)
            {
                IDesignerObject designerObject = item as IDesignerObject;

                if (designerObject != null)
                {
                    if (designerObject.IsSelfContained == false)
                    {
                        continue;
                    }

                    if (designerObject == view.ImageNode)
                    {
                        continue;
                    }

                    item.Selectable = false;
                }
            }

            // The image node is made selectable whatever its previous flag was, then becomes the
            // only selected object.
            view.ImageNode.Selectable = true;

            view.Selection.Clear();
            view.Selection.Add(view.ImageNode);
        }

        /// <summary>
        /// <see cref="GoTool.Stop()"/>
        /// </summary>
        public override void Stop()
        {
            DesignerDrawView view = View as DesignerDrawView;
            if (view == null)
            {
                return;
            }
        }
    }
}
