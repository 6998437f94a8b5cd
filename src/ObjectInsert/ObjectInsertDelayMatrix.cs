using System;
using System.Collections.Generic;
using Designer.Memory;

namespace Designer.ObjectInsert
{
    /// <summary>
    /// Delay matrix choice of ObjectInsertMultiDialog: the delay matrix categories that share one
    /// palette entry (DM-1B Matrix Delay, MxSoundDelay) offered by their maximum delay, and the
    /// chosen category's components by their inputs x outputs.
    /// </summary>
    public class ObjectInsertDelayMatrix : ObjectInsertVariantPanel
    {
        public ObjectInsertDelayMatrix(List<Category> categories, ObjectInsertMultiDialog.CALL_TYPE type)
            : base(categories, null, "In x Out")
        {
        }

        public ObjectInsertDelayMatrix(List<Category> categories, Component component, ObjectInsertMultiDialog.CALL_TYPE type)
            : base(categories, component, "In x Out")
        {
        }

        protected override string VariantText(Component component)
        {
            string input = Detail(component, Component.KEY_INPUT);
            string output = Detail(component, Component.KEY_OUTPUT);
            if (input.Length == 0 && output.Length == 0)
            {
                return "";
            }
            return input + " x " + output;
        }
    }
}
