/// <summary>
/// Contract for a controls entry that can be toggled and reports its index.
/// </summary>
public interface ControlsEntry
{
    void Enable(bool enable);

    int GetIndex();
}
