/*
 * Both and Count share value 2, so Count covers only Left and Right.
 */
namespace Game
{
    public enum FieldSide
    {
        None = -1,
        Left,
        Right,
        Both,
        Count = 2
    }
}
