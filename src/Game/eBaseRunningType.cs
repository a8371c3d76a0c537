/*
 * Base running control styles: Smart at 0, Classic at 1.
 */
namespace Game
{
    public enum eBaseRunningType
    {
        Smart,
        Classic
    }
}
