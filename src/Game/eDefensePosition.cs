/*
 * ke_None is -1, so ke_Pitcher is 0 and ke_Count, 9, covers all nine fielding positions.
 */
namespace Game
{
    public enum eDefensePosition
    {
        ke_None = -1,
        ke_Pitcher,
        ke_Catcher,
        ke_FirstBase,
        ke_SecondBase,
        ke_ThirdBase,
        ke_Shortstop,
        ke_LeftField,
        ke_CenterField,
        ke_RightField,
        ke_Count
    }
}
