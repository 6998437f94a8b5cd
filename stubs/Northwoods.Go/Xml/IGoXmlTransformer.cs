// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): maps objects of one type to and from XML elements.
using System;

namespace Northwoods.Go.Xml
{
    public partial interface IGoXmlTransformer
    {
        Type TransformerType { get; set; }
        string ElementName { get; set; }
        GoXmlReader Reader { get; set; }
        GoXmlWriter Writer { get; set; }
        object Allocate();
        void ConsumeAttributes(object obj);
        void ConsumeBody(object obj);
        void ConsumeChild(object parent, object child);
        void ConsumeObjectFinish(object obj);
        void GenerateDefinitions(object obj);
        void GenerateElement(object obj);
        void GenerateAttributes(object obj);
        void GenerateBody(object obj);
        void GenerateElementFinish(object obj);
    }
}
