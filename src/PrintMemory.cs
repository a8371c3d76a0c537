/*
 * Calls Print on the first frame where more than delta seconds of game time have passed since the
 * last call.
 */
using UnityEngine;

public class PrintMemory : MonoBehaviour
{
    private float time = 0f;
    [SerializeField]
    private float delta = 0.5f;

    void Update()
    {
        if (time + delta < Time.time)
        {
            Print();
            time = Time.time;
        }
    }

    private void Print()
    {
    }
}
