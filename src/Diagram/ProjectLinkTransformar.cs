/*
 * Reuses LinkTransformar's attribute writing and reading for ProjectLink under the same
 * "SignalLink" element name. After the base constructor runs, only the target type changes.
 */
using System.Windows;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.Diagram {
    /// <summary>
    /// ProjectLinkTransformar - ProjectLink用トランスフォーマー
    /// </summary>
    internal class ProjectLinkTransformar : LinkTransformar {
        private static string ELM_KEY = "SignalLink";

        /// <summary>
        /// ProjectLinkTransformarコンストラクタ
        /// </summary>
        public ProjectLinkTransformar() {
            this.TransformerType = typeof(ProjectLink);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
        }
    }
}
