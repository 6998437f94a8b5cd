/*
 * Supplies the multi-stage linking tool for project sheets with a link prototype: a ProjectLink
 * initialized with a newly generated GUID, so each link drawn from it starts with its own
 * identifier.
 */
namespace Designer.Diagram
{
    //*********************************************************************
    //  MultiStageTool for ProjectDrawView
    //*********************************************************************
    internal class ProjectNewLinkingMultiTool : DesignerNewLinkingMultiTool
    {
        public ProjectNewLinkingMultiTool(ProjectDrawView v) : base(v)
        {
        }

        protected override DesignerLink CreateLinkPrototype()
        {
            ProjectLink pl = new ProjectLink();
            pl.Initialize(Common.GuidCreator.NewGuid());

            return pl;
        }
    }

}
