namespace GameFramework
{
    /// <summary>
    /// Player settings of the framework; named by the game only through using aliases.
    /// </summary>
    public class PlayerSettings
    {
    }
}
