/// <summary>
/// Marks objects that can report whether they are the singleton instance.
/// </summary>
interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
