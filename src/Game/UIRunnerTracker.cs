using UnityEngine;

namespace Game
{
    /// <summary>
    /// The dot of one runner on the HUD's mini map.
    /// </summary>
    public class UIRunnerTracker : MonoBehaviour
    {
    }
}
