/*
 * Keeps a per-frame table of named inputs that other code injects with AddInput, and answers
 * button and axis queries from that table. Each entry moves through Added, Ongoing and Ending.
 * Update marks every live entry Ending and removes entries that were already Ending, so an input
 * that is not added again disappears after two updates. Instance creates the single component
 * lazily on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputManagerAbstractionLayer : MonoBehaviour
{
	/// <summary>
	/// Starts as an empty delegate so that invoking it with no subscribers does not throw.
	/// </summary>
	public Action OnUserBallControllerReadInput = delegate(){};
	
	static InputManagerAbstractionLayer instance;
	public static InputManagerAbstractionLayer Instance
	{
		get
		{
			// Creates a host object on first access. The flags below are set through Instance,
			// which by then returns the stored component.
			if(instance == null) 
			{
				instance = new GameObject("InputManagerAbstractionLayer").AddComponent<InputManagerAbstractionLayer>();
				Instance.InputsEnabled = true;
			    Instance.AllowOnlyObserverUI = false;
			    Instance.AllowOnlyControllerUI = false;
			}
			return instance;
		}
	}

    private enum InputStatus
    {
        Added,
        Ongoing,
        Ending
    }


    class InputInformation
    {
        public InputStatus Status = InputStatus.Added;
        public float Power = 0;
    }

    public bool InputsEnabled { get; set; }
    public bool AllowOnlyObserverUI { get; set; }
    public bool AllowOnlyControllerUI { get; set; }
    Dictionary<string, InputInformation> currentFrameInputInformation = new Dictionary<string, InputInformation>();

	GameFramework.debug.control.ObjectPage _controllerDebugPage;


    /// <summary>
    /// A new key starts as Added, so GetButtonDown is true for it. Adding an existing key again
    /// marks it Ongoing and replaces its power.
    /// </summary>
    public void AddInput(string eventInput, float power = 1)
    {
        if (currentFrameInputInformation.ContainsKey(eventInput))
        {
            InputInformation tmp = currentFrameInputInformation[eventInput];
            tmp.Power = power;
            tmp.Status = InputStatus.Ongoing;
        }
        else
        {
            currentFrameInputInformation.Add(eventInput, new InputInformation(){Power = power});
        }
    }

    /// <summary>
    /// Trace for a single AddInput of "A": the status is Added. The first Update sets it to Ending,
    /// so GetButton and GetButtonUp are both true. The second Update removes it. Re-adding a key
    /// every frame flips it between Ongoing and Ending, so GetButtonUp also reports true between
    /// this Update and the next AddInput.
    /// </summary>
    public void Update()
    {
        // Keys are collected first because removing from a dictionary while enumerating it throws.
        List<string> toRemove = new List<string>();

        foreach(KeyValuePair<string,InputInformation> keyValue in currentFrameInputInformation)
        {
            if (keyValue.Value.Status == InputStatus.Ending)
            {
                toRemove.Add(keyValue.Key);
            }
            else
            {
                keyValue.Value.Status = InputStatus.Ending;
            }
        }

        foreach(string key in toRemove)
        {
            currentFrameInputInformation.Remove(key);
        }
    }

    public bool GetButton(string eventName, bool bypassForDebugMenu = false)
    {
        // True for any stored entry, whatever its status.
        return currentFrameInputInformation.ContainsKey(eventName);
    }

    public bool GetButtonDown(string eventName, bool bypassForDebugMenu = false)
    {
        return currentFrameInputInformation.ContainsKey(eventName) && currentFrameInputInformation[eventName].Status == InputStatus.Added;
    }

    public bool GetButtonUp(string eventName, bool bypassForDebugMenu = false)
    {
        return currentFrameInputInformation.ContainsKey(eventName) && currentFrameInputInformation[eventName].Status == InputStatus.Ending;
    }

    public float GetAxis(string axisName, bool bypassForDebugMenu = false)
    {
        if (currentFrameInputInformation.ContainsKey(axisName))
        {
            return currentFrameInputInformation[axisName].Power;
        }

        return 0;
    }

	/// <summary>
	/// Reads Unity's Input directly, unlike the table-based queries above.
	/// </summary>
	public bool anyKey { get { return Input.anyKey || Input.touches.Length > 0; } }

	public Vector3 acceleration { get { return Input.acceleration; } }

    public string printInput()
    {
        string result = string.Empty;

        foreach (KeyValuePair<string,InputInformation> keyValue in currentFrameInputInformation)
        {
            result += string.Format("\n Key :{0} Power :{1} Status :{2}", keyValue.Key, keyValue.Value.Power, keyValue.Value.Status);
        }

        return result;
    }
	public static bool isTwoPlayerLayout = false;
}
