using GameFramework;

namespace Game.EventData
{
    /// <summary>
    /// Sent with UIEventID.eItemSelection: the selected item and the device that selected it.
    /// </summary>
    public class ItemSelectionData
    {
        public ItemSelectionData(Device device, object obj)
        {
            Device = device;
            Object = obj;
        }

        public Device Device { get; private set; }

        public object Object { get; private set; }
    }
}
