// Stand-in for NGUI 3.x's UIRoot (the UI library): the top of the UI, with the virtual screen height
// the UI is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
