/*
 * Pairs a tag string, initially empty, with an arbitrary info object.
 */
namespace Designer.Diagram
{
    public class PostRequestInfo
    {
        public string Tag = "";
        public object Info;

        public PostRequestInfo()
        {
        }
    }
}
