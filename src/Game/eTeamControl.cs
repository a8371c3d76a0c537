/*
 * Whether a team is played by a human or by the CPU.
 */
namespace Game
{
    public enum eTeamControl
    {
        Human,
        CPU
    }
}
