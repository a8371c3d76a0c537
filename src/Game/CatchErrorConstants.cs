using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset a catching fielder holds for its catch errors.
    /// </summary>
    public class CatchErrorConstants : ScriptableObject
    {
    }
}
