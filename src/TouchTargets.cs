using UnityEngine;

/// <summary>
/// World positions picked by touch, one per target id. Like Buttons, a target sent during a
/// frame becomes readable at the next Update and stays until Reset.
/// </summary>
public class TouchTargets
{
    public enum eTouchTargetID
    {
        ke_None = -1,
        /// <summary>
        /// ke_Count follows ke_None (-1), so it is 0 with no ids between them, and every array
        /// below is empty.
        /// </summary>
        ke_Count
    }

    private bool[] mtb_ReceivedTargets;
    private bool[] mtb_Targets;
    private Vector3[] mtv3_ReceivedTargets;
    private Vector3[] mtv3_Targets;

    public TouchTargets()
    {
        mtb_ReceivedTargets = new bool[(int)eTouchTargetID.ke_Count];
        mtb_Targets = new bool[(int)eTouchTargetID.ke_Count];
        mtv3_ReceivedTargets = new Vector3[(int)eTouchTargetID.ke_Count];
        mtv3_Targets = new Vector3[(int)eTouchTargetID.ke_Count];
    }

    public void Update()
    {
        for (int i = 0; i < (int)eTouchTargetID.ke_Count; ++i)
        {
            if (mtb_ReceivedTargets[i])
            {
                mtb_Targets[i] = true;
                mtv3_Targets[i] = mtv3_ReceivedTargets[i];
                // The flag is cleared so the position is copied once; the readable target stays
                // set until Reset.
                mtb_ReceivedTargets[i] = false;
            }
        }
    }

    public void Reset()
    {
        for (int i = 0; i < (int)eTouchTargetID.ke_Count; ++i)
        {
            // Only the flags are cleared; the last position stays, and GetTouchTarget still
            // returns it.
            mtb_Targets[i] = false;
        }
    }

    public void SendTouchTarget(eTouchTargetID ae_TouchTargetID, Vector3 av3_Target)
    {
        if (ae_TouchTargetID != eTouchTargetID.ke_None)
        {
            mtb_ReceivedTargets[(int)ae_TouchTargetID] = true;
            mtv3_ReceivedTargets[(int)ae_TouchTargetID] = av3_Target;
        }
    }

    public bool HasTouchTarget(eTouchTargetID ae_TouchTargetID)
    {
        return ae_TouchTargetID != eTouchTargetID.ke_None && mtb_Targets[(int)ae_TouchTargetID];
    }

    public Vector3 GetTouchTarget(eTouchTargetID ae_TouchTargetID)
    {
        return mtv3_Targets[(int)ae_TouchTargetID];
    }
}
