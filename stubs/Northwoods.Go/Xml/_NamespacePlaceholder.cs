// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the namespaces Northwoods.GoXml, Northwoods.Go.Tool and
// Northwoods.Go.Layout are imported by project files but nothing from them is used; each
// holds one empty type so that the imports compile.
namespace Northwoods.Go.Layout
{
    public static class _NamespacePlaceholder
    {
    }
}

namespace Northwoods.Go.Tool
{
    public static class _NamespacePlaceholder
    {
    }
}

namespace Northwoods.GoXml
{
    public static class _NamespacePlaceholder
    {
    }
}
