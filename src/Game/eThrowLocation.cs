namespace Game
{
    /// <summary>
    /// The four bases share their values with eBaseType (GetThrowLocation is a plain cast); Cutoff and
    /// PitchOut follow.
    /// </summary>
    public enum eThrowLocation
    {
        ke_None = -1,
        ke_FirstBase,
        ke_SecondBase,
        ke_ThirdBase,
        ke_HomePlate,
        ke_Cutoff,
        ke_PitchOut
    }
}
