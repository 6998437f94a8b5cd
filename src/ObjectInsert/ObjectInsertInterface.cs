/*
 * Defines two contracts for objects that supply a component and its name. The multi variant also
 * supplies a category.
 */
using Designer.Memory;
using Northwoods.Go;

namespace Designer.ObjectInsert
{
    public interface ObjectInsertInterface
    {
        string GetComponentName();
        Component GetComponent();
    }

    public interface ObjectInsertMultiInterface
    {
        string GetComponentName();
        Component GetComponent();
        Category GetCategory();
    }
}
