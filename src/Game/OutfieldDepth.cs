/*
 * Outfield depth values: None 0, Shallow 1, Deep 2.
 */
namespace Game
{
    public enum OutfieldDepth
    {
        None,
        Shallow,
        Deep
    }
}
