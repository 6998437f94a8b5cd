/*
 * Declares okButtonClick so that callers can run a dialog's OK action.
 */
using Designer.Diagram;

namespace Designer.Dialog.AddDevice
{
    public interface IAddDeviceDialog
    {
        void okButtonClick();
    }
}
